/*
 * Holds the result of a payment-order query in two shapes and converts either one implicitly into
 * the older Result and PayRet types. PayCheckRet wraps a nested CheckInfo/Check order, while
 * PayCheckRet20 wraps a flat CheckInfo20. Both result classes start as failures with a ready
 * orderInfo object, so callers can read orderInfo without a null check until something replaces
 * it. Conversion to Result copies only the four status fields. Conversion to PayRet also copies
 * five order fields, mapping the flat CheckInfo20 names onto Check-style names. Amounts throughout
 * are strings counted in fen.
 */
namespace ObdeRia
{
    public class PayCheckRet
    {
        private bool _success;
        private string _return_code;
        private string _err_code;
        private string _err_msg;
        private CheckInfo _CheckInfo;
        /// <summary>
        /// 字段描述：1：成功，0：失败
        /// </summary>
        public bool Success { get => _success; set => _success = value; }
        /// <summary>
        /// 字段描述：错误码，0：表示支付成功，1：表示通讯异常
        /// </summary>
        public string return_code { get => _return_code; set => _return_code = value; }
        /// <summary>
        /// 字段描述：错误码，0：表示支付成功，10001：表示订单号为空。
        /// 10002：表示订单号不合法，10003：表示该订单不存在，10008：表示传入值不合法。
        /// </summary>
        public string err_code { get => _err_code; set => _err_code = value; }
        /// <summary>
        /// 字段描述：错误提示
        /// </summary>
        public string err_msg { get => _err_msg; set => _err_msg = value; }
        /// <summary>
        /// 字段描述：订单详细信息
        /// </summary>
        public CheckInfo orderInfo { get => _CheckInfo; set => _CheckInfo = value; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public PayCheckRet()
        {
            // Defaults mark the query as failed with empty, non-null codes and messages. The new
            // CheckInfo in turn creates its Check, so orderInfo.order is readable right after
            // construction.
            this.Success = false;
            this.err_msg = this.err_code = this.return_code = ""; 
            this.orderInfo = new CheckInfo();
        }
        /// <summary>
        /// 转换函数：PayCheckRet转换成兼容老SDK的Result
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static implicit operator Result(PayCheckRet result)
        {
            // Only the status fields cross over, and orderInfo is dropped. Passing a null
            // PayCheckRet makes the first member read throw NullReferenceException.
            return new Result()
            {
                err_code = result.err_code,
                err_msg = result.err_msg,
                return_code = result.return_code,
                Success = result.Success
            };
        }
        /// <summary>
        /// 转换函数：PayCheckRet转换成老SDK的PayRet
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static implicit operator PayRet(PayCheckRet result)
        {
            // Status fields are copied first, so they reach the PayRet even when the order copy
            // below is skipped.
            PayRet rt = new PayRet();
            rt.err_code = result.err_code;
            rt.err_msg = result.err_msg;
            rt.return_code = result.return_code;
            rt.Success = result.Success;
            // Both levels are null-checked because orderInfo and order are settable and may have
            // been replaced with null after construction. In that case no order field is copied.
            if (result.orderInfo != null)
            {
                if (result.orderInfo.order != null) { 
                    // approveStatus is the one Check field not carried into the PayRet.
                    rt.orderInfo.order.orderNo = result.orderInfo.order.orderNo;
                    rt.orderInfo.order.realAmt = result.orderInfo.order.realAmt;
                    rt.orderInfo.order.status = result.orderInfo.order.status;
                    rt.orderInfo.order.totalAmt = result.orderInfo.order.totalAmt;
                    rt.orderInfo.order.receiveMethod = result.orderInfo.order.receiveMethod;
                }
            }
            return rt;
        }
    }
    /// <summary>
    /// Same status layout as PayCheckRet, but orderInfo is a CheckInfo20 whose order details sit
    /// directly on it as flat fields.
    /// </summary>
    public class PayCheckRet20
    {
        private bool _success;
        private string _return_code;
        private string _err_code;
        private string _err_msg;
        private CheckInfo20 _CheckInfo20;
        /// <summary>
        /// 字段描述：1：成功，0：失败
        /// </summary>
        public bool Success { get => _success; set => _success = value; }
        /// <summary>
        /// 字段描述：错误码，0：表示支付成功，1：表示通讯异常
        /// </summary>
        public string return_code { get => _return_code; set => _return_code = value; }
        /// <summary>
        /// 字段描述：错误码，0：表示支付成功，10001：表示订单不存在、10002：表示验证签名失败、10003：表示超时、10004：参数解析失败、10005：验证小票状态失败
        /// </summary>
        public string err_code { get => _err_code; set => _err_code = value; }
        /// <summary>
        /// 字段描述：错误提示
        /// </summary>
        public string err_msg { get => _err_msg; set => _err_msg = value; }
        /// <summary>
        /// 字段描述：订单详细信息
        /// </summary>
        public CheckInfo20 orderInfo { get => _CheckInfo20; set => _CheckInfo20 = value; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public PayCheckRet20()
        {
            // new CheckInfo20() leaves every one of its string fields null, so only orderInfo
            // itself is non-null after construction.
            this.Success = false;
            this.err_msg = this.err_code = this.return_code = ""; 
            this.orderInfo = new CheckInfo20();
        }
        /// <summary>
        /// 转换函数：PayCheckRet20转换成兼容老SDK的Result
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static implicit operator Result(PayCheckRet20 result)
        {
            // As in PayCheckRet, only Success, return_code, err_code and err_msg are copied; the
            // CheckInfo20 details are dropped.
            return new Result()
            {
                err_code = result.err_code,
                err_msg = result.err_msg,
                return_code = result.return_code,
                Success = result.Success
            };
        }
        /// <summary>
        /// 转换函数：PayCheckRet20转换成老SDK的PayRet
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static implicit operator PayRet(PayCheckRet20 result)
        {
            PayRet rt = new PayRet();
            rt.err_code = result.err_code;
            rt.err_msg = result.err_msg;
            rt.return_code = result.return_code;
            rt.Success = result.Success;
            if (result.orderInfo != null)
            {
                if (rt.orderInfo.order != null)
                {
                    // Field names differ between the two shapes: outTradeNo goes to orderNo,
                    // receiptAmount to realAmt, orderStatus to status, totalAmount to totalAmt and
                    // payType to receiveMethod. Values are copied as text, unchanged. A
                    // CheckInfo20 status of 10 (refunding) therefore arrives as "10", although the
                    // Check status list uses 5 for refunding, and receiveMethod receives a word
                    // such as NATIVE.
                    rt.orderInfo.order.orderNo = result.orderInfo.outTradeNo;
                    rt.orderInfo.order.realAmt = result.orderInfo.receiptAmount;
                    rt.orderInfo.order.status = result.orderInfo.orderStatus;
                    rt.orderInfo.order.totalAmt = result.orderInfo.totalAmount;
                    rt.orderInfo.order.receiveMethod = result.orderInfo.payType;
                }
            }
            return rt;
        }
    }
    /// <summary>
    /// Wrapper whose constructor always creates the inner Check, which is what lets PayCheckRet
    /// read orderInfo.order right after construction.
    /// </summary>
    public class CheckInfo
    {
        private Check _Check;
        /// <summary>
        /// 字段描述：订单内容
        /// </summary>
        public Check order { get => _Check; set => _Check = value; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public CheckInfo()
        {
            this.order = new Check();
        }
    }
    /// <summary>
    /// Flat record of one order as returned by the newer query, including the reply's own code,
    /// msg, random and sign. Every field is a string and starts null.
    /// </summary>
    public class CheckInfo20
    {
        private string _order;
        /// <summary>
        /// Unlike CheckInfo.order, this is a plain string, and the conversion to PayRet does not
        /// read it.
        /// </summary>
        public string order { get => _order; set => _order = value; }
        /// <summary>
        /// 第三方订单编号
        /// </summary>
        private string _outTradeNo;
        /// <summary>
        /// 字段描述：第三方订单编号
        /// </summary>
        public string outTradeNo { get => _outTradeNo; set => _outTradeNo = value; }
        /// <summary>
        /// 字段描述：富贝交易流水号
        /// </summary>
        private string _transactionId;
        /// <summary>
        /// 字段描述：富贝交易流水号
        /// </summary>
        public string transactionId { get => _transactionId; set => _transactionId = value; }
        /// <summary>
        /// 字段描述：第三方交易流水号
        /// </summary>
        private string _outTransactionId;
        /// <summary>
        /// 字段描述：第三方交易流水号
        /// </summary>
        public string outTransactionId { get => _outTransactionId; set => _outTransactionId = value; }
        /// <summary>
        /// 字段描述：支付者账号（目前该字段返回为空）
        /// </summary>
        private string _buyerId;
        /// <summary>
        /// 字段描述：支付者账号（目前该字段返回为空）
        /// </summary>
        public string buyerId { get => _buyerId; set => _buyerId = value; }
        private string _payType;
        /// <summary>
        /// 字段描述：支付类型：
        /// WITHHOLD：条码刷卡
        /// JSAPI：公众号支付
        /// APP：应用支付
        /// NATIVE：原生扫码
        /// </summary>
        public string payType { get => _payType; set => _payType = value; }
        private string _orderStatus;
        /// <summary>
        /// 字段描述：订单状态
        /// 支付成功：2
        /// 支付失败：3
        /// 订单取消：4
        /// 退款中：10
        /// 退款成功：-1
        /// 退款失败：-2
        /// 等待用户付款：14
        /// 扫码成功待付款：-5
        /// </summary>
        public string orderStatus { get => _orderStatus; set => _orderStatus = value; }
        /// <summary>
        /// Amounts here are strings in fen: a totalAmount of "1000" with a receiptAmount of "950"
        /// means 10.00 yuan charged and 9.50 yuan received.
        /// </summary>
        private string _totalAmount;
        /// <summary>
        /// 字段描述：总金额，单位为分
        /// </summary>
        public string totalAmount { get => _totalAmount; set => _totalAmount = value; }
        private string _receiptAmount;
        /// <summary>
        /// 字段描述：实收金额，单位为分
        /// </summary>
        public string receiptAmount { get => _receiptAmount; set => _receiptAmount = value; }
        private string _discountAmount;
        /// <summary>
        /// 字段描述：优惠金额
        /// </summary>
        public string discountAmount { get => _discountAmount; set => _discountAmount = value; }
        private string _feeAmount;
        /// <summary>
        /// 字段描述：手续费金额
        /// </summary>
        public string feeAmount { get => _feeAmount; set => _feeAmount = value; }
        private string _settleAmount;
        /// <summary>
        /// 字段描述：结算金额，单位为分
        /// </summary>
        public string settleAmount { get => _settleAmount; set => _settleAmount = value; }
        private string _payTime;
        /// <summary>
        /// 字段描述：支付时间 yyyy-MM-dd HH:mm:ss
        /// </summary>
        public string payTime { get => _payTime; set => _payTime = value; }
        private string _operatorName;
        /// <summary>
        /// 字段描述：操作人名称
        /// </summary>
        public string operatorName { get => _operatorName; set => _operatorName = value; }
        private string _code;
        /// <summary>
        /// 字段描述：返回码
        /// </summary>
        public string code { get => _code; set => _code = value; }
        private string _msg;
        /// <summary>
        /// 字段描述：返回说明
        /// </summary>
        public string msg { get => _msg; set => _msg = value; }
        private string _random;
        /// <summary>
        /// 字段描述：返回时附带的随机码
        /// </summary>
        public string random { get => _random; set => _random = value; }
        /// <summary>
        /// Signature over the reply, kept as received along with random.
        /// </summary>
        private string _sign;
        /// <summary>
        /// 字段描述：报文验签
        /// </summary>
        public string sign { get => _sign; set => _sign = value; }
    }
    /// <summary>
    /// Order details in the older nested shape. Its status list differs from
    /// CheckInfo20.orderStatus: here 1 means waiting for payment and 5 means refunding.
    /// </summary>
    public class Check
    {
        private string _orderNo;
        /// <summary>
        /// 字段描述：第三方订单编号
        /// </summary>
        public string orderNo { get => _orderNo; set => _orderNo = value; }
        private string _receiveMethod;
        /// <summary>
        /// 字段描述：添加方式：自动添加objects：10008
        /// </summary>
        public string receiveMethod { get => _receiveMethod; set => _receiveMethod = value; }
        private string _status;
        /// <summary>
        /// 字段描述：订单状态（1.等待用户支付；2.支付成功；3.支付失败；4.订单取消；5.退款中；-1.退款成功；-2.退款失败；）
        /// </summary>
        public string status { get => _status; set => _status = value; }
        private string _approveStatus;
        /// <summary>
        /// 字段描述：审核状态（99：未处理；1：通过；2：未通过；objects：10008）
        /// </summary>
        public string approveStatus { get => _approveStatus; set => _approveStatus = value; }
        /// <summary>
        /// The ceiling of 10,000,000 yuan is 1,000,000,000 fen, a ten-digit string that still fits
        /// in a 32-bit int if a caller parses it.
        /// </summary>
        private string _totalAmt;
        /// <summary>
        /// 字段描述：单位为分，最大金额是1000万元。（万位上限）
        /// </summary>
        public string totalAmt { get => _totalAmt; set => _totalAmt = value; }
        private string _realAmt;
        /// <summary>
        /// 字段描述：实际支付金额，单位为分，最大金额是1000万元。（万位上限）
        /// </summary>
        public string realAmt { get => _realAmt; set => _realAmt = value; }
    }
}
