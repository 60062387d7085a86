/*
 * Describes a tradable instrument (stock, option, future, index, future option or cash) by symbol,
 * exchange, expiration, strike and right, plus its session times and time zone, exposed as strings
 * for XML serialization. The factory methods set only the fields for their type and leave the rest
 * at the constructor defaults. SetTradingHours and SetLiquidHours parse a semicolon-separated
 * per-day schedule and store the first open day's span as the extended or regular session. A small
 * event-args class and a cached, year-free date pattern for the current UI culture sit alongside.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;
using System.Globalization;

namespace WellaRio
{
	[Serializable]
	public class Security
	{
		public Security()
		{
			Symbol = string.Empty;
			Exchange = string.Empty;
			Expiration = DateTime.MinValue;
			Right = OptionRight.Call; 
			// FindSystemTimeZoneById throws TimeZoneNotFoundException on a system without this id,
			// so construction depends on it being present.
			TimeZone = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");
			UseRegularTradingHours = true;

		}

		public string Symbol { get; set; }
		public string Exchange { get; set; }
		public string PrimaryExchange { get; set; }
		public SecurityType SecurityType { get; set; }
		public DateTime Expiration { get; set; }
		public decimal StrikePrice { get; set; }
		public OptionRight Right { get; set; }
		public int Multiplier { get; set; }
		public string Currency { get; set; }
		public string Description { get; set; }
		
		/// <summary>
		/// The attribute covers all four fields in this declaration; they reach XML only through
		/// the string properties below. The defaults are 09:30–16:00 for the regular session and
		/// 06:30–19:00 for the extended session.
		/// </summary>
		[XmlIgnore]
		public TimeSpan rthTradeSessionStart = new TimeSpan(9, 30, 0), rthTradeSessionEnd = new TimeSpan(16, 0, 0), preMarketStart=new TimeSpan(6,30,0), afterMarketEnd=new TimeSpan(19,00,0);

		[XmlElement("TradeSessionStart")]
		public string SerializedRthTradeSessionStart
		{
			// TimeSpan.ToString() gives a form like "09:30:00", which TimeSpan.Parse reads back
			// unchanged.
			get { return rthTradeSessionStart.ToString(); }
			set { rthTradeSessionStart = TimeSpan.Parse(value); }
		}

		[XmlElement("TradeSessionEnd")]
		public string SerializedRthTradeSessionEnd
		{
			get { return rthTradeSessionEnd.ToString(); }
			set { rthTradeSessionEnd = TimeSpan.Parse(value); }
		}

		[XmlElement("PreMarketStart")]
		public string SerializedPreMarketStart
		{
			get { return preMarketStart.ToString(); }
			set { preMarketStart = TimeSpan.Parse(value); }
		}

		[XmlElement("AfterMarketEnd")]
		public string SerializedAfterMarketEnd
		{
			get { return afterMarketEnd.ToString(); }
			set { afterMarketEnd = TimeSpan.Parse(value); }
		}


		public bool UseRegularTradingHours { get; set; }

		[XmlIgnore]
		public TimeZoneInfo TimeZone { get; set; }

		[XmlElement("TimeZone")]
		public string SerializedTimeZone
		{
			get { return this.TimeZone.Id; }
			// The XML holds only the id, so the machine that reads it back must know that id or
			// the setter throws.
			set { this.TimeZone = TimeZoneInfo.FindSystemTimeZoneById(value); }
		}

		public bool IsEmpty()
		{
			// Only the symbol decides emptiness; every other field is ignored.
			return string.IsNullOrEmpty(Symbol);
		}

		public static Security CreateStock(string name, string exchange)
		{
			// Expiration stays DateTime.MinValue and Right stays Call from the constructor.
			return new Security() { Symbol = name, Exchange = exchange, SecurityType = SecurityType.Stock }; 
		}

		public static Security CreateOption(string name, string exchange, DateTime expiration, decimal strikePrice, OptionRight right)
		{
			return new Security()
			{
				Symbol = name,
				Exchange = exchange,
				Expiration = expiration,
				StrikePrice = strikePrice,
				Right = right,
				SecurityType = SecurityType.Option
			}; 
		}
		public static Security CreateFuture(string name, string exchange, DateTime expiration)
		{
			return new Security()
			{
				Symbol = name,
				Exchange = exchange,
				Expiration = expiration,
				SecurityType = SecurityType.Future
			};
		}
		public static Security CreateIndex(string name,string exchange)
		{
			return new Security()
			{
				Symbol = name,
				Exchange = exchange,
				SecurityType = SecurityType.Index
			};
		}
		public static Security CreateFutureOption(string name, string exchange, DateTime expiration, decimal strikePrice, OptionRight right)
		{
			return new Security()
			{
				Symbol = name,
				Exchange = exchange,
				Expiration = expiration,
				StrikePrice = strikePrice,
				Right = right,
				SecurityType=SecurityType.FutureOption
			};
		}

		public static Security CreateCash(string name, string exchange)
		{
			return new Security() { Symbol = name, Exchange = exchange, SecurityType = SecurityType.Cash }; 
		}

		/// <summary>
		/// Trading hours description contains info for regular trading and extended trading hours for 7 days a week
		/// </summary>
		/// <param name="tradingHours"></param>
		public void SetTradingHours(string tradingHours)
		{
			// The full trading-hours string fills the extended session bounds, not the regular
			// ones.
			ParseTradingHours(tradingHours, ref preMarketStart, ref afterMarketEnd);
		}

		/// <summary>
		/// Liquid hours contains info just for regular trading hours for 7 days a week.
		/// </summary>
		/// <param name="liquidHours"></param>
		public void SetLiquidHours(string liquidHours)
		{
			// The liquid-hours string fills the regular session bounds.
			ParseTradingHours(liquidHours, ref rthTradeSessionStart, ref rthTradeSessionEnd);
		}

		/// <summary>
		/// For "d1:CLOSED;d2:0400-0930,0930-2000", d1 is skipped, d2 gives start 04:00 and end
		/// 20:00, and the loop stops. If no day has an interval, both fields keep their previous
		/// values.
		/// </summary>
		private void ParseTradingHours(string tradingHours, ref TimeSpan start, ref TimeSpan end)
		{

			string[] tempHours = tradingHours.Split(';');
			string[] onaday;
			string[] interval;
			TimeSpan completestart;
			TimeSpan completeend;
			foreach (string s in tempHours)
			{
				onaday = s.Split(':');
				// Entries without exactly one ':' are skipped.
				if (onaday != null && onaday.Length == 2)
				{
					interval = onaday[1].Split(',');
					completestart = TimeSpan.MinValue;
					completeend = TimeSpan.MinValue;
					foreach (string sp in interval)
					{

						// A day listed only as CLOSED leaves completestart at its sentinel, so the
						// next day is tried.
						if (sp == "CLOSED")
							continue;
						string[] seg = sp.Split('-');

						if (seg != null && seg.Length == 2)
						{
							// ParseExact throws FormatException on anything other than four-digit
							// 24-hour times. The ref fields are written only at the end, so a
							// throw leaves them unchanged.
							DateTime tempStart = DateTime.ParseExact(seg[0], "HHmm", CultureInfo.InvariantCulture);
							DateTime tempend = DateTime.ParseExact(seg[1], "HHmm", CultureInfo.InvariantCulture);
							TimeSpan xs = tempStart.TimeOfDay;
							TimeSpan xe = tempend.TimeOfDay;
							// MinValue marks that no interval has been seen yet. The first
							// interval's start is kept, and each later interval's end overwrites
							// the last one.
							if (completestart == TimeSpan.MinValue)
							{
								completestart = xs;

							}
							completeend = xe;
						}
					}
					if (completestart != TimeSpan.MinValue)
					{
						start = completestart;
						end = completeend;
						// Only the first day with an open interval counts.
						break;
					}
				}
			}
		}
		/// <summary>
		/// Built from fields that Equals compares, so equal instances hash alike in dictionaries
		/// and hash sets.
		/// </summary>
		public override int GetHashCode()
		{
			// Contracts that differ only by expiration, strike or right share a hash. That is
			// allowed, but it puts them in the same bucket.
			return this.SecurityType.GetHashCode() ^ (this.Symbol ?? string.Empty).GetHashCode() ^ (this.Exchange ?? string.Empty).GetHashCode();
		}

		public override bool Equals(object obj)
		{
            if (obj == null) return false;
			Security other = obj as Security;
			if (other == null)
				return false;
			// String == compares ordinally and case-sensitively. Currency, Multiplier,
			// Description, PrimaryExchange and the session times play no part in equality.
			if (other.SecurityType == this.SecurityType && other.Symbol == this.Symbol && other.Exchange == this.Exchange &&
				other.Expiration == this.Expiration && other.StrikePrice == this.StrikePrice && other.Right == this.Right)
				return true;

			return false;
		}

		public override string ToString()
		{
			if (this.SecurityType == SecurityType.Stock)
			{
				return string.Format("{0} On {1} (STK)", Symbol, Exchange);
			}
			if (this.SecurityType == SecurityType.Option)
			{
				// ToShortDateString follows the current culture, so the same option renders
				// differently across locales.
				return string.Format("{0} {1} {2} Strike {3} On {4} (OPT)", Symbol, (Right == OptionRight.Call)?"C":"P", Expiration.ToShortDateString(), StrikePrice, Exchange);
			}
			if (this.SecurityType == SecurityType.Future)
			{
				return string.Format("{0} {1} On {2} (FUT)", Symbol, Expiration.ToShortDateString(), Exchange);
			}
			if (this.SecurityType == SecurityType.Index)
			{
				return string.Format("{0} On {1} (IND)", Symbol, Exchange);
			}
			if (this.SecurityType == SecurityType.FutureOption)
			{
				return string.Format("{0} {1} {2} Strike {3} On {4} (FOP)", Symbol, (Right == OptionRight.Call)? "C" : "P", Expiration.ToShortDateString(), StrikePrice, Exchange);
			}
			// Every type not matched above falls through to the cash form. For example, Symbol
			// "EUR" with Currency "USD" gives "EUR.USD On …".
			return string.Format("{0}.{1} On {2} (CSH)", Symbol, Currency, Exchange);
		}
	}

	public class ErrorMessageEventArgs : EventArgs
	{
		public string message;
		public bool backFillEnd;
	}

	public class TimeFormat
	{
		/// <summary>
		/// An empty string marks the value as not computed yet. Once computed it is kept for the
		/// process, so later culture changes are not reflected.
		/// </summary>
		private static string veryShortDatePattern = string.Empty;

		public static string VeryShortDatePattern
		{
			get
			{
				if (veryShortDatePattern != string.Empty)
					return veryShortDatePattern;
				// Splitting "M/d/yyyy" on "/" gives "M", "d" and "yyyy". Dropping the year part
				// leaves "M/d".
				string[] components = System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern.Split(new string [] {System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.DateSeparator}, StringSplitOptions.None);
				List<string> parts = new List<string>();
				foreach (string s in components)
				{
					if (!s.Contains('y') && !s.Contains('Y'))
						parts.Add(s);
				}
				veryShortDatePattern = string.Join(System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.DateSeparator, parts.ToArray());
				return veryShortDatePattern;
			}
		}
	}
}
