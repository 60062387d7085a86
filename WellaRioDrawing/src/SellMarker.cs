/*
 * Shows a sell order as a 16-pixel arrow above the bar's high at the order time, plus a one-pixel
 * tick at the order price. The price text is drawn above the arrow, prefixed by the order size
 * when that size is nonzero. The constructor and Drag keep the price inside that bar's low to high
 * range. Reset rebuilds pens, lines and the hit region from the fields, so changed properties show
 * only after Reset, and Drag reads the priceLine that Reset builds. Contains sets the hover flag
 * that switches Paint to its highlighted pens.
 */
using WellaRio;
using WellaRio.Settings;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;


namespace WellaRio.Drawing
{
	public class SellMarker:ICustomElement, IDrawableElement {
		int orderSize = 0;
		int size = 1;
		Color color = Color.Crimson;
		/// <summary>
		/// Sell markers default to Closing, so the price tick points right.
		/// </summary>
		PositionOpenCloseEnum openOrClose = PositionOpenCloseEnum.Closing;

		Font font;
		ColorScheme colorScheme;
		ChartPoint point;
		Line markerLine, priceLine;
		Region collisionRegion;
		
		Pen markerPen, mouseOverMarkerPen, pricePen, mouseOverPricePen;
		Brush backgroundBrush;
		bool isMouseOver = false;
		Vector dragStartVector = null;

		public SellMarker() : base() {}


		public SellMarker(ChartPoint p1, ChartPoint p2, ColorScheme colorScheme, int width, DashStyle dashStyle, Axis axis, Font font) {
			Axis                = axis;
			this.point          = p1;
			this.colorScheme    = colorScheme;
			color               = colorScheme.toolColor;
			this.font           = font;
			this.size           = 5;
		
			// check that point is inside Bar's high/low range
			WellaRio.Bar bar = this.Axis.barList.Get(p1.x);
			this.point.y = Math.Max(this.point.y, bar.Low);
			// A price of 13 on a bar that runs from 10 to 12 is stored as 12.
			this.point.y = Math.Min(this.point.y, bar.High);
			
			Reset();
		}
		
		#region Custom Element Implementation
		[Browsable(false)]
		public Axis Axis { get; set; }
		
		[Category("Display")]
		[DefaultValue(typeof(Color), "Crimson")]
		public Color Color { get { return color; } set { color = value; } }
		
		[Category("Display")]
		[DefaultValue(1)]
		public int Size { get { return size; } set { size = value; } }
		
		
		[Category("Settings")]
		public DateTime Time {
			get {
				// point.x is kept in the security's time zone; with useLocalTimeZone this property
				// shows and accepts local time.
				return Axis.useLocalTimeZone ?
					TimeZoneInfo.ConvertTime(point.x, Axis.barList.Security.TimeZone, TimeZoneInfo.Local) : 
					point.x;
			}
			set {
				point.x = Axis.useLocalTimeZone ?
					TimeZoneInfo.ConvertTime(value, TimeZoneInfo.Local, Axis.barList.Security.TimeZone) :
					value;
			}
		}
		
		[Category("Settings")]
		[DefaultValue(100)]
		public decimal Price { get { return point.y; } set { point.y = value; } }
		
		[Category("Settings")]
		[DefaultValue(0)]
		public int OrderSize { get { return orderSize; } set { orderSize = value;	} }
		
		[Category("Settings")]
		[DefaultValue(PositionOpenCloseEnum.Closing)]
		[DisplayName("Opening or Closing")]
		public PositionOpenCloseEnum OpenOrClose { get { return openOrClose; } set { openOrClose = value;	} }

		[ReadOnly(true)]
		[Category("Indicator")]
		public string Name { get { return name; } }
		static string name = "Sell Marker";
		#endregion
		
		#region Implemetation of ICustomElement
		public bool Contains(Point p) {
			if (collisionRegion != null) isMouseOver = collisionRegion.IsVisible(p);
			else isMouseOver = false;
			return isMouseOver;
		}

		/// <summary>
		/// Releasing the button clears the stored offset, so the next press starts a fresh drag.
		/// </summary>
		public void Drag(Point p, bool isMouseButtonDown) {
			if (!isMouseButtonDown) {
				dragStartVector = null;
				return;
			}
			
			// The first move with the button down stores the offset from the mouse to the order
			// price. Later moves keep that offset, so the marker does not jump to the cursor.
			if (dragStartVector == null) dragStartVector = new Vector(p, priceLine.P1);
			else {
				// The price moves with the mouse and is kept in the new bar's low to high range.
				point = this.Axis.Get(p + dragStartVector, false);
				WellaRio.Bar bar = this.Axis.barList.Get(point.x);
				// The clamp uses the bar found at the new time, since dragging can move the marker
				// onto another bar.
				point.y = Math.Min(Math.Max(point.y, bar.Low), bar.High);
				Reset();
			}
		}
		#endregion
		
		public void Reset() {
			if (markerPen != null) { markerPen.Dispose(); mouseOverMarkerPen.Dispose(); pricePen.Dispose(); mouseOverPricePen.Dispose(); backgroundBrush.Dispose(); }
			if (collisionRegion != null) collisionRegion.Dispose();
			markerPen = new Pen(color, size);
			markerPen.StartCap = LineCap.ArrowAnchor;
			// The default Crimson (220,20,60) darkens to (165,15,45) on hover.
			mouseOverMarkerPen = new Pen(Color.FromArgb((int)(color.R * .75), (int)(color.G * 0.75), (int)(color.B * 0.75)), size + 1);
			mouseOverMarkerPen.StartCap = LineCap.ArrowAnchor;
			
			// Red at size minus 2, never below 1; the hover pen is dark red (191,0,0) at size
			// minus 1.
			pricePen = new Pen(Color.Red, Math.Max(size - 2, 1));
			pricePen.StartCap = LineCap.ArrowAnchor;
			mouseOverPricePen = new Pen(Color.FromArgb((int)(Color.Red.R * 0.75), 0, 0), Math.Max(size - 1, 1));
			mouseOverPricePen.StartCap = LineCap.ArrowAnchor;
			
			backgroundBrush = new SolidBrush(this.colorScheme.backColor);
			
			// only create drawable lines if they are within axis
			if (this.Axis.Contains(point)) {
				Point markerLinePoint = this.Axis.Get(point, true);
				// Unlike the buy marker, the arrow starts at the bar's high and points 16 pixels
				// up the screen.
				Point priceLinePoint = this.Axis.Get(new ChartPoint( point.x, this.Axis.barList.Get(point.x).High), true);
				markerLine = new Line(priceLinePoint, priceLinePoint + new Vector(0,-16));
				// Subtracting a zero vector leaves P1 at the price; P2 is one pixel left for
				// Opening or one pixel right for Closing.
				priceLine = new Line(markerLinePoint - new Vector(0,0), markerLinePoint + new Vector((openOrClose == PositionOpenCloseEnum.Opening)?-1:1,0));
				
				collisionRegion = markerLine.GetRegionAround(4, this.Axis.r);
				collisionRegion.Union(priceLine.GetRegionAround(4, this.Axis.r));
			} else {
				markerLine = null;
				collisionRegion = null;
			}
		}
		
		public void Refresh() {}

		public void Paint(Graphics g) {
			if (markerLine == null) return;
			
			string priceText = orderSize != 0 ? string.Format("{0}@{1:F2}",orderSize, Price) : Price.ToString("F2");
			SizeF priceTextSize = g.MeasureString(priceText, font);
			if (isMouseOver) {
				g.DrawLine(mouseOverMarkerPen, markerLine.P1, markerLine.P2);
				// The text box ends at the arrow's upper end, so the label sits above the arrow, 5
				// pixels to its right.
				g.FillRectangle(backgroundBrush, new Rectangle(markerLine.P2.X + 5, markerLine.P2.Y - (int)priceTextSize.Height, (int)priceTextSize.Width, (int)priceTextSize.Height));
				g.DrawLine(mouseOverPricePen, priceLine.P1, priceLine.P2);
				g.DrawString(priceText, font, mouseOverMarkerPen.Brush, markerLine.P2.X + 5, markerLine.P2.Y - priceTextSize.Height);
			}
			else {
				g.DrawLine(markerPen, markerLine.P1, markerLine.P2);
				g.DrawLine(pricePen, priceLine.P1, priceLine.P2);
				g.DrawString(priceText, font, markerPen.Brush, markerLine.P2.X + 5, markerLine.P2.Y - priceTextSize.Height);
			}
		}
	}
}
