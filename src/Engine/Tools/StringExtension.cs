/*
 * String helpers: a null-or-empty test, RegexReplace application, a tag query matcher and
 * translate-then-format.
 */
using Priravia.Engine.Options;

namespace Priravia.Engine.Tools
{
    public static class StringExtension
    {
        public static bool IsEmpty(this string text)
        {
            // Whitespace-only text is not treated as empty.
            return text == null || text == System.String.Empty;
        }

        public static string Replace(this string input, RegexReplace regex)
        {
            return regex.Replace(input);
        }

        /// <summary>
        /// objectTags "!" matches nothing, and searchTags "*" matches anything. Otherwise both are
        /// split on spaces, and every search term must hold. A plain term is an OR group split on
        /// '|', and at least one of its tags must be present. A '!' term lists tags of which none
        /// may be present. Example: object "red big" matches "red|blue" but fails "!big". Matching
        /// is exact and case-sensitive.
        /// </summary>
        public static bool MatchTags(this string objectTags, string searchTags)
        {
            if (objectTags.Equals("!"))
                return false;

            if (searchTags.Equals("*"))
                return true;

            string[] oTags = objectTags.Split(' ');
            string[] sTags = searchTags.Split(' ');

            foreach (string tag in sTags)
            {
                // isNotTag is true for a required term without a leading '!'.
                bool isNotTag = !tag.StartsWith("!");
                string name = isNotTag ? tag : tag.Substring(1);
                string[] orGroup = name.Split('|');
                if (isNotTag)
                {
                    // Missing tags in object
                    bool foundTag = false;
                    foreach (string orTag in orGroup)
                    {
                        if (System.Array.IndexOf(oTags, orTag) > -1)
                        {
                            foundTag = true;
                            break;
                        }
                    }

                    if (!foundTag)
                        return false;
                }
                else
                {
                    // Tags refused by object
                    foreach (string orTag in orGroup)
                    {
                        if (System.Array.IndexOf(oTags, orTag) > -1)
                            return false;
                    }
                }
            }

            return true;
        }

        public static string TranslateAndFormat(this string text, params object[] args)
        {
            // The translated string is the format string, so a stray brace in a translation makes
            // string.Format throw FormatException.
            return string.Format(Lang.GetString(text), args);
        }
    }
}
