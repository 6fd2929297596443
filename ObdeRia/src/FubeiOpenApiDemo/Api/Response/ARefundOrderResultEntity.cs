/*
 * Receives a refund reply. It pairs the order number with the merchant refund number so a caller
 * can match the reply to its request, and it adds the refund status.
 */
using Newtonsoft.Json;

namespace FubeiOpenApiDemo.Api.Response
{
    /// <summary>
    /// 退款结果
    /// </summary>
    public class ARefundOrderResultEntity
    {
        private string merchantOrderSn;
        private string merchantRefundSn;
        /// <summary>
        /// Stored as the reply's text; if the key is absent from the reply, the field stays null.
        /// </summary>
        private string refundStatus;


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

        [JsonProperty("refund_status")]
        public string RefundStatus
        {
            get { return refundStatus; }
            set { refundStatus = value; }
        }
    }
}
