using System;
using System.Web.Script.Serialization;

namespace ObdeRia
{
    [Serializable]
    public class PayResult
    {
        /// <summary>
        /// 操作是否成功
        /// true：成功
        /// false：失败
        /// </summary>
        public bool isSuccess { get; set; }
        /// <summary>
        /// 富友订单号
        /// </summary>
        public string Talbero_No { get; set; }
        /// <summary>
        /// 商户订单号
        /// </summary>
        public string Order_No { get; set; }
        /// <summary>
        /// 支付凭证
        /// </summary>
        public string Pay_No { get; set; }
        /// <summary>
        ///  payno二维码路径
        /// </summary>
        public string Code_Path { get; set; }
        /// <summary>
        ///  错误代码:任选其一
        /// </summary>
        public string Error_Code { get; set; }
        /// <summary>
        /// 交易返回码:任选其一
        /// </summary>
        public string Error_Text { get; set; }
        /// <summary>
        /// 错误内容:任选其一
        /// </summary>
        public string Voucher { get; set; }
        /// <summary>
        /// 交易状态变更:
        /// paid=已支付
        /// cancel=已取消
        /// refunding=退款中
        /// refunded=已退款
        /// intransaction=交易执行中
        /// returnning=返货中
        /// returned=已返货
        /// </summary>
        public string Result_Text { get; set; }

        public override string ToString()
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            return js.Serialize(this);
        }


        public PayResult()
        {

        }

        public PayResult(bool SuccessOrFail)
        {
            this.isSuccess = SuccessOrFail;
        }
    }
}
