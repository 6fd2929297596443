/*
 * Plain data classes shaped like a payment-detail reply. orderpaydetail holds a success string,
 * raw request items and an alipay response, and that response lists its funding sources as
 * TradeFundBill entries. param carries an other block of agent, store and terminal identifier
 * strings. None of the classes has logic; values arrive through the public setters.
 */
using System.Collections.Generic;

namespace ObdeRia
{
    public class TradeFundBill
    {
        public string amount { get; set; }

        public string fund_channel { get; set; }
    }

    public class alipay
    {
        public string buyer_logon_id { get; set; }

        public string buyer_user_id { get; set; }

        /// <summary>
        /// Nothing here creates the list, so it stays null unless it is set.
        /// </summary>
        public List<TradeFundBill> fund_bill_list { get; set; }

        public string gmt_payment { get; set; }

        public string out_trade_no { get; set; }

        public string result_code { get; set; }

        public decimal total_fee { get; set; }

        public string trade_no { get; set; }
    }

    public class other
    {
        public string AGENT_ID { get; set; }

        public string STORE_TYPE { get; set; }

        public string STORE_ID { get; set; }

        public string TERMINAL_ID { get; set; }
    }

    public class param
    {
        public string[] p { get; set; }

        public other s { get; set; }
    }

    public class orderpaydetail
    {
        public string is_success { get; set; }

        public object[] request { get; set; }

        public alipay response { get; set; }
    }
}
