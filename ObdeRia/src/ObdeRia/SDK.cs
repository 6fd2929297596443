/*
 * Charges scanned payment codes and refunds orders through the Fubei open API, then polls the
 * gateway until the order leaves its pending state or the retries run out. FubeiSDK writes its
 * credentials into the SDK configuration when built with a username and password, so that
 * constructor must run before OrderPay or Refund. Both methods fill the payResults field and hand
 * it back through their out parameter. Talbero_APay is a base for payment providers whose default
 * operations report failure, log appends timestamped lines to a file, and MPayReq packs a
 * swipe-payment request into one fixed-width string.
 */
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Threading;
using System.Web;
using Com.Fubei.OpenApi.Sdk;
using Com.Fubei.OpenApi.Sdk.Extensions;
using FubeiOpenApiDemo.Api.Request;
using FubeiOpenApiDemo.Api.Response;

namespace ObdeRia
{
    #region 扫呗SDK

    public class FubeiSDK
    {
        public string Username { get; private set; }
        public string Password { get; private set; }

        /// <summary>
        /// Replaced on every OrderPay or Refund call, so it holds only the most recent outcome;
        /// Refund reports through this field too.
        /// </summary>
        public PayRet payResults { get; set; }

        public PayCheckRet QueryResults { get; set; }

        public RefundRet RefundResults { get; set; }

        public ApprovalRet approvalResults { get; set; }

        private PayReq payreq = null;

        /// <summary>
        /// 构造
        /// </summary>
        public FubeiSDK()
        {
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        public FubeiSDK(string username, string password)
            : this()
        {
            Username = username;
            Password = password;
            // The username becomes the AppId and the password the AppSecret on the object from
            // FubeiOpenApiGlobalConfig.Instance, not on this object; the parameterless constructor
            // skips this step.
            InitConfig();
        }

        /// <summary>
        /// 初始化配置参数
        /// </summary>
        private void InitConfig()
        {
            //商户应用密钥配置
            var config = FubeiOpenApiGlobalConfig.Instance;
            config.AppId = Username;
            config.AppSecret = Password;
            config.VendorSn = "YOUR_VENDOR_SN";
            config.VendorSecret = "YOUR_VENDOR_SECRET";
        }

    /// <summary>
        /// 被扫订单支付
        /// </summary>
        /// <param name="param"></param>
        /// <param name="Result"></param>
        /// <returns></returns>
    public bool OrderPay(PayReq param, out Result Result)
        {
            // Sends one pay request, then queries the same merchant order number up to 30 times,
            // one second apart, while the status is USERPAYING, so the call can block its thread
            // for about 30 seconds. It returns true only once SUCCESS is seen; any other final
            // status, including USERPAYING after the last query, returns false.
            try
            {
                // The out parameter must be assigned on every path; it is replaced by payResults
                // before returning.
                Result = new Result();

                payResults = new PayRet();
                payResults.Success = false;
                // Parsed outside the inner try, so a non-numeric realAmt throws a FormatException
                // to the caller instead of landing in err_msg.
                decimal amt = Convert.ToDecimal(param.realAmt);
                AOrderPayParam p = new AOrderPayParam
                {
                    MerchantOrderSn = param.orderNo,
                    StoreId = 1182910,//门店 ID，联系接入人员获取。如果不送，
                                     //系统会使用代开人员所在服务商应用的最后一个门店
                    TotalAmount = amt,
                    AuthCode = param.payerAccount
                };
                try
                {

                    var apiResponse = FubeiOpenApiSdk.PostApiRequest<AOrderPayResultEntity>("fbpay.order.pay", p);// 支付
                    // err_msg gets the full serialized reply even on success; each query reply below
                    // replaces it, so it ends holding the last one.
                    payResults.err_msg = apiResponse.SerializeAsJson();
                    var orderStatus = apiResponse.OrderStatus;
                    if (orderStatus == "SUCCESS")
                    {
                        payResults.Success = true;
                        payResults.return_code = apiResponse.MerchantOrderSn;
                    }
                    int querytimes = 30;
                    // object.Equals compares by value and is false for a null status, which ends
                    // polling at once. Example: USERPAYING, then SUCCESS on the third query, costs
                    // three queries and about three seconds.
                    while (Equals("USERPAYING", orderStatus) && querytimes > 0)
                    {
                        querytimes--;

                        var apiResponse2 = FubeiOpenApiSdk.PostApiRequest<AOrderQueryResultEntity>(
                          "fbpay.order.query",
                          new AOrderQueryParam
                          {
                              MerchantOrderSn = apiResponse.MerchantOrderSn
                          }
                          ); // 查询
                        orderStatus = apiResponse2.OrderStatus;
                        if (orderStatus == "SUCCESS")
                        {
                            payResults.Success = true;
                            payResults.return_code = apiResponse2.MerchantOrderSn;
                        }
                        payResults.err_msg = apiResponse2.SerializeAsJson();

                        Thread.Sleep(TimeSpan.FromSeconds(1));
                    }
                }
                catch (Exception ex)
                {
                    // A network or gateway error ends polling; Success keeps its value, so a
                    // payment already seen as SUCCESS still returns true.
                    payResults.err_msg = ex.Message;
                }
                Result = payResults;
                return payResults.Success;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    /// <summary>
        /// 退款
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="retOrderNo"></param>
        /// <param name="refundAmount"></param>
        /// <param name="Result"></param>
        /// <returns></returns>
    public bool Refund(string orderNo, string retOrderNo, decimal refundAmount, out Result Result)
        {
            // Mirrors OrderPay for refunds: one refund request, then up to 30 refund queries one
            // second apart while the status is REFUND_PROCESSING, keyed by the refund number from
            // the first reply. It returns true only after REFUND_SUCCESS.
            try
            {
                Result = new Result();
                payResults = new PayRet();
                payResults.Success = false;
                ARefundOrderParam p = new ARefundOrderParam
                {
                    MerchantOrderSn = orderNo,
                    MerchantRefundSn = retOrderNo,
                    RefundAmount = refundAmount
                };

                try
                {
                    var apiResponse = FubeiOpenApiSdk.PostApiRequest<ARefundOrderResultEntity>("fbpay.order.refund", p);// 退款
                    payResults.err_msg = apiResponse.SerializeAsJson();
                    var refundStatus = apiResponse.RefundStatus;
                    if (refundStatus == "REFUND_SUCCESS")
                    {
                        payResults.Success = true;
                        payResults.return_code = apiResponse.MerchantOrderSn;
                    }
                    int querytimes = 30;
                    while (Equals("REFUND_PROCESSING", refundStatus) && querytimes > 0)
                    {
                        querytimes--;

                        var apiResponse2 = FubeiOpenApiSdk.PostApiRequest<ARefundOrderResultEntity>(
                          "fbpay.order.refund.query",
                          new AQueryRefundParam
                          {
                              MerchantRefundSn = apiResponse.MerchantRefundSn
                          }
                          ); // 退款查询
                        refundStatus = apiResponse2.RefundStatus;
                        if (refundStatus == "REFUND_SUCCESS")
                        {
                            payResults.Success = true;
                            payResults.return_code = apiResponse2.MerchantOrderSn;
                        }
                        // As in OrderPay, err_msg is overwritten by each query reply, so it ends
                        // holding the last one.
                        payResults.err_msg = apiResponse2.SerializeAsJson();

                        Thread.Sleep(TimeSpan.FromSeconds(1));
                    }
                }
                catch (Exception ex)
                {
                    payResults.err_msg = ex.Message;
                }
                Result = payResults;
                return payResults.Success;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }

    #endregion

    #region 基类

    /// <summary>
    /// Start and PayCreate must be implemented; the refund, query and cancel defaults return false
    /// with an empty PayResult, or null, until a subclass overrides them.
    /// </summary>
    public abstract class Talbero_APay
    {
        private string _StartupPath;

        public abstract void Start();
        public abstract bool PayCreate(PayParam param, out PayResult payResult);

        public string StartupPath
        {
            set { _StartupPath = value; }
            get { return this._StartupPath; }
        }

        public virtual bool RefundCreate(string TalberoCode, PayType type, long Amount, out PayResult payResult)
        {
            payResult = new PayResult();
            return false;
        }

        public virtual bool RefundCreate(string RefundCode, string TalberoCode, string BillNo, PayType type, long Amount,
            string oper, out PayResult payResult)
        {
            payResult = new PayResult();
            return false;
        }

        public virtual QueryResult QueryCreate(string TalberoCode, string OwnCode)
        {
            // 查询的时只用微信和支付宝的订单号查。
            return null;
        }

        public virtual Results QueryCreate(string TalberoCode, string OwnCode, bool S)
        {
            // 查询的时只用微信和支付宝的订单号查。
            return null;
        }

        public virtual bool Cancel(string sn, string clientSn, out PayResult payResult)
        {
            payResult = new PayResult();
            return false;
        }
    }

    public class log
    {
        static string filename = "log.txt";
        /// <summary>
        /// Appends one line per call, a local-time timestamp in brackets, the content and CRLF, to
        /// log.txt under the given directory, creating the directory if needed.
        /// </summary>
        public static void Setlog(string path, string content)
        {
            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                // FileMode.Append creates the file when absent and writes at its end; the file is
                // opened and closed on every call, and any IO error is rethrown.
                FileStream fs = new FileStream(path + @"\" + log.filename, FileMode.Append);
                StreamWriter m_streamWriter = new StreamWriter(fs);
                m_streamWriter.Write("[" + DateTime.Now.ToString() + "]  " + content + "\r\n");
                m_streamWriter.Flush();
                m_streamWriter.Close();
                fs.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
    #endregion

    #region 支付宝付款

    /// <summary>
    /// 刷卡支付请求
    /// </summary>
    public class MPayReq
    {
        public string sTransCode { get; set; }
        public string StockCode { get; set; }
        public string opratorCode { get; set; }
        public string PosCode { get; set; }
        public string orderNo { get; set; }
        public string payerAccount { get; set; }
        public string realAmt { get; set; }
        public string PosNo { get; set; }
        public string ReFundNo { get; set; }
        public string TypeCode { get; set; }
        public string Remark { get; set; }

        public string GoodInfo { get; set; }


        public MPayReq()
        {
            // Every field starts empty rather than null because Valid reads each Length; a
            // property later set to null makes Valid throw.
            this.GoodInfo = this.Remark = this.TypeCode = this.ReFundNo = this.PosNo = this.realAmt = this.payerAccount = this.orderNo = this.PosCode = this.opratorCode = this.StockCode = this.sTransCode = "";
        }

        /// <summary>
        /// Enforces the limits GetStr's layout needs: sTransCode exactly two characters, every
        /// other field no wider than its column, and realAmt parseable as a 32-bit integer, so an
        /// empty or decimal amount such as 12.50 fails.
        /// </summary>
        bool Valid()
        {
            if (this.sTransCode.Length != 2) return false;
            if (this.StockCode.Length > 15) return false;
            if (this.opratorCode.Length > 15) return false;
            if (this.PosCode.Length > 15) return false;
            if (this.orderNo.Length > 64) return false;
            if (this.payerAccount.Length > 30) return false;
            if (this.realAmt.Length > 12) return false;
            if (this.PosNo.Length > 64) return false;
            if (this.ReFundNo.Length > 64) return false;
            if (this.TypeCode.Length > 12) return false;
            if (this.Remark.Length > 808) return false;
            if (this.GoodInfo.Length > 1) return false;
            try
            {
                Convert.ToInt32(this.realAmt);
            }
            catch { return false; }
            return true;
        }


        /// <summary>
        /// Returns an empty string for an invalid request; otherwise each field fills its column,
        /// giving exactly 1102 characters (2+15+15+15+64+30+12+64+64+12+808+1).
        /// </summary>
        public string GetStr()
        {
            if (!this.Valid()) return "";
            // Text fields are left-aligned with trailing spaces; realAmt is right-aligned and
            // zero-filled, so 150 becomes 000000000150.
            string str = this.sTransCode + this.StockCode.PadRight(15) + this.opratorCode.PadRight(15) + this.PosCode.PadRight(15) + this.orderNo.PadRight(64)
            + this.payerAccount.PadRight(30) + this.realAmt.PadLeft(12).Replace(' ', '0') + this.PosNo.PadRight(64) + this.ReFundNo.PadRight(64) + this.TypeCode.PadRight(12) + this.Remark.PadRight(808) + this.GoodInfo.PadRight(1);
            return str;
        }
    }

    #endregion
}
