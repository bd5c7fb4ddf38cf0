/*
 * Singleton overlay kept across scene loads that caches its CanvasGroup and the Animator of each
 * of five child icons.
 */
namespace Priravia.Behaviours.Simple {
	using UnityEngine;
	using Priravia.Engine.Tools;

	public class PreviewIcons : SingletonBehaviour<PreviewIcons> {
		public CanvasGroup CanvasGroup { get; private set; }

		public Animator IconDemo { get; private set; }
		public Animator IconPlatform { get; private set; }
		public Animator IconPreview { get; private set; }
		public Animator IconInvicibleMode { get; private set; }
		public Animator IconReload { get; private set; }

		protected override sealed void Do1_Awake() {
			// Passing the component keeps its whole GameObject, children included, alive when
			// scenes change.
			Object.DontDestroyOnLoad(this);
			this.CanvasGroup = this.GetComponent<CanvasGroup>();
			// Child lookups go by exact name, so renaming a child in the hierarchy breaks the
			// matching line here.
			this.IconDemo = this.GetChildWithName("IconDemo").GetComponent<Animator>();
			this.IconPlatform = this.GetChildWithName("IconPlatform").GetComponent<Animator>();
			this.IconPreview = this.GetChildWithName("IconPreview").GetComponent<Animator>();
			this.IconInvicibleMode = this.GetChildWithName("IconInvicibleMode").GetComponent<Animator>();
			this.IconReload = this.GetChildWithName("IconReload").GetComponent<Animator>();
		}

	}

}
