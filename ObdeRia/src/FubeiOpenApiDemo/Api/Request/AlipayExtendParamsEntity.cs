/*
 * Holds three optional hb_fq integer settings. The order payment result reuses this class as its
 * alipay_extend_params object.
 */
using Newtonsoft.Json;

namespace FubeiOpenApiDemo.Api.Request
{
    public class AlipayExtendParamsEntity
    {
        /// <summary>
        /// Nullable, so an unset setting stays distinct from 0. By default Newtonsoft.Json still
        /// writes it as null rather than dropping it.
        /// </summary>
        private int? hbFqInstalment;
        private int? hbFqNum;
        private int? hbFqSellerPercent;

        [JsonProperty("hb_fq_instalment")]
        public int? HbFqInstalment
        {
            get { return hbFqInstalment; }
            set { hbFqInstalment = value; }
        }

        [JsonProperty("hb_fq_num")]
        public int? HbFqNum
        {
            get { return hbFqNum; }
            set { hbFqNum = value; }
        }

        [JsonProperty("hb_fq_seller_percent")]
        public int? HbFqSellerPercent
        {
            get { return hbFqSellerPercent; }
            set { hbFqSellerPercent = value; }
        }

    }
}
