/*
 * Holds the reply to a refund approval request and converts implicitly to Result by copying the
 * four status fields. refundInfo is not carried over, so a caller that needs the refund record
 * must keep the ApprovalRet itself.
 */
using System.Xml.Serialization;

namespace ObdeRia
{
    /// <summary> 
    /// 审核退款请求返回结果
    /// </summary> 
    public class ApprovalRet
    {
        /// <summary>
        /// 成功失败标识
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// 返回码
        /// </summary>
        public string return_code { get; set; }//返回码

        /// <summary>
        /// 错误码
        /// </summary>
        public string err_code { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string err_msg { get; set; }

        /// <summary>
        /// 退款流水
        /// </summary>
        public string refundInfo { get; set; }

        public ApprovalRet()
        {
            // Starts as failed, so a reply that never sets Success reads as a failure.
            this.Success = false;
        }

        public static implicit operator Result(ApprovalRet result)
        {
            return new Result()
            {
                err_code = result.err_code,
                err_msg = result.err_msg,
                return_code = result.return_code,
                Success = result.Success
            };
        }

    }


}
