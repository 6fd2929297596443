/*
 * Pairs a payment method code with the amount paid by that method. An order result's payment_list
 * holds one of these per entry.
 */
using Newtonsoft.Json;
using System;

namespace FubeiOpenApiDemo.Api.Request
{
    public class APaymentItemEntity
    {
        private string type;

        /// <summary>
        /// A decimal, unlike the int prices on goods items, so fractional amounts keep their exact
        /// value.
        /// </summary>
        private decimal amount;



        /// <summary>
        /// 支付方式编码
        /// </summary>
        [JsonProperty("type")]
        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// 该支付方式支付金额 
        /// </summary>
        [JsonProperty("amount")]
        public decimal Amount
        {
            get { return amount; }
            set { amount = value; }
        }
    }
}
