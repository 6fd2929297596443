namespace ObdeRia
{
    public class PayParam
    {
        /// <summary>
        /// 订单备注
        /// </summary>
        public string Mark { get; set; }
        /// <summary>
        /// 商户号，必填
        /// </summary>
        public string Shopid { get; set; }
        /// <summary>
        /// 操作员账号
        /// </summary>
        public string Operator { get; set; }
        /// <summary>
        /// 订单标号，必填
        /// </summary>
        public string OrderCode { get; set; }
        /// <summary>
        /// 支付渠道，必填
        /// </summary>
        public PayType type { get; set; }
        /// <summary>
        /// 支付金额（单位：分），必填
        /// </summary>
        public long Amount { get; set; }
        /// <summary>
        /// 支付码，必填
        /// </summary>
        public string PayCode { get; set; }

        public PayParam()
        {
            PayCode = OrderCode = Operator = Shopid = Mark = "";
            this.type = PayType.ALIPAY;
            this.Amount = 0;
        }
    }
}
