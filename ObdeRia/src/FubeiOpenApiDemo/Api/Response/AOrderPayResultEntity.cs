/*
 * Receives an order payment result decoded from JSON by Newtonsoft.Json, which matches each
 * property to the key named in its attribute. It carries order numbers, merchant, cashier and
 * store ids, status, amounts, finish time, device and attach text. For its nested list and object
 * it reuses the payment item and hb_fq settings classes from the request namespace, so any change
 * to those classes also changes the shape of this result.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FubeiOpenApiDemo.Api.Response
{
    /// <summary>
    /// 支付结果
    /// </summary>
    public class AOrderPayResultEntity
    {
        private string orderSn;
        private string merchantOrderSn;
        private string insOrderSn;
        private string channelOrderSn;
        /// <summary>
        /// Merchant, cashier and store ids are non-nullable ints, so each reads as 0 when its key
        /// is absent, and a missing id cannot be told apart from an id of 0.
        /// </summary>
        private int merchantId;
        private int cashierId;
        /// <summary>
        /// Status and pay type stay as raw strings; nothing here checks them against a fixed set of
        /// values.
        /// </summary>
        private string orderStatus;
        private string payType;
        /// <summary>
        /// The total amount is a plain decimal and reads 0 when absent. Net amount, buyer pay
        /// amount and fee are nullable, so a missing value stays null instead of becoming 0.
        /// </summary>
        private decimal totalAmount;
        private decimal? netAmount;
        private decimal? buyerPayAmount;
        private decimal? fee;
        private int storeId;
        private string userId;
        /// <summary>
        /// Kept exactly as the string received; no date parsing happens in this class.
        /// </summary>
        private string finishTime;
        private string deviceNo;
        private string attach;
        /// <summary>
        /// Stays null when payment_list is missing from the JSON, so callers need a null check
        /// before iterating. Each element holds a method code and its decimal amount.
        /// </summary>
        private List<FubeiOpenApiDemo.Api.Request.APaymentItemEntity> paymentList;
        private FubeiOpenApiDemo.Api.Request.AlipayExtendParamsEntity alipayExtendParams;


        /// <summary>
        /// 平台订单号
        /// </summary>
        [JsonProperty("order_sn")]
        public string OrderSn
        {
            get { return orderSn; }
            set { orderSn = value; }
        }

        /// <summary>
        /// 商家原始订单号
        /// </summary>
        [JsonProperty("merchant_order_sn")]
        public string MerchantOrderSn
        {
            get { return merchantOrderSn; }
            set { merchantOrderSn = value; }
        }

        /// <summary>
        /// 机构订单号
        /// </summary>
        [JsonProperty("ins_order_sn")]
        public string InsOrderSn
        {
            get { return insOrderSn; }
            set { insOrderSn = value; }
        }

        /// <summary>
        /// 渠道订单号
        /// </summary>
        [JsonProperty("channel_order_sn")]
        public string ChannelOrderSn
        {
            get { return channelOrderSn; }
            set { channelOrderSn = value; }
        }

        [JsonProperty("merchant_id")]
        public int MerchantId
        {
            get { return merchantId; }
            set { merchantId = value; }
        }

        [JsonProperty("cashier_id")]
        public int CashierId
        {
            get { return cashierId; }
            set { cashierId = value; }
        }

        [JsonProperty("order_status")]
        public string OrderStatus
        {
            get { return orderStatus; }
            set { orderStatus = value; }
        }

        /// <summary>
        /// 支付类型
        /// </summary>
        [JsonProperty("pay_type")]
        public string PayType
        {
            get { return payType; }
            set { payType = value; }
        }

        /// <summary>
        /// 总金额
        /// </summary>
        [JsonProperty("total_amount")]
        public decimal TotalAmount
        {
            get { return totalAmount; }
            set { totalAmount = value; }
        }

        [JsonProperty("net_amount")]
        public decimal? NetAmount
        {
            get { return netAmount; }
            set { netAmount = value; }
        }

        [JsonProperty("buyer_pay_amount")]
        public decimal? BuyerPayAmount
        {
            get { return buyerPayAmount; }
            set { buyerPayAmount = value; }
        }

        /// <summary>
        /// 订单手续费
        /// </summary>
        [JsonProperty("fee")]
        public decimal? Fee
        {
            get { return fee; }
            set { fee = value; }
        }

        [JsonProperty("store_id")]
        public int StoreId
        {
            get { return storeId; }
            set { storeId = value; }
        }

        [JsonProperty("user_id")]
        public string UserId
        {
            get { return userId; }
            set { userId = value; }
        }

        [JsonProperty("finish_time")]
        public string FinishTime
        {
            get { return finishTime; }
            set { finishTime = value; }
        }

        [JsonProperty("device_no")]
        public string DeviceNo
        {
            get { return deviceNo; }
            set { deviceNo = value; }
        }

        [JsonProperty("attach")]
        public string Attach
        {
            get { return attach; }
            set { attach = value; }
        }

        [JsonProperty("payment_list")]
        public List<FubeiOpenApiDemo.Api.Request.APaymentItemEntity> PaymentList
        {
            get { return paymentList; }
            set { paymentList = value; }
        }

        /// <summary>
        /// Null when the result carries no alipay_extend_params object. Inside that object, each
        /// hb_fq value may also be null.
        /// </summary>
        [JsonProperty("alipay_extend_params")]
        public FubeiOpenApiDemo.Api.Request.AlipayExtendParamsEntity AlipayExtendParams
        {
            get { return alipayExtendParams; }
            set { alipayExtendParams = value; }
        }
    }
}
