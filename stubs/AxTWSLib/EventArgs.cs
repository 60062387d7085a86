// Stand-in for the broker's ActiveX control: the event arguments, with the fields TWSServer reads.
using System;
using TWSLib;

namespace AxTWSLib
{
    public class NextValidIdEventArgs : EventArgs
    {
        public int id;
    }

    public class ErrMsgEventArgs : EventArgs
    {
        public int id;
        public int errorCode;
        public string errorMsg;
    }

    public class TickPriceEventArgs : EventArgs
    {
        public int id;
        public int tickType;
        public double price;
    }

    public class TickSizeEventArgs : EventArgs
    {
        public int id;
        public int tickType;
        public int size;
    }

    /// <summary>
    /// In this stub the order status arguments carry no fields, while the broker's control reports
    /// the order's id, status, and filled and remaining amounts.
    /// </summary>
    public class OrderStatusEventArgs : EventArgs
    {
    }

    public class UpdatePortfolioExEventArgs : EventArgs
    {
        public IContract contract;
        public int position;
    }

    public class UpdateAccountValueEventArgs : EventArgs
    {
        public string key;
        public string value;
    }

    public class HistoricalDataEventArgs : EventArgs
    {
        public int reqId;
        public string date;
        public double open;
        public double high;
        public double low;
        public double close;
        public int volume;
    }

    public class ContractDetailsExEventArgs : EventArgs
    {
        public ContractDetails contractDetails;
    }
}
