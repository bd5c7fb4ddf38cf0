/*
 * Immutable placement and style for a dialog: anchors are clamped to 0..1, so 1.4 becomes 1; size
 * is scaled by SIZE_FACTOR, so (3, 1.5) becomes (30, 15), or is zero when omitted; and color
 * defaults to white.
 */
using UnityEngine;

namespace Priravia.Engine.Dialogs
{
	public class DialogCoords : IDialogCoords
	{
		public Vector2 Position { get; private set; }
		public Vector2 Anchor { get; private set; }
		public Vector2 Size { get; private set; }
		public Color Color { get; private set; }
		public Font Font { get; private set; }
		public int FontSize { get; private set; }

		public const float DEFAULT_X_ANCHOR = 0.5f;
		public const float DEFAULT_Y_ANCHOR = 0f;

		public const float SIZE_FACTOR = 10f;

		public const int DEFAULT_FONT_SIZE = 10;

		public DialogCoords(Vector2 position, float anchorX = DEFAULT_X_ANCHOR, float anchorY = DEFAULT_Y_ANCHOR, Vector2? size = null, Color? color = null, Font font = null, int fontSize = DEFAULT_FONT_SIZE)
		{
			Position = position;
			Anchor = new Vector2(Mathf.Clamp01(anchorX), Mathf.Clamp01(anchorY));
			Size = size != null ? size.Value * SIZE_FACTOR : Vector2.zero;
			Color = color != null ? color.Value : Color.white;
			Font = font;
			FontSize = fontSize;
		}
	}
}
