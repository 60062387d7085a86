/*
 * Computes a zero-lag exponential moving average of bar closes and draws it as a single overlay
 * line. Each value feeds EMA.Compute with the close plus its distance from the close lagLookBack
 * bars earlier. The lag is Period minus one, halved and rounded down. Compute fills one index at a
 * time, carrying values forward over empty bars and seeding the start with the first close.
 * Reset(false) clears the series and recomputes the lag, which stays 0 until it runs.
 */
#region References
using WellaRio.Drawing;
#endregion
#region References
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
#endregion

namespace WellaRio.Indicators
{
	[Serializable]
	public class ZLEMA : IndicatorBase
	{
		#region Constants
		private const string baseName = "ZLEMA";
		private const string longName = "ZLEMA - Zero Lag Exponential Moving Average";
		#endregion
		#region Members
		private int period = 9;
		/// <summary>
		/// Offset of the lag close, set only by Reset(false) from LookBack(Period); for example,
		/// Period 9 gives 4.
		/// </summary>
		private int lagLookBack;
		private int width = 1;
		private DashStyle dashStyle;
		private List<decimal> values = new List<decimal>();
		private Color color = Color.Red;
		private string name = "ZLEMA";
		#endregion
		#region Constructor
		public ZLEMA()
		{
			
		}
		#endregion
		#region Properties

		#region Display



		[Category("Display")]
		[DefaultValue(typeof(Color), "Red")]
		[XmlIgnore]
		public Color Color
		{
			get
			{
				return color;
			}

			set
			{
				color = value;
			}
		}

		[Browsable(false)]
		[XmlElement("Color")]
		public string SerializedColor
		{
			get
			{
				return (string)TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(color, typeof(string));
			}
			set
			{
				color = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value);
			}
		}

		[DefaultValue(1)]
		[Category("Display")]
		public int Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
			}
		}

		[Category("Display")]
		[DefaultValue(typeof(DashStyle), "Solid")]
		public DashStyle DashStyle
		{
			get
			{
				return dashStyle;
			}
			set
			{
				dashStyle = value;
			}
		}
		#endregion

		#region Settings
		[Category("Settings")]
		[DefaultValue(9)]
		public int Period
		{
			get
			{
				return period;
			}
			set
			{
				// Any assignment, even of the same value, clears computed values and recomputes
				// the lag.
				period = value;
				Reset(false);
			}
		}
		#endregion

		#region Indicator
		[Category("Indicator")]
		[DefaultValue("ZLEMA")]
		public override string ShortName
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		[Browsable(false)]
		public override string LongName
		{
			get { return longName; }
		}

		/// <summary>
		/// The default name shows the period, as in "ZLEMA(9)"; a custom short name is shown as is.
		/// </summary>
		[Browsable(false)]
		public override string DisplayName
		{
			get
			{
				if (name != baseName)
					return name;

				return string.Format("{0}({1})", baseName, period);
			}
		}

		#endregion

		#endregion
		#region Methods

		#region Protected methods

		protected override void SetupValuesList()
		{
			indicatorValueList = new IndicatorValue[] 
			{ 
				new IndicatorValue() { Name = baseName },  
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
			BarList bars = chart[BaseInterval == 0 ? this.DisplayInterval : this.BaseInterval];

			if (index < 0)
				return;

			if (index >= bars.Count)
				return;

			// Indices must arrive in order: a new index at the current count gets a zero
			// placeholder, which an empty first bar then keeps.
			if (index == values.Count)
			{
				if (values.Count == values.Capacity)
					values.Capacity += 100;

				values.Add(0.0m);
			}

			if (bars[index].IsEmpty() && index == 0)
				return;

			// The previous value is carried forward. Before the lag is reached, only the current
			// bar being empty triggers this; from then on, an empty lag bar triggers it too.
			if ((index != 0 && index < lagLookBack && bars[index].IsEmpty()) ||
				(index >= lagLookBack && (bars[index].IsEmpty() || bars[index - lagLookBack].IsEmpty())))
			{
				values[index] = values[index - 1];
				return;
			}

			// Until lagLookBack bars exist, the series is seeded with the first bar's close; with no
			// lag the first bar seeds it.
			if (index < lagLookBack || index == 0)
			{
				values[index] = bars[0].Close;
				return;
			}

			decimal val = Compute(values[index - 1], bars[index].Close, bars[index - lagLookBack].Close, this.Period);

			values[index] = val;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Example: close 10 and lag close 8 give 10 + 2 = 12 as the EMA input, combined with the
		/// previous average.
		/// </summary>
		public static decimal Compute(decimal lastAvg, decimal value, decimal lagValue, int period)
		{
			decimal d = EMA.Compute(lastAvg, value + (value - lagValue), period);
			return d;
		}

		/// <summary>
		/// Integer division: period 9 or 10 gives 4, and period 1 gives 0.
		/// </summary>
		public static int LookBack(int period)
		{
			return (period - 1) / 2;
		}

		#region IIndicator implementation
		[Browsable(false)]
		[XmlIgnore]
		public override bool IsOverlay
		{
			get { return true; }
		}

		public override void Reset(bool onlyDisplay)
		{
			base.Reset(onlyDisplay);

			// With onlyDisplay, the series and the lag are kept.
			if (onlyDisplay)
				return;

			values.Clear();
			lagLookBack = LookBack(this.Period);
		}
		#endregion

		#endregion

		#endregion
	}
}
