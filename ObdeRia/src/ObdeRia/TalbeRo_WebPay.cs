/*
 * Talks to a remote payment service through signed JSON HTTP posts: it activates a terminal,
 * checks it in, and then pays, queries, refunds and cancels orders. Each request is built as a
 * JObject and signed by HttpUtil.getSign over the JSON text plus a key. Activation uses the vendor
 * key, and every later call uses the terminal key, posted with the matching serial number. The
 * terminal serial and key live in the terminal field and in terminal.ini. Start loads them from
 * the file and refreshes them by check-in, and the order methods dereference terminal, so Start
 * must run, with terminal.ini present, before any of them. A top-level result_code of "200" means
 * the call was accepted, and the nested biz_response is then mapped into a PayResult or
 * QueryResult.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;

namespace ObdeRia
{
    /// <summary>
    /// 收钱吧支付接口
    /// </summary>
    public class TalbeRo_WebPay : Talbero_APay
    {
        /// <summary>
        /// Every endpoint URL is this value followed by a path that starts with "/", so a trailing
        /// slash here would give a double slash.
        /// </summary>
        public string Api_Domain
        {
            get
            {
                return api_domain;
            }

            set
            {
                api_domain = value;
            }
        }

        /// <summary>
        /// Default endpoint, kept unless the four-argument constructor or Api_Domain replaces it.
        /// </summary>
        private string api_domain = "https://vsi-api.shouqianba.com";
        private string vendor_sn = "";
        private string vendor_key = "";
        private string activate_code = "";
        public string app_id = "YOUR_APP_ID";
        /// <summary>
        /// Serial and key that sign every order request; null until Start finds terminal.ini.
        /// </summary>
        private Terminal terminal = null;
        /// <summary>
        /// Last failure text; the order methods also hand it to callers through
        /// PayResult.Error_Text.
        /// </summary>
        private String errorMsg = "";

        public TalbeRo_WebPay() : base()
        {

        }
        /// <summary>
        /// The vendor serial and key sign only the activation request, and the activation code is
        /// sent as "code".
        /// </summary>
        public TalbeRo_WebPay(string Vendor_sn, string Vendor_key, string Activate_code)
            : this()
        {
            this.vendor_sn = Vendor_sn;
            this.vendor_key = Vendor_key;
            this.activate_code = Activate_code;
        }
        /// <summary>
        /// Same as the three-argument constructor, but also replaces the default API domain.
        /// </summary>
        public TalbeRo_WebPay(string Vendor_sn, string Vendor_key, string Activate_code, String apiDomain)
            : this()
        {
            this.vendor_sn = Vendor_sn;
            this.vendor_key = Vendor_key;
            this.activate_code = Activate_code;
            this.Api_Domain = apiDomain;
        }
        #region 终端激活
        /// <summary>
        /// 判断终端是否已经激活
        /// </summary>
        private Terminal isActivated()
        {
            try
            {
                Terminal result = null;
                // Reads the saved serial and key. If either is missing the result is null, meaning
                // not activated, and any exception is logged and also returns null.
                IniFiles inif = new IniFiles(StartupPath + @"\terminal.ini");
                string terminal_sn = inif.IniReadvalue("Terminal", "terminal_sn");
                string terminal_key = inif.IniReadvalue("Terminal", "terminal_key");
                if (String.IsNullOrEmpty(terminal_sn) || String.IsNullOrEmpty(terminal_key))
                {
                    return null;
                }
                result = new Terminal(terminal_sn, terminal_key);
                return result;
            }
            catch
            (Exception ex)
            {
                errorMsg = ex.Message;
                Comm.SetLog(errorMsg);
                return null;
            }
        }

        /// <summary>
        /// 激活终端
        /// </summary>
        public Terminal activate()
        {
            try
            {
                //初始化--终端激活
                string url_Activate = api_domain + "/terminal/activate";
                Newtonsoft.Json.Linq.JObject para_Activate = new Newtonsoft.Json.Linq.JObject();
                Comm.SetLog("activate_url:" + url_Activate);
                para_Activate.Add(new JProperty("app_id", this.app_id));
                para_Activate.Add(new JProperty("code", activate_code));
                // A new random device id is generated on every call, so no device identity is kept
                // between requests.
                para_Activate.Add(new JProperty("device_id", Guid.NewGuid().ToString()));
                para_Activate.Add(new JProperty("sdk_version", "C#"));//SDK版本信息，填写值为 C#

                Comm.SetLog("activate_Jparams:" + para_Activate.ToString());
                HttpUtil httputil = new HttpUtil(url_Activate, this.StartupPath);
                // The signature covers the exact JSON text plus the vendor key, so the body posted
                // on the next line must be that same ToString output; changing the body after
                // signing would no longer match the signature.
                string sign = httputil.getSign(para_Activate.ToString() + vendor_key);
                string result_para = httputil.httpPost(para_Activate.ToString(), sign, vendor_sn);
                Comm.SetLog("activate_result received");
                Newtonsoft.Json.Linq.JObject objtest = Newtonsoft.Json.Linq.JObject.Parse(result_para);
                // The top-level result_code reports the call itself; business details sit under
                // biz_response and are re-parsed from its string form.
                string result_code = objtest["result_code"].ToString();
                Terminal ter = new Terminal();
                if (result_code.Equals("200"))//成功
                {
                    string biz_response = objtest["biz_response"].ToString();
                    Newtonsoft.Json.Linq.JObject obj_biz_response = Newtonsoft.Json.Linq.JObject.Parse(biz_response);
                    ter = new Terminal(obj_biz_response["terminal_sn"].ToString(), obj_biz_response["terminal_key"].ToString());
                    // Saves the new serial and key so Start can load them on the next run.
                    IniFiles inif = new IniFiles(this.StartupPath + "terminal.ini");
                    inif.IniWritevalue("Terminal", "terminal_sn", ter.terminal_sn);
                    inif.IniWritevalue("Terminal", "terminal_key", ter.terminal_key);

                    return ter;
                }
                else
                {
                    errorMsg = objtest["error_message"].ToString();
                    // This throw and any other failure land in the catch below, which logs the
                    // error and rethrows with only the message. Callers of activate therefore see
                    // failures as exceptions, while the other methods report them through return
                    // values.
                    throw new Exception(errorMsg);
                }

            }
            catch (Exception ex)
            {
                Comm.SetLog("activate_Err5:" + ex.Message);
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 签到
        /// </summary>
        private Terminal checkin(string terminal_sn, string terminal_key)
        {
            try
            {
                string url_checkin = api_domain + "/terminal/checkin";
                Newtonsoft.Json.Linq.JObject para_checkin = new Newtonsoft.Json.Linq.JObject();
                para_checkin.Add(new JProperty("terminal_sn", terminal_sn));
                para_checkin.Add(new JProperty("device_id", Guid.NewGuid().ToString()));
                para_checkin.Add(new JProperty("os_info", ""));
                para_checkin.Add(new JProperty("sdk_version", "C#"));
                //初始化--签到
                HttpUtil httputil = new HttpUtil(url_checkin, this.StartupPath);
                // Check-in is signed with the current terminal key, not the vendor key.
                string sign = httputil.getSign(para_checkin.ToString() + terminal_key);
                string result_para = httputil.httpPost(para_checkin.ToString(), sign,terminal_sn);

                Newtonsoft.Json.Linq.JObject objtest = Newtonsoft.Json.Linq.JObject.Parse(result_para);
                string result_code = objtest["result_code"].ToString();
                if (result_code.Equals("200"))//成功
                {
                    string biz_response = objtest["biz_response"].ToString();
                    Newtonsoft.Json.Linq.JObject obj_biz_response = Newtonsoft.Json.Linq.JObject.Parse(biz_response);
                    //终端签到后更新自己终端密钥
                    Terminal ter = new Terminal(obj_biz_response["terminal_sn"].ToString(), obj_biz_response["terminal_key"].ToString());
                    // The returned key overwrites the stored one, so later requests sign with the
                    // refreshed key.
                    IniFiles inif = new IniFiles(this.StartupPath + "terminal.ini");
                    inif.IniWritevalue("Terminal", "terminal_sn", ter.terminal_sn);
                    inif.IniWritevalue("Terminal", "terminal_key", ter.terminal_key);
                    return ter;
                }
                else
                {
                    errorMsg = objtest["error_message"].ToString();
                    // On a rejected check-in, or any exception below, the method returns null with
                    // errorMsg set, and the caller keeps its existing keys.
                    return null;
                }
            }
            catch (Exception e)
            {
                errorMsg = e.Message;
                return null;
            }

        }
        #endregion
        public override void Start()
        {
            // Without terminal.ini nothing is loaded and terminal stays null; a successful
            // activate must have written the file on some earlier run.
            if (File.Exists(this.StartupPath + "terminal.ini"))
            {
                IniFiles inif = new IniFiles(this.StartupPath + "terminal.ini");
                terminal = new Terminal();
                terminal.terminal_sn = inif.IniReadvalue("Terminal", "terminal_sn");
                terminal.terminal_key = inif.IniReadvalue("Terminal", "terminal_key");
                // If check-in returns null, the ?? keeps the serial and key just read from the
                // file, so order calls still sign with the stored key.
                terminal = checkin(terminal.terminal_sn, terminal.terminal_key) ?? terminal;
            }
        }

        /// <summary>
        /// Returns true whenever the service accepts the call, even if the payment itself failed,
        /// so callers must also check payResult.isSuccess. For example, result_code "200" with a
        /// biz_response result_code of "PAY_FAIL" returns true, but isSuccess is false and
        /// Error_Text holds the error_message.
        /// </summary>
        public override bool PayCreate(PayParam param, out PayResult payResult)
        {
            payResult = new PayResult();
            try
            {
                string url = api_domain + "/upay/v2/pay";
                Newtonsoft.Json.Linq.JObject para = new Newtonsoft.Json.Linq.JObject();
                para.Add(new JProperty("terminal_sn", this.terminal.terminal_sn));
                para.Add(new JProperty("client_sn", param.OrderCode));
                // With the amount in the smallest unit, 12.50 arrives here as 1250 and is sent as
                // the string "1250".
                para.Add(new JProperty("total_amount", param.Amount.ToString()));//传入的都是分
                // payway is the numeric value of the PayType enum, so the enum's numbers must
                // equal the codes the service expects.
                para.Add(new JProperty("payway", ((int)param.type).ToString()));//支付方式
                para.Add(new JProperty("dynamic_id", param.PayCode));
                para.Add(new JProperty("subject", param.Mark));
                para.Add(new JProperty("operator", param.Operator));
                para.Add(new JProperty("description", ""));//商品描述,可不填
                para.Add(new JProperty("longitude", ""));//经度，可不填
                para.Add(new JProperty("latitude", ""));//纬度，可不填
                para.Add(new JProperty("device_id", ""));//设备id，可不填
                para.Add(new JProperty("reflect", ""));//特定参数，可不填
                para.Add(new JProperty("notify_url", ""));

                HttpUtil httputil = new HttpUtil(url, this.StartupPath);
                string sign = httputil.getSign(para.ToString() + terminal.terminal_key);
                string result_para = httputil.httpPost(para.ToString(),sign,terminal.terminal_sn);

                // The raw response is logged before parsing, so even a reply that fails to parse
                // is recorded.
                log.Setlog(AppDomain.CurrentDomain.BaseDirectory + "paylog", result_para);
                Newtonsoft.Json.Linq.JObject objtest = Newtonsoft.Json.Linq.JObject.Parse(result_para);
                string result_code = objtest["result_code"].ToString();
                if (result_code.Equals("200"))//成功
                {
                    string biz_response = objtest["biz_response"].ToString();

                    Newtonsoft.Json.Linq.JObject obj_biz_response = Newtonsoft.Json.Linq.JObject.Parse(biz_response);

                    payResult = GetPayResult(obj_biz_response);

                    return true;
                }
                else
                {
                    string error_code = objtest["error_code"].ToString();
                    string error_message = objtest["error_message"].ToString();
                    // Error_Text takes the form "code:message", joined with an ASCII colon.
                    error_message = error_code + ":" + error_message;
                    payResult.isSuccess = false;
                    payResult.Error_Text = error_message;
                    log.Setlog(AppDomain.CurrentDomain.BaseDirectory + "paylog", result_para);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception lands here, including a missing JSON field, which makes ToString
                // throw on null, or a null terminal. The result is false with the exception
                // message in Error_Text.
                errorMsg = ex.Message;
                payResult.isSuccess = false;
                payResult.Error_Text = errorMsg;
                log.Setlog(AppDomain.CurrentDomain.BaseDirectory + "paylog", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Tests run in this order: business failure codes, then final order statuses, then a
        /// created order still in progress, then PAY_IN_PROGRESS, and anything else fails with the
        /// whole JSON as text. REFUNDED and CANCELED count as success, which is how refund and
        /// cancel replies read as successful. For example, order_status "PAID" gives isSuccess true
        /// with Talbero_No set to data.sn, Order_No to data.client_sn and Voucher to data.trade_no.
        /// </summary>
        private PayResult GetPayResult(Newtonsoft.Json.Linq.JObject obj)
        {
            PayResult payResult = null;
            if (obj == null)
            {
                payResult = new PayResult(false);
                payResult.Error_Text = "交易失败，返回null";
                return payResult;
            }
            // These codes mean failure whatever the data holds, and they are tested before data is
            // read, so a failure reply without data does not throw here.
            if (obj["result_code"].ToString().Equals("PAY_FAIL")
                || obj["result_code"].ToString().Equals("FAIL")
                || obj["result_code"].ToString().Equals("PAY_FAIL_ERROR")
                || obj["result_code"].ToString().Equals("CANCEL_ERROR")
                || obj["result_code"].ToString().Equals("CANCEL_ABORT_ERROR"))
            {
                payResult = new PayResult(false);
                payResult.Error_Text = obj["error_message"].ToString();
            }
            else if (obj["data"]["order_status"].ToString().Equals("PAID")
                || obj["data"]["order_status"].ToString().Equals("REFUNDED")
                || obj["data"]["order_status"].ToString().Equals("PARTIAL_REFUNDED")
                || obj["data"]["order_status"].ToString().Equals("CANCELED"))
            {
                // On success the service serial, the caller's order code and the trade number are
                // all taken from data.
                Newtonsoft.Json.Linq.JObject data = (Newtonsoft.Json.Linq.JObject)obj.GetValue("data");
                payResult = new PayResult(true);
                payResult.Talbero_No = data["sn"].ToString();
                payResult.Order_No = data["client_sn"].ToString();
                payResult.Voucher = data["trade_no"].ToString();
            }
            else if (obj["data"]["order_status"].ToString().Equals("CREATED") && obj["data"]["status"].ToString().Equals("IN_PROG"))
            {
                payResult = new PayResult(false);
                payResult.Error_Text = "支付未完成";
            }
            else if (obj["result_code"].ToString().Equals("PAY_IN_PROGRESS"))
            {
                payResult = new PayResult(false);
                payResult.Error_Text = "支付未完成";
            }
            else
            {
                // Any other combination fails, with the full response JSON as Error_Text.
                payResult = new PayResult(false);
                payResult.Error_Text = obj.ToString();
            }
            return payResult;
        }

        /// <summary>
        /// Unlike the other order calls this has no try/catch, so network, parsing and
        /// missing-field errors reach the caller as exceptions.
        /// </summary>
        public override QueryResult QueryCreate(string TalberoCode, string OwnCode)
        {
            string url = api_domain + "/upay/v2/query";
            Newtonsoft.Json.Linq.JObject para = new Newtonsoft.Json.Linq.JObject();
            para.Add(new JProperty("terminal_sn", this.terminal.terminal_sn));
            para.Add(new JProperty("sn", TalberoCode));
            para.Add(new JProperty("client_sn", OwnCode));
            HttpUtil httputil = new HttpUtil(url, this.StartupPath);
            string sign = httputil.getSign(para.ToString() + terminal.terminal_key);
            string result_para = httputil.httpPost(para.ToString(),sign,terminal.terminal_sn);

            Newtonsoft.Json.Linq.JObject objtest = Newtonsoft.Json.Linq.JObject.Parse(result_para);
            string result_code = objtest["result_code"].ToString();
            if (result_code.Equals("200"))//成功
            {
                string biz_response = objtest["biz_response"].ToString();
                Newtonsoft.Json.Linq.JObject obj_biz_response = Newtonsoft.Json.Linq.JObject.Parse(biz_response);
                return GetQueryResult(obj_biz_response);
            }
            else
            {
                // A rejected query returns a new QueryResult with only error_message set.
                return new QueryResult() { error_message = objtest["error_message"].ToString() };
            }
        }
        /// <summary>
        /// Two codes are kept at different levels: biz_response.result_code holds the service's
        /// business code, while result.result_code holds the order_status. error_message holds a
        /// readable description of that status.
        /// </summary>
        private QueryResult GetQueryResult(Newtonsoft.Json.Linq.JObject obj)
        {
            // These objects are created before the try, so biz_response and data exist even when
            // reading fails at once; the try then replaces them with new ones.
            QueryResult result = new QueryResult();
            result.biz_response = new Biz_Response();
            result.biz_response.data = new Data();

            Newtonsoft.Json.Linq.JObject pdata;
            //取得查询结果
            try
            {
                pdata = (Newtonsoft.Json.Linq.JObject)obj.GetValue("data");
                result.biz_response = new Biz_Response();
                result.biz_response.data = new Data();
                result.biz_response.result_code = obj["result_code"].ToString();
                // A missing field makes ToString throw on null and jumps to the outer catch, and
                // the fields copied before it stay in place.
                result.biz_response.data.sn = pdata["sn"].ToString();
                result.biz_response.data.client_sn = pdata["client_sn"].ToString();
                result.biz_response.data.total_amount = pdata["total_amount"].ToString();
                result.biz_response.data.status = pdata["status"].ToString();
                result.biz_response.data.trade_no = pdata["trade_no"].ToString();
                result.biz_response.data.net_amount = pdata["net_amount"].ToString();
                result.biz_response.data.subject = pdata["subject"].ToString();

                //根据交易结果返回不同的提示
                try
                {
                    result.result_code = pdata["order_status"].ToString();
                    // A status not listed below still sets result_code but leaves error_message
                    // unset here.
                    switch (result.result_code)
                    {
                        case "CREATED":
                            result.error_message = "订单已创建/支付中";//查询订单已创建或付款中
                            break;
                        case "PAID":
                            result.error_message = "订单支付成功";//查询订单已付款
                            break;
                        case "PAY_CANCELED":
                            result.error_message = "支付失败并且已经成功充正";
                            break;
                        case "PAY_ERROR":
                            result.error_message = "支付失败，不确定是否已经成功充正";
                            break;
                        case "REFUNDED":
                            result.error_message = "已成功全额退款";// 查询订单已退款
                            break;
                        case "PARTIAL_REFUNDED":
                            result.error_message = "已成功部分退款";
                            break;
                        case "REFUND_ERROR":
                            result.error_message = "退款失败并且不确定第三方支付通道的最终退款状态";
                            break;
                        case "CANCELED":
                            result.error_message = "客户端发起的撤单已成功";
                            break;
                        case "CANCEL_ERROR":
                            result.error_message = "客户端发起的撤单失败并且不确定第三方支付通道的最终状态";
                            break;
                        case "CANCEL_INPROGRESS":
                            result.error_message = "撤单进行中";
                            break;
                        case "INVALID_STATUS_CODE":
                            result.error_message = "无效的状态码";
                            break;
                    }
                }
                catch
                {
                    // Reached when order_status is missing; the copied data fields are kept.
                    result.error_message = "无法取到查询结果";
                }
            }
            catch
            {
                result.error_message = "无法取到查询结果";
            }
            return result;
        }

        /// <summary>
        /// type is not sent, RefundCode goes out as refund_request_no, and Amount uses the same
        /// smallest unit as PayCreate. As in PayCreate, true means only that the call was accepted.
        /// A refunded order's status, REFUNDED or PARTIAL_REFUNDED, then maps to success in
        /// GetPayResult.
        /// </summary>
        public override bool RefundCreate(string RefundCode, string TalberoCode, string BillNo, PayType type, long Amount, string oper, out PayResult payResult)
        {
            payResult = new PayResult();
            try
            {
                string url = api_domain + "/upay/v2/refund";
                Newtonsoft.Json.Linq.JObject para = new Newtonsoft.Json.Linq.JObject();
                para.Add(new JProperty("terminal_sn", this.terminal.terminal_sn));
                para.Add(new JProperty("sn", TalberoCode));
                para.Add(new JProperty("client_sn", BillNo));
                para.Add(new JProperty("refund_request_no", RefundCode));
                para.Add(new JProperty("operator", oper));
                para.Add(new JProperty("refund_amount", Amount.ToString()));
                HttpUtil httputil = new HttpUtil(url, this.StartupPath);
                string sign = httputil.getSign(para.ToString() + terminal.terminal_key);
                string result_para = httputil.httpPost(para.ToString(),sign,terminal.terminal_sn);
                Newtonsoft.Json.Linq.JObject objtest = Newtonsoft.Json.Linq.JObject.Parse(result_para);
                string result_code = objtest["result_code"].ToString();
                if (result_code.Equals("200"))//成功
                {
                    string biz_response = objtest["biz_response"].ToString();
                    Newtonsoft.Json.Linq.JObject obj_biz_response = Newtonsoft.Json.Linq.JObject.Parse(biz_response);
                    payResult = GetPayResult(obj_biz_response);
                    return true;
                }
                else
                {
                    string error_code = objtest["error_code"].ToString();
                    string error_message = objtest["error_message"].ToString();
                    error_message = error_code + ":" + error_message;
                    payResult.isSuccess = false;
                    payResult.Error_Text = error_message;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                payResult.isSuccess = false;
                payResult.Error_Text = errorMsg;
                return false;
            }
        }

        /// <summary>
        /// Follows the same flow as RefundCreate, identifying the order only by service serial and
        /// client code; a CANCELED status maps to success in GetPayResult.
        /// </summary>
        public override bool Cancel(string sn, string clientSn, out PayResult payResult)
        {
            payResult = new PayResult();
            try
            {
                string url = api_domain + "/upay/v2/cancel";
                Newtonsoft.Json.Linq.JObject para = new Newtonsoft.Json.Linq.JObject();
                para.Add(new JProperty("terminal_sn", this.terminal.terminal_sn));
                para.Add(new JProperty("sn", sn));
                para.Add(new JProperty("client_sn", clientSn));

                HttpUtil httputil = new HttpUtil(url, this.StartupPath);
                string sign = httputil.getSign(para.ToString() + terminal.terminal_key);
                string result_para = httputil.httpPost(para.ToString(),sign,terminal.terminal_sn);

                Newtonsoft.Json.Linq.JObject objtest = Newtonsoft.Json.Linq.JObject.Parse(result_para);
                string result_code = objtest["result_code"].ToString();
                // The result code is also written to the console.
                Console.WriteLine("返回码：" + result_code);
                if (result_code.Equals("200"))//成功
                {
                    string biz_response = objtest["biz_response"].ToString();
                    Newtonsoft.Json.Linq.JObject obj_biz_response = Newtonsoft.Json.Linq.JObject.Parse(biz_response);
                    payResult = GetPayResult(obj_biz_response);
                    return true;
                }
                else
                {
                    string error_code = objtest["error_code"].ToString();
                    string error_message = objtest["error_message"].ToString();
                    // The colon here is full-width, unlike the ASCII colon that PayCreate and
                    // RefundCreate use, so any code matching on Error_Text has to allow for both
                    // forms.
                    error_message = error_code + "：" + error_message;
                    payResult.isSuccess = false;
                    payResult.Error_Text = error_message;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                payResult.isSuccess = false;
                payResult.Error_Text = errorMsg;
                return false;
            }
        }
    }
}
