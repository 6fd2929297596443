/*
 * Defines bill states, pay methods and payment channels as enums with explicit numeric values. The
 * two payment enums number the same methods differently: for example, WECHAT is 2 in PayType but 1
 * in payment_channel.
 */
namespace ObdeRia
{
    /// <summary>
    /// 账单状态
    /// </summary>
    public enum MBillState
    {
        None = 0,
        PAYSUCCESS = 1,
        PAYFAIL = 2,
        REFUNDSUCCESS = 3,
        REFUNDFAIL = 4,
        CANCELSUCCESS = 5,
        CANCELFAIL = 6,
    }

    /// <summary>
    /// 支付方式
    /// </summary>
    public enum PayType
    {
        ALIPAY = 1,
        WECHAT = 2,
        UNIONPAY = 3,
        BAIDU = 4,
        JDPAY = 5,
        YUNPAY = 17,
    }

    /// <summary>
    /// 支付渠道
    /// </summary>
    public enum payment_channel
    {
        ALIPAY = 0,
        WECHAT = 1,
        BAIDUPAY = 2,
        BESTPAY = 3,
        QUICK_PASS = 4,
        CASH = 5,
        POS = 6,
        VIPCARD = 7,
    }
}
