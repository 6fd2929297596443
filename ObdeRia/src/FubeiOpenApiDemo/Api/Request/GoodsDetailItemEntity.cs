/*
 * Describes one goods line (id, name, quantity and price) as a single element of a goods_detail
 * list. Each property is mapped to JSON by the name in its attribute.
 */
using Newtonsoft.Json;

namespace FubeiOpenApiDemo.Api.Request
{
    /// <summary>
    /// 商品详细列表
    /// </summary>
    public class GoodsDetailItemEntity
    {
        private string goodsId;
        private string goodsName;
        /// <summary>
        /// Quantity and price are ints, so they cannot hold fractional values, and each writes 0
        /// when left unset.
        /// </summary>
        private int quantity;
        private int price;


        [JsonProperty("goods_id")]
        public string GoodsId
        {
            get { return goodsId; }
            set { goodsId = value; }
        }

        [JsonProperty("goods_name")]
        public string GoodsName
        {
            get { return goodsName; }
            set { goodsName = value; }
        }

        [JsonProperty("quantity")]
        public int Quantity
        {
            get { return quantity; }
            set { quantity = value; }
        }

        [JsonProperty("price")]
        public int Price
        {
            get { return price; }
            set { price = value; }
        }

    }
}
