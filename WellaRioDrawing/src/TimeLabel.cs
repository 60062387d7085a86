/*
 * Draws one time tag on the time axis at a given bar time. The position comes from the
 * exchange-time value, and the text from a copy converted to local time when the axis uses it,
 * shown over a rounded background box.
 */
using System;
using System.Drawing;

namespace WellaRio.Drawing
{
	public class TimeLabel : IDrawableElement
	{
		Rectangle axisArea;
		DateTime dateTime; // exchange time
		DateTime displayDateTime; // local or/and exchange time

		Brush brush;
		Font font;
		int interval;

		public TimeLabel(DateTime dateTime, int interval, Color color, Color foreColor, Font font, Rectangle axisArea, Axis axis)
		{
			this.axisArea = axisArea;
			this.Axis = axis;
			this.dateTime = dateTime;
			displayDateTime = Axis.useLocalTimeZone ? TimeZoneInfo.ConvertTime(dateTime, 
				Axis.barList.Security.TimeZone, TimeZoneInfo.Local) : dateTime;
			brush = new SolidBrush(foreColor);
			Color = color;
			this.font = font;
			this.interval = interval;
			Reset();
		}

		#region IElement Members

		public Axis Axis { get; set; }

		public Color Color { get; set; }

		#endregion

		#region IDrawableElement Members

		public void Reset()
		{
		}

		public void Refresh() {}

		public void Paint(Graphics g)
		{
			int x = Axis.GetX(dateTime, true, CheckGapEnum.NoCheck);

			if (x == 0)
				return;
			// Bars shorter than a day show a clock time; others show a date.
			bool intraDay = interval < WellaRio.Bar.dayTotalMinutes;
			string s = string.Empty;
			if (intraDay)
				s = displayDateTime.ToShortTimeString();
			else
				s = displayDateTime.ToShortDateString();

			SizeF labelSize = g.MeasureString(s, font);
			// The background starts one pixel left of and above the text and is one pixel larger,
			// so the text sits inside it.
			RoundedRectangle rcRect = new RoundedRectangle(
				new RectangleF(new PointF(x - labelSize.Width / 2 - 1, axisArea.Top + 10 - 1),
							  new SizeF(labelSize.Width + 1, labelSize.Height + 1)),
				this.Color);
			rcRect.Paint(g);
			g.DrawString(s, font, brush, x - labelSize.Width / 2, axisArea.Top + 10);
		}

		#endregion

	}
}
