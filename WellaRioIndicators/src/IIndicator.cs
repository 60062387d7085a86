/*
 * Declares what every chart indicator exposes: its names, the chart and axis it draws on, the bar
 * intervals it reads, its output value series, and refresh, reset and cloning.
 */
namespace WellaRio.Indicators
{
    public interface IIndicator
    {
		#region Properties
		string ShortName
		{
			get;
			set;
		}

		string LongName
		{
			get;
		}

		bool IsOverlay
		{
			get;
		}

		string DisplayName
		{
			get;
		}

		Chart Chart
		{
			get;
			set;
		}

		int BaseInterval
		{
			get;
			set;
		}

		int DisplayInterval
		{
			get;
			set;
		}

		Axis Axis
		{
			get;
			set;
		}

		IndicatorValue[] IndicatorValueList
		{
			get;
		}

		int BackFillExtraBars
		{
			get;
			set;
		}
		#endregion

		#region Methods
		void Refresh(bool hard);
		void Reset(bool onlyDisplay);

		IIndicator Clone();
		#endregion
	}
}
