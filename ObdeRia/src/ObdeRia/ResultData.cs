/*
 * Flat, all-string record of an order, handed onward as Results.data. The properties are plain
 * holders with no logic. Only ten of them are filled by the conversion from QueryResult: order_sn,
 * Operator, status, ctime, total_fee, origin_fee, trade_no, pay_way, sub_pay_way and subject. The
 * rest stay null unless other code sets them. When the query reply has no order data, that
 * conversion still attaches an instance, so callers get a non-null object whose properties are all
 * null.
 */
namespace ObdeRia
{
    /// <summary>
    /// There is no constructor, so every property starts out null.
    /// </summary>
    public class ResultData
    {
        /// <summary>
        /// The QueryResult conversion does not set this.
        /// </summary>
        private string _id;
        public string id { get { return _id; } set { _id = value; } }
        private string _order_sn;

        /// <summary>
        /// Filled from Data.sn; Data.client_sn is not copied anywhere in this class.
        /// </summary>
        public string order_sn
        {
            get { return _order_sn; }
            set { _order_sn = value; }
        }
        private string _Operator;

        /// <summary>
        /// Filled from Data._operator; a lowercase name would clash with the C# keyword operator.
        /// </summary>
        public string Operator
        {
            get { return _Operator; }
            set { _Operator = value; }
        }
        private string _talbero_store_id;
        public string talbero_store_id
        {
            get { return _talbero_store_id; }
            set { _talbero_store_id = value; }
        }

        /// <summary>
        /// Copied from Data.status; Data.order_status is not carried over.
        /// </summary>
        private string _status;
        public string status
        {
            get { return _status; }
            set { _status = value; }
        }

        /// <summary>
        /// Holds Data.finish_time unchanged, so its format is whatever the query reply used;
        /// channel_finish_time is not carried over.
        /// </summary>
        private string _ctime;
        public string ctime
        {
            get { return _ctime; }
            set { _ctime = value; }
        }

        private string _last_modified;
        public string last_modified
        {
            get { return _last_modified; }
            set { _last_modified = value; }
        }

        /// <summary>
        /// The conversion leaves this null.
        /// </summary>
        private orderpaydetail _order_pay_detail;
        public orderpaydetail order_pay_detail
        {
            get { return _order_pay_detail; }
            set { _order_pay_detail = value; }
        }

        private string _zy;
        public string zy
        {
            get { return _zy; }
            set { _zy = value; }
        }

        private string _sign;
        public string sign
        {
            get { return _sign; }
            set { _sign = value; }
        }

        private string _sign_type;
        public string sign_type
        {
            get { return _sign_type; }
            set { _sign_type = value; }
        }

        /// <summary>
        /// Kept as a raw string rather than a structured object, and the conversion leaves it null.
        /// </summary>
        private string _order_refund_detail;
        public string order_refund_detail
        {
            get { return _order_refund_detail; }
            set { _order_refund_detail = value; }
        }

        /// <summary>
        /// Also a raw string left null by the conversion.
        /// </summary>
        private string _order_detail;
        public string order_detail
        {
            get { return _order_detail; }
            set { _order_detail = value; }
        }       
       
        #region 
        private string _remark;
        public string remark
        {
            get { return _remark; }
            set { _remark = value; }
        }

        /// <summary>
        /// Copied from Data.payway as a string code, with no mapping applied.
        /// </summary>
        private string _pay_way;
        public string pay_way
        {
            get { return _pay_way; }
            set { _pay_way = value; }
        }

        /// <summary>
        /// Copied from Data.sub_payway as-is.
        /// </summary>
        private string _sub_pay_way;
        public string sub_pay_way
        {
            get { return _sub_pay_way; }
            set { _sub_pay_way = value; }
        }

        /// <summary>
        /// Comes from Data.total_amount as the reply's string with no numeric parsing, so any
        /// arithmetic needs the caller to parse it first.
        /// </summary>
        private string _total_fee;
        public string total_fee
        {
            get { return _total_fee; }
            set { _total_fee = value; }
        }
        /// <summary>
        /// Filled from Data.net_amount, not total_amount, so origin_fee and total_fee come from
        /// different fields of the reply.
        /// </summary>
        private string _origin_fee;
        public string origin_fee
        {
            get { return _origin_fee; }
            set { _origin_fee = value; }
        }
        /// <summary>
        /// Left null by the conversion.
        /// </summary>
        private string _store_owner_order_sn;
        public string store_owner_order_sn
        {
            get { return _store_owner_order_sn; }
            set { _store_owner_order_sn = value; }
        }

        private string _notify_url;
        public string notify_url
        {
            get { return _notify_url; }
            set { _notify_url = value; }
        }

        private string _is_liquidation_next_day;
        public string is_liquidation_next_day
        {
            get { return _is_liquidation_next_day; }
            set { _is_liquidation_next_day = value; }
        }

        private string _product_remark;
        public string product_remark
        {
            get { return _product_remark; }
            set { _product_remark = value; }
        }

        private string _flag;
        public string flag
        {
            get { return _flag; }
            set { _flag = value; }
        }

        private string _position;
        public string position
        {
            get { return _position; }
            set { _position = value; }
        }

        /// <summary>
        /// A string like every other value here, and not set by the conversion.
        /// </summary>
        private string _trade_fee_rate;
        public string trade_fee_rate
        {
            get { return _trade_fee_rate; }
            set { _trade_fee_rate = value; }
        }

        private string _version;
        public string version
        {
            get { return _version; }
            set { _version = value; }
        }

        private string _deleted;
        public string deleted
        {
            get { return _deleted; }
            set { _deleted = value; }
        }

        /// <summary>
        /// Copied from Data.subject; this is the last of the ten fields the conversion assigns.
        /// </summary>
        private string _subject;
        public string subject
        {
            get { return _subject; }
            set { _subject = value; }
        }

        private string _terminal_id;
        public string terminal_id
        {
            get { return _terminal_id; }
            set { _terminal_id = value; }
        }

        private string _device_info;
        public string device_info
        {
            get { return _device_info; }
            set { _device_info = value; }
        }

        private string _customer_store_id;
        public string customer_store_id
        {
            get { return _customer_store_id; }
            set { _customer_store_id = value; }
        }

        /// <summary>
        /// Copied from Data.trade_no unchanged.
        /// </summary>
        private string _trade_no;
        public string trade_no
        {
            get { return _trade_no; }
            set { _trade_no = value; }
        }

        private string _pay_account;
        public string pay_account
        {
            get { return _pay_account; }
            set { _pay_account = value; }
        }

        private string _pay_id;
        public string pay_id
        {
            get { return _pay_id; }
            set { _pay_id = value; }
        }

        /// <summary>
        /// The amount fields from here down are not filled from the query reply; after the
        /// conversion, only total_fee and origin_fee carry amounts.
        /// </summary>
        private string _buyer_pay_amount;
        public string buyer_pay_amount
        {
            get { return _buyer_pay_amount; }
            set { _buyer_pay_amount = value; }
        }
        private string _receipt_amount;
        public string receipt_amount
        {
            get { return _receipt_amount; }
            set { _receipt_amount = value; }
        }
        private string _invoice_amount;
        public string invoice_amount
        {
            get { return _invoice_amount; }
            set { _invoice_amount = value; }
        }
        private string _mdiscount_amount;
        public string mdiscount_amount
        {
            get { return _mdiscount_amount; }
            set { _mdiscount_amount = value; }
        }

        private string _weixin_sub_mch_id;
        public string weixin_sub_mch_id
        {
            get { return _weixin_sub_mch_id; }
            set { _weixin_sub_mch_id = value; }
        }

        private string _discountAmount;
        public string discountAmount
        {
            get { return _discountAmount; }
            set { _discountAmount = value; }
        }

        private string _getDiscount;
        public string getDiscount
        {
            get { return _getDiscount; }
            set { _getDiscount = value; }
        }

        private string _buyer_account;
        public string buyer_account
        {
            get { return _buyer_account; }
            set { _buyer_account = value; }
        }
        /// <summary>
        /// The conversion does not fill this; Data.trade_no goes to trade_no instead.
        /// </summary>
        private string _third_part_order_id;
        public string third_part_order_id
        {
            get { return _third_part_order_id; }
            set { _third_part_order_id = value; }
        }
        #endregion 
    }
}
