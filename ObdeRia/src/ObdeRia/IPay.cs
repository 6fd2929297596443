namespace ObdeRia
{
    /// <summary>
    /// 构造统一对象接口
    /// </summary>
    public interface IPay
    {
        /// <summary>
        /// 构造对象登录
        /// </summary>
        void Start();

        /// <summary>
        /// 支付
        /// </summary>
        /// <param name="param"></param>
        /// <param name="payResult"></param>
        /// <returns></returns>
        bool PayCreate(PayParam param, out PayResult payResult);

        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="TalberoCode">本方订单号</param>
        /// <param name="type">支付方式</param>
        /// <param name="Amount">金额</param>
        /// <param name="payResult">返回</param>
        /// <returns></returns>
        bool RefundCreate(string TalberoCode, PayType type, long Amount, out PayResult payResult);

        /// <summary>
        /// 交易轮询
        /// </summary>
        /// <param name="TalberoCode">本方单号</param>
        /// <param name="OwnCode">第三方单号</param>
        /// <returns></returns>
        Results QueryCreate(string TalberoCode, string OwnCode);

    }
}
