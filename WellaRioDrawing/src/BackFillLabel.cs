/*
 * Paints a large text label near the lower right of an area, above seven parallel diagonal lines
 * in a second colour. Each Paint scales the font so the text fits a box about a third of the area,
 * never below size 13, and disposes that scaled font afterwards. Reset builds the text brush from
 * Color, so a new Color shows only after Reset.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace WellaRio.Drawing {
	public class BackFillLabel:IDrawableElement {
		Rectangle area;
		Brush brush;
		Font font;
		string backgroundText;
		Pen linePen;
		
		public BackFillLabel(Color color, Color secondaryColor, Font font, Rectangle area, string text) {
			Color       = color;
			this.linePen = new Pen(secondaryColor);
			this.font = font;
			this.area = area;
			backgroundText = text;
 			Reset();
		}
		
		public Axis Axis { get; set; }
		public Color Color { get; set; }
		public void Reset() {
			brush = new SolidBrush(Color);
		}
		
		public void Refresh() {}
		
		public void Paint(Graphics g) {
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			
			SizeF  tempStringSize = g.MeasureString(backgroundText, font);
			Size stringMaxSize = area.Size;
			// The target box is a third of the area each way, less 50; a 900x600 area gives
			// 250x150.
			stringMaxSize = new Size(stringMaxSize.Width  / 3 - 50, stringMaxSize.Height / 3 - 50);
			
			#region create variable font size
			// create a new font that fits the size of this chart to bring out the name
			Font backgroundFont = new Font(font.FontFamily, Math.Max(font.Size * Math.Min(((float)stringMaxSize.Width) / tempStringSize.Width, ((float)stringMaxSize.Height) / tempStringSize.Height), 13), font.Style, font.Unit);
 	
			// check if fontsize is to small
			if (backgroundFont.Size == 13f) tempStringSize = g.MeasureString(backgroundText, backgroundFont);
			else tempStringSize = stringMaxSize;
			#endregion
			
			#region "pythagoras" background lines
			float xyRatio = 150/1440f;
			// The first line joins the bottom edge, a quarter of the width in, to the right edge,
			// a quarter of the height up; each later line shifts both ends by another xyRatio.
			g.DrawLine(linePen, area.X+0.25f*area.Width, (float)area.Bottom, (float)area.Right, area.Bottom-0.25f*area.Height);
			g.DrawLine(linePen, area.X+(0.25f+xyRatio)*area.Width, (float)area.Bottom, (float)area.Right, area.Bottom-(0.25f+xyRatio)*area.Height);
			g.DrawLine(linePen, area.X+(0.25f+2*xyRatio)*area.Width, (float)area.Bottom, (float)area.Right, area.Bottom-(0.25f+2*xyRatio)*area.Height);
			g.DrawLine(linePen, area.X+(0.25f+3*xyRatio)*area.Width, (float)area.Bottom, (float)area.Right, area.Bottom-(0.25f+3*xyRatio)*area.Height);
			g.DrawLine(linePen, area.X+(0.25f+4*xyRatio)*area.Width, (float)area.Bottom, (float)area.Right, area.Bottom-(0.25f+4*xyRatio)*area.Height);
			g.DrawLine(linePen, area.X+(0.25f+5*xyRatio)*area.Width, (float)area.Bottom, (float)area.Right, area.Bottom-(0.25f+5*xyRatio)*area.Height);
			g.DrawLine(linePen, area.X+(0.25f+6*xyRatio)*area.Width, (float)area.Bottom, (float)area.Right, area.Bottom-(0.25f+6*xyRatio)*area.Height);
			#endregion
				
			// The text ends 50 pixels in from the area's bottom right corner. At the size 13
			// floor, the measured text size sets its place; otherwise the target box does.
			g.DrawString(backgroundText, backgroundFont, brush, area.Location + area.Size - new Size((int)tempStringSize.Width + 50, (int)tempStringSize.Height + 50));
			backgroundFont.Dispose();
		}
	}
}
