/*
 * Holds the fields of a refund query, the merchant id plus the refund_sn and merchant_refund_sn
 * values, each serialized under the JSON name in its attribute.
 */
using Newtonsoft.Json;

namespace FubeiOpenApiDemo.Api.Request
{
    /// <summary>
    /// 退款查询
    /// </summary>
    public class AQueryRefundParam
    {
        /// <summary>
        /// Nullable, so a query can leave the merchant id unset instead of sending 0.
        /// </summary>
        private int? merchantId;
        private string refundSn;
        private string merchantRefundSn;


        [JsonProperty("merchant_id")]
        public int? MerchantId
        {
            get { return merchantId; }
            set { merchantId = value; }
        }

        [JsonProperty("refund_sn")]
        public string RefundSn
        {
            get { return refundSn; }
            set { refundSn = value; }
        }

        [JsonProperty("merchant_refund_sn")]
        public string MerchantRefundSn
        {
            get { return merchantRefundSn; }
            set { merchantRefundSn = value; }
        }

    }
}
