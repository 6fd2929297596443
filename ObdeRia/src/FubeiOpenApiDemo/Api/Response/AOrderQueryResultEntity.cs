/*
 * Receives an order query reply. Json.NET fills the order number and its status from the
 * merchant_order_sn and order_status keys.
 */
using Newtonsoft.Json;

namespace FubeiOpenApiDemo.Api.Response
{
    /// <summary>
    /// 查询结果
    /// </summary>
    public class AOrderQueryResultEntity
    {
        private string merchantOrderSn;
        /// <summary>
        /// Kept as raw text, not an enum, so any status value in the reply is read in.
        /// </summary>
        private string orderStatus;


        [JsonProperty("merchant_order_sn")]
        public string MerchantOrderSn
        {
            get { return merchantOrderSn; }
            set { merchantOrderSn = value; }
        }

        [JsonProperty("order_status")]
        public string OrderStatus
        {
            get { return orderStatus; }
            set { orderStatus = value; }
        }
    }
}
