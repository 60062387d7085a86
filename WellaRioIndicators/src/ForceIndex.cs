/*
 * Computes the Force Index as a single line series, one decimal per bar of the chosen interval.
 * SetupValuesList registers the values list, SetupDisplayElements draws it as one line, and
 * Compute fills one slot per call. Each slot reads the previous one, so bars must be computed in
 * rising index order. Changing Period calls Reset(false), which empties the list so it is rebuilt
 * from the start.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Xml.Serialization;

using WellaRio.Drawing;

namespace WellaRio.Indicators
{
	[Serializable]
	public class ForceIndex : IndicatorBase
	{
		const string baseName = "FI";
		const string longName = "FI - Force Index";
		/// <summary>
		/// Holds one entry per bar. Compute appends a slot only when index equals Count, so calls
		/// must arrive in index order starting at zero.
		/// </summary>
		List<decimal> values = new List<decimal>();
		DashStyle dashStyle;
		Color color = Color.Red;
		int width = 1;
		int period = 9;
		string name = baseName;

		public ForceIndex()
		{
		}

		protected override void SetupValuesList()
		{
			indicatorValueList = new IndicatorValue[] 
				{
					new IndicatorValue(){Name = baseName},
				};

			valuesList.Clear();
			valuesList.Add(values);
		}

		protected override void SetupDisplayElements()
		{
			indicatorValueList[0].Elements.Clear();

			indicatorValueList[0].Elements.Add(new LineGraph(indicatorValueList[0].Values, color, width, dashStyle, axis));
		}

		protected override void Compute(int index)
		{
			// A BaseInterval of zero means the indicator follows the chart's display interval.
			BarList bars = chart[BaseInterval == 0 ? this.DisplayInterval : this.BaseInterval];

			if (index < 0)
				return;

			if (index >= bars.Count)
				return;

			if (index == values.Count)
			{
				// Capacity is raised in steps of 100 just before it is reached, rather than
				// leaving growth to List itself.
				if (values.Count == values.Capacity)
					values.Capacity += 100;

				values.Add(0);
			}

			if (bars[index].IsEmpty() && index == 0)
				return;

			// A gap in either the current or the previous bar holds the last value, since no
			// close-to-close change can be taken across it.
			if (index != 0)
				if (bars[index].IsEmpty() || bars[index - 1].IsEmpty())
				{
					values[index] = values[index - 1];

					return;
				}

			if (index == 0)
			{
				values[index] = 0;

				return;
			}

			// Raw force is the close change times volume. For example, closes 10.0 then 10.5 with
			// volume 200 give 0.5 × 200 = 100.
			decimal force = ((bars[index].Close - bars[index - 1].Close) * bars[index].Volume);

			// The raw force is smoothed with EMA.Compute from the previous stored value. The
			// series therefore carries state all the way from index 0, which starts at zero.
			decimal value = EMA.Compute(values[index - 1], force, period);

			values[index] = value;
		}

		#region Visualization

		[Category("Display")]
		[XmlIgnore]
		[DefaultValue(typeof(Color), "Red")]
		public Color Color
		{
			get { return color; }
			set { color = value; }
		}

		[Browsable(false)]
		[XmlElement("Color")]
		public string SerializedColor
		{
			get { return TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(this.color, typeof(string)) as string; }
			set { this.color = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom((string)value); }
		}

		[Category("Display")]
		[DefaultValue(1)]
		public int Width
		{
			get { return width; }
			set { width = value; }
		}

		[Category("Display")]
		[DefaultValue(typeof(DashStyle), "Solid")]
		public System.Drawing.Drawing2D.DashStyle DashStyle
		{
			get { return dashStyle; }
			set { dashStyle = value; }
		}
		#endregion

		#region Configuration

		[Category("Settings")]
		[DefaultValue(9)]
		public int Period
		{
			get { return this.period; }
			set
			{
				this.period = value;
				this.Reset(false);
			}
		}
		#endregion

		#region Description

		[Category("Indicator")]
		[DefaultValue(baseName)]
		public override string ShortName
		{
			get { return name; }
			set { name = value; }
		}

		[Browsable(false)]
		public override string LongName
		{
			get { return ForceIndex.longName; }
		}

		[Browsable(false)]
		public override string DisplayName
		{
			get
			{
				if (name == ForceIndex.baseName)
					return string.Format("{0}({1})", ForceIndex.baseName, this.period.ToString());
				else
					return name;
			}
		}
		#endregion

		public override void Reset(bool onlyDisplay)
		{
			base.Reset(onlyDisplay);

			if (onlyDisplay)
				return;

			this.values.Clear();
		}

		[XmlIgnore]
		[Browsable(false)]
		public override bool IsOverlay
		{
			get { return false; }
		}
	}
}
