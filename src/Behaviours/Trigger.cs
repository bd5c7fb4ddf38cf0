/*
 * Base for 2D trigger zones. When the first compatible collider enters, it sends its tag
 * expression to Triggerable, which calls every matching object. Each closed type T keeps its own
 * static list of live instances, filled at Awake and emptied at OnDestroy. The inspector
 * expression is normalised at Awake, and Triggered latches after one firing, so later entries are
 * ignored unless a subclass resets it.
 */
using System.Collections.Generic;
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours
{
	public abstract class Trigger<T> : MainBehaviourModule where T : Trigger<T>
	{
		/// <summary>
		/// Static in a generic class, so each trigger type T has its own list; Instances is a
		/// read-only view of it.
		/// </summary>
		private static readonly List<T> instances = new List<T>();
		public static readonly IList<T> Instances = instances.AsReadOnly();

		[SerializeField]
		[Tooltip("Optional. Can be used in code to find a specific trigger.")]
		private string triggerName = string.Empty;

		[SerializeField]
		[Tooltip("Expression used to determine which objects will be triggered." +
		"\nSyntax: in the following grammar definition, replace NOT by '!', OR by '|', AND by a space, ALL by '*', NONE by nothing." +
		"\n<Expression> ::= NONE | ALL | <ConjuctionMember> | <ConjuctionMember> SPACE <Expression>" +
		"\n<ConjuctionMember> ::= <Disjunction> | NOT <Disjunction>" +
		"\n<Disjunction> ::= <AnyTag> | <AnyTag> OR <Disjunction>" +
		"\nEx: 'Door !Blue|Green' will trigger all objects that have tag 'door' AND don't have tags 'blue' or 'green'.")]
		private string tagsExpression = string.Empty;

		/// <summary>
		/// These patterns normalise the tag expression at Awake; for example, 'Door  ! Blue | Green
		/// ' becomes 'Door !Blue|Green'.
		/// </summary>
		private RegexReplace regexNot = new RegexReplace("![ !]+", "!");
		private RegexReplace regexOr = new RegexReplace("[ !|]*\\|[ !|]*", "|");
		/// <summary>
		/// Removes a dangling '!' at the end of the expression.
		/// </summary>
		private RegexReplace regexVoid = new RegexReplace(" *!$", string.Empty);
		private RegexReplace regexSpace = new RegexReplace("  +", " ");
		
		#region Properties

		//Editable
		
		public bool TriggerEnabled { get; set; }
		
		//ReadOnly

		public bool Triggered { get; protected set; }
		public int TriggerCount { get; private set; }

		public string Name
		{
			get{ return this.triggerName;}
			private set{ this.triggerName = value;}
		}

		public string Tags
		{
			get{ return this.tagsExpression;}
			private set{ this.tagsExpression = value;}
		}

		#endregion

		/// <summary>
		/// By default, only colliders tagged PlayerCollider can fire the trigger.
		/// </summary>
		protected virtual bool IsObjectCompatible(GameObject gameObject)
		{ return gameObject.CompareTag("PlayerCollider");}

		protected virtual bool IsEffectEnabled()
		{ return true;}

		public static T GetRandomInstance()
		{
		    return instances.RandomElement();
		}

		protected sealed override void Do1_Awake()
		{
			instances.Add((T)this);
			this.Tags = this.tagsExpression
			.Replace(regexNot)
			.Replace(regexOr)
			.Trim()
			.Replace(regexVoid)
			.Replace(regexSpace);

			// Enabled before Do2_Awake so that subclasses may turn it off there.
			this.TriggerEnabled = true;
			this.Do2_Awake();
		}

		protected virtual void Do2_Awake(){}

		protected sealed override void OnDestroy()
		{
			instances.Remove((T)this);
			Do1_OnDestroy();
		}

		protected virtual void Do1_OnDestroy(){}

		protected void OnTriggerEnter2D(Collider2D collider)
	    {
	        // Triggered is set even when the effect is disabled, so a disabled effect still uses
	        // up the trigger.
	        if(!this.Triggered && this.TriggerEnabled && this.IsObjectCompatible(collider.gameObject))
	        {
				if(this.IsEffectEnabled())
				{
	            	// An empty expression triggers nothing, since TriggerObjectsWithTags skips it.
	            	Triggerable.TriggerObjectsWithTags(this.Tags);
				}
	            this.Triggered = true;
	            this.TriggerCount++;
	            this.Do1_OnTriggerEnter2D(collider);
	        }
	    }
		protected virtual void Do1_OnTriggerEnter2D(Collider2D collider){}

		public bool IsTriggerd()
		{ return this.Triggered;}
	}
}
