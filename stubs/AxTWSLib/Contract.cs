// Stand-in for the broker's TWSLib type library: the contract fields TWSServer sets and reads,
// and the contract details the stand-in control reports. Not the broker's code.
namespace TWSLib
{
    public interface IContract
    {
        string symbol { get; set; }
        string secType { get; set; }
        string expiry { get; set; }
        double strike { get; set; }
        string right { get; set; }
        string multiplier { get; set; }
        string exchange { get; set; }
        string primaryExchange { get; set; }
        string currency { get; set; }
        int includeExpired { get; set; }
    }

    public class Contract : IContract
    {
        public string symbol { get; set; }
        public string secType { get; set; }
        public string expiry { get; set; }
        public double strike { get; set; }
        public string right { get; set; }
        public string multiplier { get; set; }
        public string exchange { get; set; }
        public string primaryExchange { get; set; }
        public string currency { get; set; }
        public int includeExpired { get; set; }
    }

    public class ContractDetails
    {
        public string longName;
        public string tradingHours;
        public string liquidHours;
        public string timeZoneId;
    }
}
