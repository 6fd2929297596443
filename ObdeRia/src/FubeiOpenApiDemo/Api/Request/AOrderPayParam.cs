/*
 * Holds the fields of a scanned-code payment request. The JsonProperty attributes make Json.NET
 * read and write each field under a snake_case key such as merchant_order_sn.
 */
using Newtonsoft.Json;

namespace FubeiOpenApiDemo.Api.Request
{
    /// <summary>
    /// 被扫支付
    /// </summary>
    public class AOrderPayParam
    {
        private string merchantOrderSn;
        private int storeId;
        /// <summary>
        /// Json.NET writes this as a JSON number with the decimal's digits as given; nothing here
        /// rounds it or checks its range.
        /// </summary>
        private decimal totalAmount;
        private string authCode;


        [JsonProperty("merchant_order_sn")]
        public string MerchantOrderSn
        {
            get { return merchantOrderSn; }
            set { merchantOrderSn = value; }
        }

        [JsonProperty("store_id")]
        public int StoreId
        {
            get { return storeId; }
            set { storeId = value; }
        }

        [JsonProperty("total_amount")]
        public decimal TotalAmount
        {
            get { return totalAmount; }
            set { totalAmount = value; }
        }

        [JsonProperty("auth_code")]
        public string AuthCode
        {
            get { return authCode; }
            set { authCode = value; }
        }

    }
}
