using System.Drawing;
using System.Drawing.Drawing2D;

namespace TextViewer
{
	/// <summary>
	/// The guideline's pen settings: a style, a width and a colour, from which a GDI+ pen is made.
	/// </summary>
	public class CustomPen
	{
		public enum PenStyle
		{
			Solid,
			Dot,
			Dash,
			LongDash,
			LongDash2,
			Dual
		}

		public PenStyle Style { get; set; }
		public float Width { get; set; }
		public Color PenColor { get; set; }

		public CustomPen(PenStyle style, float width, Color color)
		{
			Style = style;
			Width = width;
			PenColor = color;
		}

		public Pen CreatePen()
		{
			return CreatePen(Style, Width, PenColor);
		}

		/// <summary>
		/// Dash lengths are in multiples of the pen width. Dual draws two thin lines, each a third
		/// of the width, with a third of the width between them.
		/// </summary>
		public static Pen CreatePen(PenStyle style, float width, Color color)
		{
			Pen p = new Pen(color, width);
			switch (style)
			{
				case PenStyle.Dot:
					p.DashStyle = DashStyle.Dot;
					break;
				case PenStyle.Dash:
					p.DashStyle = DashStyle.Dash;
					break;
				case PenStyle.LongDash:
					p.DashPattern = new float[] { 8, 3 };
					break;
				case PenStyle.LongDash2:
					p.DashPattern = new float[] { 8, 3, 2, 3 };
					break;
				case PenStyle.Dual:
					p.CompoundArray = new float[] { 0f, 1f / 3, 2f / 3, 1f };
					break;
			}
			return p;
		}
	}
}
