/*
 * Keeps a shared table of up to five level parts indexed by their serialized index, which gives
 * other code access to each part's CameraTarget. Awake registers the part and finds the
 * CameraTarget on the child tagged CameraTarget under the child named BasicStuff. OnDestroy
 * removes the entry.
 */
using UnityEngine;
using Priravia.Engine.Tools; // ComponentExtension, ArrayExtension

namespace Priravia.Behaviours.Simple
{
    [DisallowMultipleComponent]
    public class LevelPart : MonoBehaviour
    {
        private const int MAX_PARTS = 5;
        private static readonly LevelPart[] levelParts = new LevelPart[MAX_PARTS];

        public static LevelPart LevelPartAt(int index)
        {
            // Indexes rejected by IsValidIndex, such as 5 or -1 for this five-slot table, give
            // null rather than throwing.
            if (levelParts.IsValidIndex(index))
                return levelParts[index];
            else
                return null;
        }


        private const string BASIC_STUFF = "BasicStuff";

        // Settings
        [Range(0, MAX_PARTS - 1), SerializeField]
        private int index = 0;

        public CameraTarget CameraTarget { get; private set; }


        protected void Awake()
        {
            // A later part with the same index overwrites the slot; the check in OnDestroy then
            // keeps the older part from clearing it.
            levelParts[index] = this;
            CameraTarget = this.GetChildWithName(BASIC_STUFF).GetChildWithTag("CameraTarget").GetComponent<CameraTarget>();
        }

        /// <summary>
        /// Clears the slot only when this part still holds it.
        /// </summary>
        protected void OnDestroy()
        {
            if (ReferenceEquals(levelParts[index], this))
                levelParts[index] = null;
        }

    } // LevelPart

} // Priravia.Behaviours.Simple
