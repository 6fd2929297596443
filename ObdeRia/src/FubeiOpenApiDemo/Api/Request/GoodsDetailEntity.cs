/*
 * Carries a goods list with its cost price and receipt id, serialized by Newtonsoft.Json under the
 * names set in each property's attribute.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FubeiOpenApiDemo.Api.Request
{
    /// <summary>
    /// 商品详细列表
    /// </summary>
    public class GoodsDetailEntity
    {
        /// <summary>
        /// A whole number; when unset it serializes as 0 rather than being left out.
        /// </summary>
        private int costPrice;
        private string receiptId;
        private List<GoodsDetailItemEntity> goodsDetail;


        [JsonProperty("cost_price")]
        public int CostPrice
        {
            get { return costPrice; }
            set { costPrice = value; }
        }

        [JsonProperty("receipt_id")]
        public string ReceiptId
        {
            get { return receiptId; }
            set { receiptId = value; }
        }

        /// <summary>
        /// Null unless assigned, and by default written as JSON null rather than omitted.
        /// </summary>
        [JsonProperty("goods_detail")]
        public List<GoodsDetailItemEntity> GoodsDetail
        {
            get { return goodsDetail; }
            set { goodsDetail = value; }
        }

    }
}
