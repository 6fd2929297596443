/*
 * Adds two JSON fields a refund query returns to the refund result: the amount refunded from the
 * payment channel account and the finish time, both kept as strings.
 */
using Com.Fubei.OpenApi.Sdk.Exceptions;
using Com.Fubei.OpenApi.Sdk.Model.Api;
using Newtonsoft.Json;

namespace FubeiOpenApiDemo.Api.Response
{
    public class ARefundOrderQueryResultEntity : ARefundOrderResultEntity
    {
        /// <summary>
        /// 退款实际支付金额:从支付渠道账户退款的金额
        /// </summary>
        [JsonProperty("buyer_refund_amount")]
        public string BuyerRefundAmount { get; set; }

        /// <summary>
        /// 退款完成时间
        /// </summary>
        [JsonProperty("finish_time")]
        public string FinishTime { get; set; }
    }
}
