/*
 * Draws a translucent, outlined selection box between two corners held in chart coordinates, so
 * the box follows the chart when the axis changes. The private screen-point properties convert
 * through Axis on every read and write.
 */
using System.Drawing;

namespace WellaRio.Drawing
{
	public class SelectionRectangle : ITwoPointsElement, ICustomElement, IDrawableElement
	{
		Pen outlinePen;
		Brush fillBrush;

		public SelectionRectangle(Point p1, Point p2, Color color, Axis axis)
		{
			this.Axis = axis;
			this.p1 = p1;
			this.p2 = p2;
			this.Color = color;
			this.Reset();
		}

		public Rectangle Rectangle
		{
			get
			{
				Point p1 = this.p1;
				Point p2 = this.p2;
				// Normalises the corners so either drag direction works: (50,40) and (10,70) give
				// X 10, Y 40, width 40, height 30.
				return new Rectangle(System.Math.Min(p1.X, p2.X), System.Math.Min(p1.Y, p2.Y), 
					System.Math.Abs(p2.X - p1.X), System.Math.Abs(p2.Y - p1.Y));
			}
		}

		#region ICustomElement Members

		public Axis Axis { get; set; }

		#endregion

		#region ITwoPointsElement Members

		public Color Color { get; set; }

		public ChartPoint P1 { get; set; }

		public ChartPoint P2 { get; set; }

		Point p1
		{
			get { return Axis.Get(P1, false); }
			set { P1 = Axis.Get(value, true); }
		}

		Point p2
		{
			get { return Axis.Get(P2, false); }
			set { P2 = Axis.Get(value, true); }
		}

		#endregion

		#region IDrawableElement Members

		public string Name { get { return string.Empty; } }

		public bool Contains(Point p)
		{
			return Rectangle.Contains(p);
		}

		/// <summary>
		/// Dragging moves the second corner, the one opposite the press point.
		/// </summary>
		public void Drag(Point p, bool isMouseButtonDown)
		{
			if (isMouseButtonDown)
				p2 = p;
		}

		public void Reset()
		{
			outlinePen = new Pen(Color, 2);
			// The fill uses alpha 100 of 255, so the chart stays visible beneath it.
			fillBrush = new SolidBrush(Color.FromArgb(100, Color));
		}

		public void Refresh() {}

		public void Paint(Graphics g)
		{
			Rectangle rectangle = this.Rectangle;
			g.FillRectangle(fillBrush, rectangle);
			g.DrawRectangle(outlinePen, rectangle);
		}

		#endregion
	}
}
