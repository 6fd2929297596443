/*
 * Holds a refund request: the order being refunded, the merchant's own refund number and the
 * amount. Each field's JsonProperty attribute maps it to a snake_case JSON key.
 */
using Newtonsoft.Json;

namespace FubeiOpenApiDemo.Api.Request
{
    /// <summary>
    /// 退款
    /// </summary>
    public class ARefundOrderParam
    {
        private string merchantOrderSn;
        private string merchantRefundSn;
        /// <summary>
        /// Accepts any decimal, zero or negative included; this class only holds the value.
        /// </summary>
        private decimal refundAmount;


        [JsonProperty("merchant_order_sn")]
        public string MerchantOrderSn
        {
            get { return merchantOrderSn; }
            set { merchantOrderSn = value; }
        }

        [JsonProperty("merchant_refund_sn")]
        public string MerchantRefundSn
        {
            get { return merchantRefundSn; }
            set { merchantRefundSn = value; }
        }

        [JsonProperty("refund_amount")]
        public decimal RefundAmount
        {
            get { return refundAmount; }
            set { refundAmount = value; }
        }

    }
}
