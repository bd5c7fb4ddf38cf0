// Stand-in for the InControl input library: BindingListenOptions and BindingSourceRejectionType, the rules for listening for a new binding.
using System;

namespace InControl
{
	/// <summary>Why a binding found while listening was not added.</summary>
	public enum BindingSourceRejectionType
	{
		/// <summary>The action already has this binding (in another slot than the one being replaced).</summary>
		DuplicateBindingOnAction,
		/// <summary>Another action of the set has it and AllowDuplicateBindingsPerSet is false.</summary>
		DuplicateBindingOnActionSet,
		/// <summary>OnBindingFound returned false.</summary>
		RejectedByOnBindingFound,
		/// <summary>Nothing is replaced and the action already has MaxAllowedBindings bindings.</summary>
		MaxAllowedBindingsReached,
	}

	public class BindingListenOptions
	{
		/// <summary>Listen for controller controls.</summary>
		public bool IncludeControllers = true;
		/// <summary>Listen for controls of controllers with no known layout.</summary>
		public bool IncludeUnknownControllers = false;
		public bool IncludeNonStandardControls = true;
		/// <summary>Listen for mouse buttons.</summary>
		public bool IncludeMouseButtons = true;
		public bool IncludeMouseScrollWheel = false;
		/// <summary>Listen for keyboard keys.</summary>
		public bool IncludeKeys = true;
		public bool IncludeModifiersAsFirstClassKeys = false;

		/// <summary>The most bindings an action may hold; 0 for no limit.</summary>
		public uint MaxAllowedBindings = 0;
		public uint MaxAllowedBindingsPerType = 0;
		/// <summary>When false, a binding held by another action of the set is rejected (unless UnsetDuplicateBindingsOnSet).</summary>
		public bool AllowDuplicateBindingsPerSet = false;
		/// <summary>When true, a new binding is removed from the set's other actions.</summary>
		public bool UnsetDuplicateBindingsOnSet = false;
		public bool RejectRedundantBindings = false;

		/// <summary>The binding that a found binding takes the place of; null to add a new binding.</summary>
		public BindingSource ReplaceBinding;

		/// <summary>Offered each found binding first; returning false rejects it and listening goes on.</summary>
		public Func<PlayerAction, BindingSource, bool> OnBindingFound;
		/// <summary>Called once the binding is added; listening has ended.</summary>
		public Action<PlayerAction, BindingSource> OnBindingAdded;
		public Action<PlayerAction, BindingSource, BindingSourceRejectionType> OnBindingRejected;
	}
}
