/*
 * Marks an object as a target of trigger expressions. Each live instance sits in a static list,
 * and the static methods scan that list, match each object's tags against an expression, and
 * either call its main behaviour or collect it.
 */
using System.Collections.Generic;
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours
{
	[DisallowMultipleComponent]
	public class Triggerable : MonoBehaviour
	{
		private static readonly List<Triggerable> instances = new List<Triggerable>();

		private MainBehaviourModule mainBehaviour;
		private RegexReplace regexSpace = new RegexReplace("  +", " ");

		public string Tags{ get; private set;}

		/// <summary>
		/// Raw tag list from the inspector; it is only copied into Tags at Awake, so later edits
		/// are not seen.
		/// </summary>
		public string tagsList = string.Empty;

		/// <summary>
		/// An empty expression matches nothing here, which is the NONE case of the expression
		/// grammar.
		/// </summary>
		public static void TriggerObjectsWithTags(string tags)
		{
		    if(tags != string.Empty)
		    {
				foreach(Triggerable obj in instances)
				{
					if(obj.Tags.MatchTags(tags))
					{
						obj.mainBehaviour.OnTriggered();
					}
				}
		    }
		}

		public static void TriggerObjectsWithTagsInstantly(string tags)
		{
		    if(tags != string.Empty)
		    {
				foreach(Triggerable obj in instances)
				{
					if(obj.Tags.MatchTags(tags))
					{
						obj.mainBehaviour.OnTriggeredInstantly();
					}
				}
		    }
		}

		public static List<Triggerable> GetObjectsWithTags(string tags)
		{
		    List<Triggerable> objFound = new List<Triggerable>();

			if(tags != string.Empty)
		    {
				foreach(Triggerable obj in instances)
				{
					if(obj.Tags.MatchTags(tags))
					{
						objFound.Add(obj);
					}
				}
		    }

		    return objFound;
		}

		protected void Awake()
		{
			instances.Add(this);
			// The main behaviour is looked up once here; OnTriggered and OnTriggeredInstantly are
			// called on it.
			this.mainBehaviour = this.GetComponent<MainBehaviourModule>();
			// Trimmed, with runs of spaces collapsed; for example, ' a   b ' becomes 'a b'.
			this.Tags = this.tagsList.Trim().Replace(regexSpace);
		}

		protected void OnDestroy()
		{
			instances.Remove(this);
		}
	}
}
