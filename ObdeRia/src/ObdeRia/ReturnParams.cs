/*
 * Maps payment, refund, query and error result codes to Chinese messages by copying a fixed
 * two-column table into a dictionary. In that table the first column is the key and the second is
 * the message.
 */
using System.Collections.Generic;

namespace ObdeRia
{
    /// <summary>
    /// Holds no instance state; all use goes through the static table and the static builder
    /// method.
    /// </summary>
    public class ReturnParams
    {
        /// <summary>
        /// Builds a new dictionary on every call by walking the table row by row, so a caller may
        /// change the returned dictionary without touching the table or other callers' copies.
        /// </summary>
        public static Dictionary<string, string> GetReturnParams()
        {
            Dictionary<string, string> results = new Dictionary<string, string>();
            // GetLength(0) is the number of rows. Each row has exactly two columns, the code first
            // and the message second.
            for (int i = 0; i < ReturnParam.GetLength(0); i++)
            {
                // Add throws on a repeated key, so every code in the table must stay unique. One
                // duplicate row would make every call fail. Lookups on the result use the default
                // comparer, so they are case-sensitive.
                results.Add(ReturnParam[i, 0].ToString(), ReturnParam[i, 1].ToString());
            }
            return results;
        }

        /// <summary>
        /// Codes are grouped by kind: English phrases for operation outcomes and parameter checks,
        /// x-prefixed codes numbered in bands of a thousand, and upper-case names.
        /// </summary>
        static string[,] ReturnParam = new string[,]
        {
            //返回结果说明集合
            {"Pay Success","支付成功"},
            {"Pay Failure","支付失败"},
            {"Refund Success","退款成功"},
            {"Refund Failure","退款失败"},
            {"Query Result","查询成功"},
            {"Query Failure","查询失败"},
            {"PreCreate Success","预下单成功"},
            {"PreCreate Failure","预下单失败"},
			{"Revoke Success","撤单成功"},
            {"Revoke Failure","撤单失败"},
            {"Illegal Request","系统错误，请联系客服!"},
            {"Illegal Params","参数错误!"},
            {"Illegal Amount","金额错误!"},
            {"Illegal Operator","操作员参数不正确!"},
            {"Illegal SN","订单号不正确!"},
            {"Illegal Client SN","商户订单号不正确!"},
            {"Illegal Client SN and SN","商户订单号或订单号不正确!"},
            {"Illegal Dynamic ID","付款码不正确!"},
            {"Illegal Subject","商品名称不正确!"},
            {"Illegal Terminal SN","终端号不正确!"},
            {"Illegal Secret","密钥不正确!"},
			{"Illegal Refund Request No","退款序列号不正确!"},
			{"Illegal Save Path","保存路径不正确!"},

            {"x0000","发生未知错误!"},
            {"x0001","加载服务失败!"},
            {"x0002","服务异常!"},
            {"x0003","请求超时!"},

            {"x1001","保存二维码失败,请检查路径!"},
            {"x1002","无法保存激活数据!"},
            {"x1003","写入激活数据失败!"},
            {"x1004","无法保存签到数据!"},
            {"x1005","写入签到数据失败!"},

            {"x2001","签到获得的授权内容无效!"},
            {"x2002","自动冲正失败!"},
            {"x2003","支付失败!"},


            {"x3001","激活签名错误!"},
            {"x3002","支付签名错误!"},
            {"x3003","退款签名错误!"},
            {"x3004","预下单签名错误!"},
            {"x3005","查询签名错误!"},
            {"x3006","撤单签名错误!"},


            {"x4001","支付清算失败!"},
            {"x4002","退款清算失败!"},
            {"x4003","撤单清算失败!"},

            {"x5001","调用界面错误!"},
            {"UNKNOWN_SYSTEM_ERROR","系统错误!"},
            {"ACTIVATE_FAIL","激活失败!"},
            {"AUTHCODE_EXPIRE","二维码过期!"},
            {"INVALID_BARCODE","条码错误!"},
            {"INSUFFICIENT_FUND","账户金额不足!"},
            {"EXPIRED_BARCODE","过期的支付条码!"},
            {"BUYER_OVER_DAILY_LIMIT","付款人当日付款金额超过上限!"},
            {"BUYER_OVER_TRANSACTION_LIMIT","付款人单笔付款金额超过上限!"},
            {"SELLER_OVER_DAILY_LIMIT","收款账户当日收款金额超过上限!"},
            {"TRADE_NOT_EXIST","交易不存在!"},
            {"TRADE_HAS_SUCCESS","交易已被支付!"},
            {"SELLER_BALANCE_NOT_ENOUGH","卖家余额不足!"},
            {"REFUND_AMT_NOT_EQUAL_TOTAL","退款金额无效!"},
            {"TRADE_FAILED","交易失败!"},
            {"CLIENT_SN_CONFLICT","client_sn 在系统中已存在!"},
            {"UPAY_ORDER_NOT_EXIST","订单不存在!"},
            {"REFUND_REQUEST_CONFLICT","重复的退款请求!"},
            {"UNEXPECTED_PROVIDER_ERROR","不认识的支付通道!"}

        };
    }
}
