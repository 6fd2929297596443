/*
 * Carries the single key of an order query, the merchant order number, which Json.NET writes under
 * merchant_order_sn.
 */
using Newtonsoft.Json;

namespace FubeiOpenApiDemo.Api.Request
{
    /// <summary>
    /// 订单查询
    /// </summary>
    public class AOrderQueryParam
    {
        private string merchantOrderSn;


        [JsonProperty("merchant_order_sn")]
        public string MerchantOrderSn
        {
            get { return merchantOrderSn; }
            set { merchantOrderSn = value; }
        }

    }
}
