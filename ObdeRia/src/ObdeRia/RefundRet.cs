/*
 * Carries refund results in two shapes. RefundRet holds a RefundInfo with old and new order
 * numbers, approval status and amount. RefundRet20 holds a RefundInfo20 with refund number,
 * amount, fee, time and the reply's own code, sign and random. Both start as failures with an
 * empty info object already attached, and both convert implicitly to the older Result type by
 * copying only Success, return_code, err_code and err_msg. RefundRet is also the type returned by
 * every Valid method on the refund requests, so it carries local validation failures as well as
 * server replies.
 */
namespace ObdeRia
{
    public class RefundRet
    {
        private bool _success;
        private string _return_code;
        private string _err_code;
        private string _err_msg;
        private RefundInfo _RefundInfo;
        /// <summary>
        /// 描述:1：成功，0：失败
        /// </summary>
        public bool Success { get => _success; set => _success = value; }
        /// <summary>
        /// 字段描述：错误码，0：表示退款成功，1：表示失败，-99:"安全校验未通过"
        /// </summary>
        public string return_code { get => _return_code; set => _return_code = value; }
        /// <summary>
        /// 字段描述：错误码，0：表示退款成功，10001：表示修改支付密码，10002：表示绑定银行卡，
        /// 10003：表示重试次数过多，10004：表示余额不足，10005：表示此交易无法退款需现金退款;
        /// </summary>
        public string err_code { get => _err_code; set => _err_code = value; }
        /// <summary>
        /// 字段描述：错误提示
        /// </summary>
        public string err_msg { get => _err_msg; set => _err_msg = value; }
        /// <summary>
        /// 字段描述：退款订单内容
        /// </summary>
        public RefundInfo refundInfo { get => _RefundInfo; set => _RefundInfo = value; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public RefundRet()
        {
            // Only Success and refundInfo are set here. return_code, err_code and err_msg start
            // null, unlike in PayCheckRet, which sets them to empty strings, so a Result built
            // from a fresh RefundRet has null codes.
            this.Success = false;
            this.refundInfo = new RefundInfo();
        }
        /// <summary>
        /// 将 RefundRet 转到  Result 类型
        /// </summary>
        /// <param name="result">待转化的数据</param>
        /// <returns>转化后的数据</returns>
        public static implicit operator Result(RefundRet result)
        {
            // refundInfo is not carried over, and a null RefundRet throws NullReferenceException
            // at the first member read.
            return new Result()
            {
                err_code = result.err_code,
                err_msg = result.err_msg,
                return_code = result.return_code,
                Success = result.Success
            };
        }
    }
    public class RefundRet20
    {
        private bool _success;
        private string _return_code;
        private string _err_code;
        private string _err_msg;
        private RefundInfo20 _RefundInfo;
        /// <summary>
        /// 描述:1：成功，0：失败
        /// </summary>
        public bool Success { get => _success; set => _success = value; }
        /// <summary>
        /// 字段描述：错误码，0：表示退款成功，1：表示失败，-99:"安全校验未通过"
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
        /// 字段描述：退款订单内容
        /// </summary>
        public RefundInfo20 refundInfo { get => _RefundInfo; set => _RefundInfo = value; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public RefundRet20()
        {
            this.Success = false;
            // refundInfo is never null after construction, but every field inside RefundInfo20
            // starts null until a reply fills it.
            this.refundInfo = new RefundInfo20();
        }
        /// <summary>
        /// 将 RefundRet20 转到  Result 类型
        /// </summary>
        /// <param name="result">待转化的数据</param>
        /// <returns>转化后的数据</returns>
        public static implicit operator Result(RefundRet20 result)
        {
            // Same four-field copy as RefundRet; the RefundInfo20 detail is dropped.
            return new Result()
            {
                err_code = result.err_code,
                err_msg = result.err_msg,
                return_code = result.return_code,
                Success = result.Success
            };
        }
    }
    /// <summary>
    /// Older refund detail: oldOrderNo names the paid order and newOrderNo the refund order, using
    /// the same names as the two numbers ApprovalReq sends.
    /// </summary>
    public class RefundInfo
    {
        private string _oldOrderNo;
        /// <summary>
        /// 字段描述：第三方订单编号
        /// </summary>
        public string oldOrderNo { get => _oldOrderNo; set => _oldOrderNo = value; }
        private string _newOrderNo;
        /// <summary>
        /// 字段描述：富贝生成退单编号
        /// </summary>
        public string newOrderNo { get => _newOrderNo; set => _newOrderNo = value; }
        private string _approveStatus;
        /// <summary>
        /// 字段描述：审核状态（99：未处理；1：通过；2：未通过；objects：10008）
        /// </summary>
        public string approveStatus { get => _approveStatus; set => _approveStatus = value; }
        /// <summary>
        /// Amount in fen as text, so "2599" means 25.99 yuan.
        /// </summary>
        private string _realAmt;
        /// <summary>
        /// 字段描述：退单实际金额，单位为分，最大金额是1000万元。（万位上限）
        /// </summary>
        public string realAmt { get => _realAmt; set => _realAmt = value; }
    }
    public class RefundInfo20
    {
        /// <summary>
        /// This member is a single string of transaction information, kept alongside the separate
        /// fields below.
        /// </summary>
        private string _refundInfo;
        /// <summary>
        /// 字段描述：退款的交易信息
        /// </summary>
        public string refundInfo { get => _refundInfo; set => _refundInfo = value; }
        private string _outTradeNo;
        /// <summary>
        /// 字段描述：第三方订单编号
        /// </summary>
        public string outTradeNo { get => _outTradeNo; set => _outTradeNo = value; }
        private string _refundNo;
        /// <summary>
        /// 字段描述：第三方退款单编号
        /// </summary>
        public string refundNo { get => _refundNo; set => _refundNo = value; }
        private string _refundAmount;
        /// <summary>
        /// 字段描述：退款金额 单位：分
        /// </summary>
        public string refundAmount { get => _refundAmount; set => _refundAmount = value; }
        private string _refundFee;
        /// <summary>
        /// 字段描述：手续费（退回的手续费）
        /// </summary>
        public string refundFee { get => _refundFee; set => _refundFee = value; }
        private string _time;
        /// <summary>
        /// 字段描述： 退款时间
        /// </summary>
        public string time { get => _time; set => _time = value; }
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
        private string _sign;
        /// <summary>
        /// 字段描述：报文验签
        /// </summary>
        public string sign { get => _sign; set => _sign = value; }
    }
}
