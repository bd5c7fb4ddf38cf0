using UnityEngine;

namespace Priravia.Engine.Dialogs
{
	/// <summary>
	/// Where and how a dialog box is shown: world position, anchor (0–1 on each axis), size, text
	/// colour, font (null for the default one) and font size.
	/// </summary>
	public interface IDialogCoords
	{
		Vector2 Position { get; }
		Vector2 Anchor { get; }
		Vector2 Size { get; }
		Color Color { get; }
		Font Font { get; }
		int FontSize { get; }
	}
}
