/*
 * Behaviour registered in ListedBehaviour's instance list, carrying a tag string that defaults to
 * Achievement.
 */
namespace Priravia.Behaviours.Simple {
	using System.Collections.Generic;
	using System.Linq;
	using Priravia.Engine.Tools;

	public class TagedObject : ListedBehaviour<TagedObject> {
		public string tags = "Achievement";

		public static IEnumerable<TagedObject> GetInstancesWhithTag(string searchedTags) {
			// Where is deferred, so the instance list is filtered with MatchTags when the result
			// is enumerated, not when this method is called.
			return Instances.Where(x => x.tags.MatchTags(searchedTags));
		}

	}

}
