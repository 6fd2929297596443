/*
 * Builds refund requests in two forms: RefundReq for the older interface and RefundReq20 for the
 * newer one. RefundReq is keyed by partnerKey and an order number. RefundReq20 is keyed by appId,
 * key and merchant code, and also takes an explicit refund number and amount. Each form is filled
 * from its own login result type through setValue, either in the constructor or later, then
 * checked with Valid and turned into a flat XML string by ToXml. Both Valid methods return a
 * RefundRet that reports the first missing field. RefundReq20 also draws a random number in
 * setValue, which travels in the XML for signing.
 */
using System;
using System.Security;

namespace ObdeRia
{
    public class RefundReq
    {
        private string _codeName;
        /// <summary>
        /// 字段描述： 门店号
        /// </summary>
        public string codeName { get => _codeName; set => _codeName = value; }
        private string _partnerKey;
        /// <summary>
        /// 字段描述： 降级认证查询到的安全码。（如果登录了可以留空）
        /// </summary>
        public string partnerKey { get => _partnerKey; set => _partnerKey = value; }
        private string _operatorNo;
        /// <summary>
        /// 字段描述：收银员编号（如果登录了可以留空）
        /// </summary>
        public string operatorNo { get => _operatorNo; set => _operatorNo = value; }
        private string _operatorCn;
        /// <summary>
        /// 字段描述：收银员名称（如果登录了可以留空）
        /// </summary>
        public string operatorCn { get => _operatorCn; set => _operatorCn = value; }
        private string _orderNo;
        /// <summary>
        /// 字段描述：原订单编号
        /// </summary>
        public string orderNo { get => _orderNo; set => _orderNo = value; }
        /// <summary>
        /// Neither setValue nor Valid touches this field, so it is sent as an empty element unless
        /// assigned, for example "9999".
        /// </summary>
        private string _terminalNo;
        /// <summary>
        /// 字段描述：终端号，默认为"9999"即可
        /// </summary>
        public string terminalNo { get => _terminalNo; set => _terminalNo = value; }
        private string _rmk;
        /// <summary>
        /// 字段描述：备注
        /// </summary>
        public string rmk { get => _rmk; set => _rmk = value; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public RefundReq()
        {
        }
        /// <summary>
        /// 构造函数，在登录成功后可用
        /// </summary>
        /// <param name="LoginRet">登录成功后，返回的登录信息</param>
        public RefundReq(XLoginRet LoginRet)
        {
            setValue(LoginRet);
        }
        /// <summary>
        /// 设置登录相关参数
        /// </summary>
        /// <param name="LoginRet">登录成功后，返回的登录信息</param>
        public void setValue(XLoginRet LoginRet)
        {
            // Leaves every field untouched when logininfo is null. Otherwise LoginRet and
            // logininfo.commoninfo are dereferenced and must be non-null.
            if (LoginRet.logininfo == null)
                return;
            // codeName is filled from the department number; unlike ApprovalReq, this request has
            // no departId field to fill.
            this.codeName = LoginRet.logininfo.commoninfo.departmentNo;
            this.partnerKey = LoginRet.logininfo.partnerKey;
            this.operatorNo = LoginRet.logininfo.commoninfo.operatorNo;
            this.operatorCn = LoginRet.logininfo.commoninfo.operatorCn;
        }
        /// <summary>
        /// 将参数转成Xml
        /// </summary>
        /// <returns>xml字符串</returns>
        public string ToXml()
        {
            // Escape turns null fields into empty elements and escapes &, <, >, quotes and
            // apostrophes in the rest, so an rmk of "A&B" is written as A&amp;B.
            string retXML = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                              "<data>" +
                              "<codeName>" + SecurityElement.Escape(codeName) + "</codeName>" +
                              "<partnerKey>" + SecurityElement.Escape(partnerKey) + "</partnerKey>" +
                              "<operatorNo>" + SecurityElement.Escape(operatorNo) + "</operatorNo>" +
                              "<operatorCn>" + SecurityElement.Escape(operatorCn) + "</operatorCn>" +
                              "<orderNo>" + SecurityElement.Escape(orderNo) + "</orderNo>" +
                              "<terminalNo>" + SecurityElement.Escape(terminalNo) + "</terminalNo>" +
                              "<rmk>" + SecurityElement.Escape(rmk) + "</rmk>" +
                              "</data>";
            return retXML;
        }
        /// <summary>
        /// 验证参数是否符合要求
        /// </summary>
        /// <returns>验证成功返回true，否则false</returns>
        public RefundRet Valid()
        {
            // A new RefundRet starts with Success false, so it is set true here. Each failed check
            // sets it back and returns, so a request missing both partnerKey and orderNo reports
            // only the login message.
            RefundRet rt = new RefundRet();
            rt.Success = true;
            if (string.IsNullOrEmpty(this.partnerKey))
            {
                rt.err_msg = "还未登录，不能进行退款。";
                rt.Success = false;
                return rt;
            }
            if (string.IsNullOrEmpty(this.orderNo))
            {
                rt.err_msg = "订单号不能为空。";
                rt.Success = false;
                return rt;
            }
            return rt;
        }
    }
    /// <summary>
    /// Newer refund request: merchant identity comes from XLoginRet20, while the caller supplies
    /// outTradeNo, refundNo and refundAmount.
    /// </summary>
    public class RefundReq20
    {
        private string _appId;
        /// <summary>
        /// 字段描述： 接入ID(门店编号)由富贝提供
        /// </summary>
        public string appId { get => _appId; set => _appId = value; }
        private string _key;
        /// <summary>
        /// 字段描述： 安全码
        /// </summary>
        public string key { get => _key; set => _key = value; }
        private string _merchantCode;
        /// <summary>
        /// 字段描述：商户号（jsapi\native\app需要）
        /// </summary>
        public string merchantCode { get => _merchantCode; set => _merchantCode = value; }
        private string _outTradeNo;
        /// <summary>
        /// 字段描述：第三方订单编号
        /// </summary>
        public string outTradeNo { get => _outTradeNo; set => _outTradeNo = value; }
        private string _refundNo;
        /// <summary>
        /// 字段描述：退款单号
        /// </summary>
        public string refundNo { get => _refundNo; set => _refundNo = value; }
        private string _random;
        /// <summary>
        /// 字段描述：随机数，用作数字签名。
        /// </summary>
        public string random { get => _random; set => _random = value; }
        private string _refundAmount;
        /// <summary>
        /// 字段描述：退单金额 单位：分
        /// </summary>
        public string refundAmount { get => _refundAmount; set => _refundAmount = value; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public RefundReq20()
        {
        }
        /// <summary>
        /// 构造函数，在登录成功后可用
        /// </summary>
        /// <param name="LoginRet">登录成功后，返回的登录信息</param>
        public RefundReq20(XLoginRet20 LoginRet)
        {
            setValue(LoginRet);
        }
        /// <summary>
        /// 设置登录相关参数
        /// </summary>
        /// <param name="LoginRet">登录成功后，返回的登录信息</param>
        public void setValue(XLoginRet20 LoginRet)
        {
            // Without logininfo the method returns before random is drawn, so random stays null
            // and is written as an empty element.
            if (LoginRet.logininfo == null)
                return;
            this.appId = LoginRet.logininfo.appId;
            this.key = LoginRet.logininfo.key;
            this.merchantCode = LoginRet.logininfo.merchantCode;
            // A new generator is seeded from the current millisecond (0 to 999) on each call.
            // Next(0, 3000000) yields 0 through 2999999, stored as decimal text such as "1234567".
            // Calling setValue again draws a fresh value.
            System.Random rd = new System.Random(System.DateTime.Now.Millisecond);
            this.random = rd.Next(0, 3000000).ToString();
        }
        /// <summary>
        /// 将参数转成Xml
        /// </summary>
        /// <returns>xml字符串</returns>
        public string ToXml()
        {
            // Tags follow the newer field names; refundAmount is text in fen, so "1500" asks for
            // 15.00 yuan.
            string retXML = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                              "<data>" +
                              "<appId>" + SecurityElement.Escape(appId) + "</appId>" +
                              "<key>" + SecurityElement.Escape(key) + "</key>" +
                              "<merchantCode>" + SecurityElement.Escape(merchantCode) + "</merchantCode>" +
                              "<outTradeNo>" + SecurityElement.Escape(outTradeNo) + "</outTradeNo>" +
                              "<refundNo>" + SecurityElement.Escape(refundNo) + "</refundNo>" +
                              "<random>" + SecurityElement.Escape(random) + "</random>" +
                              "<refundAmount>" + SecurityElement.Escape(refundAmount) + "</refundAmount>" +
                              "</data>";
            return retXML;
        }
        /// <summary>
        /// 验证参数是否符合要求
        /// </summary>
        /// <returns>验证成功返回true，否则false</returns>
        public RefundRet Valid()
        {
            // Same first-failure pattern as RefundReq.Valid, but login is judged by key, and
            // refundNo and refundAmount are required too. appId, merchantCode and random are not
            // checked, and the result type is RefundRet rather than RefundRet20.
            RefundRet rt = new RefundRet();
            rt.Success = true;
            if (string.IsNullOrEmpty(this.key))
            {
                rt.err_msg = "还未登录，不能进行退款。";
                rt.Success = false;
                return rt;
            }
            if (string.IsNullOrEmpty(this.outTradeNo))
            {
                rt.err_msg = "订单号不能为空。";
                rt.Success = false;
                return rt;
            }
            if (string.IsNullOrEmpty(this.refundNo))
            {
                rt.err_msg = "退单号不能为空。";
                rt.Success = false;
                return rt;
            }
            // Only emptiness is tested. The text is not parsed, so its format is left to the
            // caller.
            if (string.IsNullOrEmpty(this.refundAmount))
            {
                rt.err_msg = "金额不能为空。";
                rt.Success = false;
                return rt;
            }
            return rt;
        }
    }
}
