/*
 * Wraps a payment gateway's barcode pay, order query, refund and reverse commands, with helpers
 * for signing, HTTP calls, JSON and XML parsing and daily log files. Each Caibo_WebPay command
 * fills a key/value map from its parameter object and the constructor's credentials. It then sorts
 * the map by key, drops empty values and signs the joined text plus the key as lowercase hex MD5
 * through HttpUtil. All of it goes to Api_Domain as a GET query string. The JSON reply's
 * result.success flag and its data status fields decide the PayResult or QueryResult handed back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Xml;
using System.Security.Cryptography;
using System.Net;
using Newtonsoft.Json.Linq;

namespace ObdeRia
{
    /// <summary>
    /// Holds only credentials and the endpoint between calls; each command builds its own HttpUtil,
    /// map and strings.
    /// </summary>
    public class Caibo_WebPay
    {
        /// <summary>
        /// Under the parameterless constructor these stay empty, and an empty app or operator_id is
        /// then dropped from both the request and the signed text by the IsNullOrEmpty filter.
        /// </summary>
        private string APP = "";
        /// <summary>
        /// Appended as key=… to the end of the signed text only after the query string has been
        /// copied out, so it goes into the MD5 but is never sent itself.
        /// </summary>
        private string Key = "";
        private string OperatorId = "";
        /// <summary>
        /// Holds the message of the last exception caught by PayCreate; no other method writes it.
        /// </summary>
        private string errorMsg = "";

        private string api_domain = "https://openapi.caibaopay.com/gatewayOpen.htm";
        /// <summary>
        /// Every command reads this at call time, so a change affects only calls made afterwards.
        /// </summary>
        public string Api_Domain
        {
            get { return api_domain; }
            set { api_domain = value; }
        }

        public Caibo_WebPay()
        {

        }

        /// <summary>
        /// Nothing here checks the credentials for null or empty; bad values only show up as
        /// gateway errors.
        /// </summary>
        public Caibo_WebPay(string app, string key, string operator_id)
        {
            this.APP = app;
            this.Key = key;
            this.OperatorId = operator_id;
        }

        /// <summary>
        /// Returns true only when result.success is true and data.order_status is PAY_SUC; every
        /// other reply, and any exception from the network, parsing or a missing JSON field,
        /// returns false with the reason in payResult.
        /// </summary>
        public bool PayCreate(Caibo_PayParam param, out PayResult payResult)
        {
            // Assigned first so the out value exists even when the catch block runs.
            payResult = new PayResult();
            try
            {
                string URL = api_domain;

                Dictionary<string, string> tmpdic = new Dictionary<string, string>();

                tmpdic.Add("command", "open.api.barcode");
                tmpdic.Add("app", this.APP);
                tmpdic.Add("operator_id", this.OperatorId);
                tmpdic.Add("version", "2.0");
                // A fresh GUID and a 14-digit local timestamp (yyyyMMddHHmmss) go into every
                // request, so two calls with identical parameters still get different signatures.
                tmpdic.Add("request_id", Guid.NewGuid().ToString());
                tmpdic.Add("request_time", DateTime.Now.ToString("yyyyMMddHHmmss"));
                tmpdic.Add("local_order_no", param.billNo);

                tmpdic.Add("barcode", param.barcode);
                tmpdic.Add("amount", param.amount);
                tmpdic.Add("subject", param.subject);
                tmpdic.Add("remark", param.remark);
                tmpdic.Add("notify_url", param.notify_url);

                StringBuilder paramstr = new StringBuilder();
                StringBuilder querystr = new StringBuilder();

                // Keys are sorted so the signed text has a fixed order: it begins amount=, app=,
                // barcode=, command= and ends request_time=, subject=, version=. Null or empty
                // values, such as a blank remark, are left out of both strings.
                foreach (KeyValuePair<string, string> kvp in tmpdic.OrderBy(s => s.Key))
                {
                    if (!String.IsNullOrEmpty(kvp.Value))
                    {
                        paramstr.Append(kvp.Key + "=" + kvp.Value + "&");
                        // Only this method escapes values for the query string while signing the
                        // raw values; subject "a b" is signed as subject=a b but sent as
                        // subject=a%20b.
                        querystr.Append(kvp.Key + "=" + Uri.EscapeDataString(kvp.Value) + "&");
                    }
                }

                // Copied before key= is appended, so the secret stays out of the query string;
                // this text still ends with '&'.
                string tmpparams = querystr.ToString();

                // The signed text now reads like amount=1&app=A&…&version=2.0&key=K, and getSign
                // turns it into 32 lowercase hex characters.
                paramstr.Append("key=" + this.Key);
                // The empty URL doesn't matter because httpPost(url, param) receives the address
                // directly; the log path is not used by that overload.
                HttpUtil httpobj = new HttpUtil("", AppDomain.CurrentDomain.BaseDirectory + "paylog.txt");

                string sign = httpobj.getSign(paramstr.ToString());

                // Sent as a GET with parameters and sign in the query string; an error HTTP status
                // or network failure throws and lands in the catch below.
                string retval = httpobj.httpPost(URL, tmpparams + "&sign=" + sign);

                JObject jobj = JObject.Parse(retval);

                // Newtonsoft renders a JSON boolean as "True" or "False", hence ToLower; when
                // success is true but data or order_status is absent, this line throws and the
                // catch reports the message.
                if (jobj["result"]["success"].ToString().ToLower().Equals("true") && jobj["data"]["order_status"].ToString().Equals("PAY_SUC"))
                {
                    payResult = GetPayResult(jobj);
                    return true;
                }
                else if (jobj["result"]["success"].ToString().Equals("False") || jobj["data"]["order_status"].ToString().Equals("WAIT_PAY"))
                {
                    // Reached when success equals "False" exactly or the order is still WAIT_PAY;
                    // since || can skip the data lookup, these null-conditional reads tolerate a
                    // missing data object and leave those fields null.
                    payResult.Error_Text = jobj["result"]["error_msg"]?.ToString();
                    payResult.Error_Code = jobj["data"]?["order_status"]?.ToString();
                    // Keeps the gateway order number even on failure, so the caller has it for an
                    // order that is still unpaid.
                    payResult.Voucher = jobj["data"]?["cb_order_no"]?.ToString();
                    return false;
                }
                else
                {
                    // Reached when success is true but the status is neither PAY_SUC nor WAIT_PAY;
                    // top-level error_code and error_message become "code:message", so E1 and msg
                    // give "E1:msg", and a missing one throws into the catch.
                    string errorcode = jobj["error_code"].ToString();
                    if (jobj["data"]["order_status"].ToString().Equals("WAIT_PAY"))
                        errorcode = "WAIT_PAY";
                    string resultMsg = jobj["error_message"].ToString();
                    resultMsg = errorcode + ":" + resultMsg;
                    payResult.isSuccess = false;
                    payResult.Error_Text = resultMsg;
                    return false;
                }
            }
            catch (Exception e)
            {
                // Any exception ends here, including JObject.Parse on a non-JSON body; errorMsg
                // and Error_Text both get its message.
                errorMsg = e.Message;
                payResult.isSuccess = false;
                payResult.Error_Text = errorMsg;
                return false;
            }
        }

        private void payWait_Qyery()
        {

        }

        /// <summary>
        /// Maps data.order_status to a PayResult. PAY_FAIL and WAIT_PAY give a failure carrying the
        /// status and result.error_msg. PAY_SUC gives a success with cb_order_no in Talbero_No and
        /// Voucher and local_order_no in Order_No. Any other status returns null, but PayCreate
        /// calls this only for PAY_SUC.
        /// </summary>
        private PayResult GetPayResult(JObject obj)
        {
            PayResult result = null;
            if (obj == null)
            {
                result = new PayResult(false);
                result.Error_Text = "交易失败，返回null";
                return result;
            }
            if (obj["data"]["order_status"].ToString().Equals("PAY_FAIL") || obj["data"]["order_status"].ToString().Equals("WAIT_PAY"))
            {
                result = new PayResult(false);
                result.Error_Code = obj["data"]["order_status"].ToString();
                result.Error_Text = obj["result"]["error_msg"].ToString();
            }
            else if (obj["data"]["order_status"].ToString().Equals("PAY_SUC"))
            {
                result = new PayResult(true);
                result.Talbero_No = obj["data"]["cb_order_no"].ToString();
                result.Order_No = obj["data"]["local_order_no"].ToString();
                result.Voucher = obj["data"]["cb_order_no"].ToString();
            }
            return result;
        }

        //查询订单
        public QueryResult QueryCreate(Caibo_QueryParam param)
        {
            // Queries an order by local_order_no, cb_order_no or both, since an empty one is
            // dropped. Unlike PayCreate there is no try/catch, so network, parse and missing-field
            // exceptions reach the caller.
            string URL = api_domain;

            Dictionary<string, string> tmpdic = new Dictionary<string, string>();

            tmpdic.Add("command", "open.api.query");
            tmpdic.Add("app", this.APP);
            tmpdic.Add("operator_id", this.OperatorId);
            tmpdic.Add("version", "2.0");
            tmpdic.Add("request_id", Guid.NewGuid().ToString());
            tmpdic.Add("request_time", DateTime.Now.ToString("yyyyMMddHHmmss"));
            tmpdic.Add("local_order_no", param.billNo);
            tmpdic.Add("cb_order_no", param.cbNo);

            StringBuilder paramstr = new StringBuilder();

            // Same sorted, empty-dropping join as PayCreate, but one unescaped string serves as
            // both query string and signed text, so key= must be appended only after tmpparams is
            // copied.
            foreach (KeyValuePair<string, string> kvp in tmpdic.OrderBy(s => s.Key))
            {
                if (!String.IsNullOrEmpty(kvp.Value))
                    paramstr.Append(kvp.Key + "=" + kvp.Value + "&");
            }

            string tmpparams = paramstr.ToString();

            paramstr.Append("key=" + this.Key);
            // The URL stored here is not read by the two-argument httpPost, which is given it
            // again.
            HttpUtil httpobj = new HttpUtil(URL, AppDomain.CurrentDomain.BaseDirectory + "paylog.txt");

            string sign = httpobj.getSign(paramstr.ToString());

            string retval = httpobj.httpPost(URL, tmpparams + "&sign=" + sign);

            JObject jobj = JObject.Parse(retval);
            string isSuccess = jobj["result"]["success"].ToString();
            // On success GetQueryResult maps the data object; otherwise only error_message is set,
            // and the other members keep QueryResult's own defaults.
            if (isSuccess.ToLower().Equals("true"))
            {
                return GetQueryResult(jobj);
            }
            else
            {
                QueryResult q = new QueryResult()
                {
                    error_message = jobj["result"]["error_msg"].ToString()
                };
                return q;
            }
        }

        /// <summary>
        /// Copies data fields into biz_response.data and turns order_status into result_code plus a
        /// description in error_message, so error_message holds text on success too.
        /// </summary>
        private QueryResult GetQueryResult(JObject obj)
        {
            // Allocated before the try so the caller gets non-null biz_response and data even when
            // the reply has no data object.
            QueryResult query = new QueryResult();
            query.biz_response = new Biz_Response();
            query.biz_response.data = new Data();
            try
            {
                JObject Oresponse = (JObject)obj.GetValue("data");
                query.biz_response = new Biz_Response();
                query.biz_response.data = new Data();
                // Fields are copied in order; if one is missing, such as out_order_no, the earlier
                // ones stay filled and the outer catch sets the generic failure text.
                query.biz_response.data.sn = Oresponse["cb_order_no"].ToString();
                query.biz_response.data.client_sn = Oresponse["local_order_no"].ToString();
                query.biz_response.data.total_amount = Oresponse["total_amount"].ToString();
                query.biz_response.data.status = Oresponse["order_status"].ToString();
                query.biz_response.data.trade_no = Oresponse["out_order_no"].ToString();
                // Always reported as "0"; the reply is not read for it.
                query.biz_response.data.net_amount = "0";
                query.biz_response.data.subject = Oresponse["subject"].ToString();
                try
                {
                    query.result_code = Oresponse["order_status"].ToString();
                    // Statuses not listed leave error_message unchanged; REVERSED and CLOSED share
                    // one description.
                    switch (query.result_code)
                    {
                        case "WAIT_PAY":
                            query.error_message = "订单已创建/支付中";
                            break;
                        case "PAY_SUC":
                            query.error_message = "订单支付成功";
                            break;
                        case "PAY_FAIL":
                            query.error_message = "支付失败";
                            break;
                        case "ALL_REFUND":
                            query.error_message = "已成功全额退款";
                            break;
                        case "PART_REFUND":
                            query.error_message = "已成功部分退款";
                            break;
                        case "REVERSED":
                        case "CLOSED":
                            query.error_message = "客户端发起的撤单已成功";
                            break;
                    }
                }
                catch
                {
                    query.error_message = "无法取到查询结果";
                }
            }
            catch
            {
                query.error_message = "无法取到查询结果";
            }
            return query;
        }

        //退款
        public bool RefundCreate(Caibo_RefundParam param, out PayResult payResult)
        {


            // Requests a refund for the order given by local_order_no and/or cb_order_no, sending
            // local_refund_no with it; exceptions propagate as in QueryCreate.
            string URL = api_domain;

            Dictionary<string, string> tmpdic = new Dictionary<string, string>();

            tmpdic.Add("command", "open.api.refund");
            tmpdic.Add("app", this.APP);
            tmpdic.Add("operator_id", this.OperatorId);
            tmpdic.Add("version", "2.0");
            tmpdic.Add("request_id", Guid.NewGuid().ToString());
            tmpdic.Add("request_time", DateTime.Now.ToString("yyyyMMddHHmmss"));
            tmpdic.Add("local_order_no", param.local_order_no);
            tmpdic.Add("cb_order_no", param.cb_order_no);
            tmpdic.Add("local_refund_no", param.local_refund_no);

            StringBuilder paramstr = new StringBuilder();

            foreach (KeyValuePair<string, string> kvp in tmpdic.OrderBy(s => s.Key))
            {
                if (!String.IsNullOrEmpty(kvp.Value))
                    paramstr.Append(kvp.Key + "=" + kvp.Value + "&");
            }

            string tmpparams = paramstr.ToString();

            paramstr.Append("key=" + this.Key);
            HttpUtil httpobj = new HttpUtil(URL, AppDomain.CurrentDomain.BaseDirectory + "paylog.txt");

            string sign = httpobj.getSign(paramstr.ToString());

            string retval = httpobj.httpPost(URL, tmpparams + "&sign=" + sign);

            JObject jobj = JObject.Parse(retval);
            string isSuccess = jobj["result"]["success"].ToString();
            if (isSuccess.ToLower().Equals("true"))
            {
                // GetRefundResult returns null for an unknown refund_status, and the fallback
                // makes that a failure with no error text, so success true still returns false
                // unless refund_status is REFUND_SUC.
                payResult = GetRefundResult(jobj) ?? new PayResult(false);
                return payResult.isSuccess;
            }
            else
            {
                payResult = new PayResult(false);
                payResult.Error_Text = jobj["result"]["error_msg"].ToString();
                return false;
            }
        }

        /// <summary>
        /// REFUNDING, REFUND_FAIL and REFUND_APPLY all count as failure with result.error_msg as
        /// text, so a pending refund reads as not successful. REFUND_SUC fills the order numbers,
        /// with Voucher taken from out_order_no rather than cb_order_no as in GetPayResult.
        /// </summary>
        private PayResult GetRefundResult(JObject obj)
        {
            PayResult result = null;
            if (obj == null)
            {
                result = new PayResult(false);
                result.Error_Text = "交易失败，返回null";
                return result;
            }
            if (obj["data"]["refund_status"].ToString().Equals("REFUNDING") || obj["data"]["refund_status"].ToString().Equals("REFUND_FAIL") || obj["data"]["refund_status"].ToString().Equals("REFUND_APPLY"))
            {
                result = new PayResult(false);
                result.Error_Text = obj["result"]["error_msg"].ToString();
            }
            else if (obj["data"]["refund_status"].ToString().Equals("REFUND_SUC"))
            {
                result = new PayResult(true);
                result.Talbero_No = obj["data"]["cb_order_no"].ToString();
                result.Order_No = obj["data"]["local_order_no"].ToString();
                result.Voucher = obj["data"]["out_order_no"].ToString();
            }
            return result;
        }

        //取消订单
        public bool CancelCreate(Caibo_CancelParam param, out PayResult payResult)
        {
            // Sends the reverse command and returns true whenever result.success is true, without
            // checking any status inside data; exceptions propagate to the caller.
            string URL = api_domain;

            Dictionary<string, string> tmpdic = new Dictionary<string, string>();

            tmpdic.Add("command", "open.api.reverse");
            tmpdic.Add("app", this.APP);
            tmpdic.Add("operator_id", this.OperatorId);
            tmpdic.Add("version", "2.0");
            tmpdic.Add("request_id", Guid.NewGuid().ToString());
            tmpdic.Add("request_time", DateTime.Now.ToString("yyyyMMddHHmmss"));
            tmpdic.Add("local_order_no", param.local_order_no);
            tmpdic.Add("cb_order_no", param.cb_order_no);

            StringBuilder paramstr = new StringBuilder();

            foreach (KeyValuePair<string, string> kvp in tmpdic.OrderBy(s => s.Key))
            {
                if (!String.IsNullOrEmpty(kvp.Value))
                    paramstr.Append(kvp.Key + "=" + kvp.Value + "&");
            }

            string tmpparams = paramstr.ToString();

            paramstr.Append("key=" + this.Key);
            HttpUtil httpobj = new HttpUtil(URL, AppDomain.CurrentDomain.BaseDirectory + "paylog.txt");

            string sign = httpobj.getSign(paramstr.ToString());

            string retval = httpobj.httpPost(URL, tmpparams + "&sign=" + sign);

            JObject jobj = JObject.Parse(retval);
            string isSuccess = jobj["result"]["success"].ToString();
            if (isSuccess.ToLower().Equals("true"))
            {
                // result.success is true on this path, so GetCancelResult always gives a success
                // with empty order numbers here.
                payResult = GetCancelResult(jobj);
                return true;
            }
            else
            {
                payResult = new PayResult(false);
                payResult.Error_Text = jobj["result"]["error_msg"].ToString();
                return false;
            }
        }

        /// <summary>
        /// Only result.success decides: "false" gives a failure with result.error_msg, "true" a
        /// success with empty numbers, any other value null.
        /// </summary>
        private PayResult GetCancelResult(JObject obj)
        {
            PayResult result = null;
            if (obj == null)
            {
                result = new PayResult(false);
                result.Error_Text = "交易失败，返回null";
                return result;
            }
            if (obj["result"]["success"].ToString().ToLower().Equals("false"))
            {
                result = new PayResult(false);
                result.Error_Text = obj["result"]["error_msg"].ToString();
            }
            else if (obj["result"]["success"].ToString().ToLower().Equals("true"))
            {
                result = new PayResult(true);
                result.Talbero_No = "";
                result.Order_No = "";
                result.Voucher = "";
            }
            return result;
        }

    }

    /// <summary>
    /// Every field defaults to empty and is then omitted, except amount, whose "0" default is
    /// non-empty and so still sent and signed; amount goes out exactly as given, with no
    /// formatting.
    /// </summary>
    public class Caibo_PayParam
    {
        /// <summary>
        /// Sent as local_order_no.
        /// </summary>
        public string billNo = "";
        public string barcode = "";
        public string amount = "0";
        public string subject = "";
        public string remark = "";
        public string notify_url = "";
    }

    public class Caibo_QueryParam
    {
        public string operatorId = "";
        /// <summary>
        /// billNo is sent as local_order_no and cbNo as cb_order_no; either may stay empty, since
        /// empty values are dropped.
        /// </summary>
        public string billNo = "";
        public string cbNo = "";
    }

    public class Caibo_RefundParam
    {
        public string operatorId = "";
        public string local_order_no = "";
        public string cb_order_no = "";
        public string local_refund_no = "";
    }

    public class Caibo_CancelParam
    {
        /// <summary>
        /// Either number may stay empty; only non-empty values are sent and signed.
        /// </summary>
        public string local_order_no = "";
        public string cb_order_no = "";
    }

    /// <summary>
    /// Keeps one HttpWebRequest between calls: GetWebRequest or the three-argument httpPost must
    /// set it before httpPost(body) runs. The url field is read only by that three-argument
    /// overload. Caibo_WebPay uses just getSign and httpPost(url, param).
    /// </summary>
    class HttpUtil
    {
        /// <summary>
        /// Null until GetWebRequest runs; httpPost(body) throws on null, so the call order matters.
        /// </summary>
        private HttpWebRequest request = null;

        /// <summary>
        /// Passed to log.Setlog by GetWebRequest and httpPost(body) only.
        /// </summary>
        public String path = "";  //日志存储路径

        private string url = "";

        public HttpUtil()
        {
        }

        public HttpUtil(string url, string Path)
        {
            this.url = url;
            path = Path;
        }


        /// <summary>
        /// 生成Http请求
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public HttpWebRequest GetWebRequest(string url)
        {
            // Each call replaces the shared request, discarding any earlier one.
            request = null;
            UTF8Encoding encoding = new UTF8Encoding();

            if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                request = WebRequest.Create(url) as HttpWebRequest;
            }
            else
            {
                request = WebRequest.Create(url) as HttpWebRequest;
            }
            log.Setlog(path, "创建webquest成功");
            // KeepAlive false closes the connection after the response, and disabling
            // Expect100Continue sends the body at once instead of waiting for a 100-Continue
            // reply.
            request.KeepAlive = false;
            request.ServicePoint.Expect100Continue = false;
            request.Method = "POST";
            request.ContentType = "application/json";
            return request;
        }

        public string httpPost(string url, string param)
        {
            // Despite its name this issues a GET with param appended after '?', so param must
            // already be encoded as the caller wants; GetResponse throws a WebException for error
            // statuses.
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url + "?" + param);
            webRequest.Method = "GET";
            HttpWebResponse response = webRequest.GetResponse() as HttpWebResponse;
            // The body is always decoded as UTF-8, whatever charset the response declares.
            StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
            string retval = reader.ReadToEnd();
            response.Close();
            return retval;

        }
        /// <summary>
        /// 发送Http请求
        /// </summary>
        /// <param name="body">请求消息体</param>
        /// <returns></returns>
        public string httpPost(string body)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] requestBytes = encoding.GetBytes(body);
            // Must be set before GetRequestStream opens the stream; it counts UTF-8 bytes, so two
            // characters of three bytes each give 6.
            request.ContentLength = requestBytes.Length;
            Stream requestStream = request.GetRequestStream();
            requestStream.Write(requestBytes, 0, requestBytes.Length);
            requestStream.Close();
            log.Setlog(path, "发送成功");

            HttpWebResponse res = (HttpWebResponse)request.GetResponse();

            string result = string.Empty;
            Encoding projectEncoding = System.Text.Encoding.GetEncoding("UTF-8");
            Stream streamresult = res.GetResponseStream();
            // 获取请求的数据
            StreamReader reader = new StreamReader(streamresult, projectEncoding);
            result = reader.ReadToEnd();
            res.Close();
            log.Setlog(path, "接收成功");
            return result;
        }

        /// <summary>
        /// 发送带签名的Http请求
        /// </summary>
        public string httpPost(string body, string sign, string sn)
        {
            // Uses the constructor's url, and the header reads "sn sign", so sn ABC with sign 0f…
            // gives "ABC 0f…".
            request = GetWebRequest(url);
            request.Headers.Add("Authorization", sn + " " + sign);
            return httpPost(body);
        }

        public string getSign(string signStr)
        {
            return MD5(signStr);
        }


        /// <summary>
        /// Hashes the UTF-8 bytes and writes each of the 16 hash bytes as two lowercase hex digits
        /// ("x2" turns 10 into "0a"), giving a 32-character string.
        /// </summary>
        private string MD5(string value)
        {
            StringBuilder Result = new System.Text.StringBuilder("");
            System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            Byte[] hash = md5.ComputeHash(System.Text.Encoding.GetEncoding("UTF-8").GetBytes(value));

            for (int Counter = 0; Counter < hash.Length; Counter++)
            {
                Result.AppendFormat("{0:x2}", hash[Counter]);
            }
            return Result.ToString();
        }
    }

    /// <summary>
    /// Static helpers for JSON deserialisation, two XML login reply layouts, and a daily
    /// append-only log file.
    /// </summary>
    public class Comm
    {


        /// <summary>
        /// Json格式字符反序列化成对象
        /// </summary>
        ///<param name="json" >需要反序列化到的实体类名及属性</param>
        ///<returns>实体类对像</returns>
        public static T Deserialize<T>(string json)
        {
            // The instance only supplies the runtime type for the serializer and is then
            // discarded, so T needs a public parameterless constructor; ReadObject builds the
            // returned object.
            T obj = Activator.CreateInstance<T>();
            using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(obj.GetType());
                return (T)serializer.ReadObject(ms);
            }
        }

        /// <summary>
        /// Reads XML whose root is data. return_code F gives a failure with err_code and err_msg, S
        /// a success with login details copied node by node, and any other code leaves those
        /// members unset. A missing node or empty element leaves Item(0) or FirstChild null and
        /// throws uncaught.
        /// </summary>
        public static XLoginRet GetFromXml(string xml)
        {
            XLoginRet returnVal = new XLoginRet();
            XmlDocument doc = new XmlDocument();
            // With no resolver, loading can't fetch external DTDs or entities.
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            XmlNode xnode = doc.SelectNodes("data/return_code").Item(0);
            if (xnode.FirstChild.Value == "F")
            {
                returnVal.return_code = "F";
                returnVal.Success = false;
                returnVal.err_code = doc.SelectNodes("data/err_code").Item(0).FirstChild.Value;
                returnVal.err_msg = doc.SelectNodes("data/err_msg").Item(0).FirstChild.Value;
            }
            else if (xnode.FirstChild.Value == "S")
            {
                returnVal.return_code = "S";
                returnVal.Success = true;
                returnVal.logininfo = new loginInfo();
                returnVal.logininfo.commoninfo = new commonLoginInfo();
                returnVal.logininfo.nowdate = doc.SelectNodes("data/loginInfo/nowDate").Item(0).FirstChild.Value;
                returnVal.logininfo.nowdatestr = doc.SelectNodes("data/loginInfo/nowDateStr").Item(0).FirstChild.Value;
                returnVal.logininfo.commoninfo.merchantId = doc.SelectNodes("data/loginInfo/commonLoginInfo/merchantId").Item(0).FirstChild.Value;
                returnVal.logininfo.commoninfo.merchantNo = doc.SelectNodes("data/loginInfo/commonLoginInfo/merchantNo").Item(0).FirstChild.Value;
                returnVal.logininfo.commoninfo.merchantName = doc.SelectNodes("data/loginInfo/commonLoginInfo/merchantName").Item(0).FirstChild.Value;
                returnVal.logininfo.commoninfo.departmentId = doc.SelectNodes("data/loginInfo/commonLoginInfo/departmentId").Item(0).FirstChild.Value;
                returnVal.logininfo.commoninfo.departmentNo = doc.SelectNodes("data/loginInfo/commonLoginInfo/departmentNo").Item(0).FirstChild.Value;
                returnVal.logininfo.commoninfo.departmentName = doc.SelectNodes("data/loginInfo/commonLoginInfo/departmentName").Item(0).FirstChild.Value;
                returnVal.logininfo.commoninfo.operatorId = doc.SelectNodes("data/loginInfo/commonLoginInfo/operatorId").Item(0).FirstChild.Value;
                returnVal.logininfo.commoninfo.operatorNo = doc.SelectNodes("data/loginInfo/commonLoginInfo/operatorNo").Item(0).FirstChild.Value;
                returnVal.logininfo.commoninfo.operatorCn = doc.SelectNodes("data/loginInfo/commonLoginInfo/operatorCn").Item(0).FirstChild.Value;
                returnVal.logininfo.partnerKey = doc.SelectNodes("data/loginInfo/partnerKey").Item(0).FirstChild.Value;
            }
            return returnVal;
        }

        /// <summary>
        /// Same return_code check as GetFromXml for a flatter loginInfo layout; an F reply sets
        /// only return_code and Success, with no error details.
        /// </summary>
        public static XLoginRet20 GetFromXml20(string xml)
        {
            XLoginRet20 returnVal = new XLoginRet20();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            XmlNode xnode = doc.SelectNodes("data/return_code").Item(0);
            if (xnode.FirstChild.Value == "F")
            {
                returnVal.return_code = "F";
                returnVal.Success = false;
            }
            else if (xnode.FirstChild.Value == "S")
            {
                returnVal.return_code = "S";
                returnVal.Success = true;
                returnVal.logininfo = new loginInfo20();
                returnVal.logininfo.merchantCode = doc.SelectNodes("data/loginInfo/merchantCode").Item(0).FirstChild.Value;
                returnVal.logininfo.merchantName = doc.SelectNodes("data/loginInfo/merchantName").Item(0).FirstChild.Value;
                returnVal.logininfo.merchantId = doc.SelectNodes("data/loginInfo/merchantId").Item(0).FirstChild.Value;
                returnVal.logininfo.operatorId = doc.SelectNodes("data/loginInfo/operatorId").Item(0).FirstChild.Value;
                returnVal.logininfo.operatorName = doc.SelectNodes("data/loginInfo/operatorName").Item(0).FirstChild.Value;
                returnVal.logininfo.appId = doc.SelectNodes("data/loginInfo/appId").Item(0).FirstChild.Value;
                returnVal.logininfo.role = doc.SelectNodes("data/loginInfo/role").Item(0).FirstChild.Value;
                returnVal.logininfo.key = doc.SelectNodes("data/loginInfo/key").Item(0).FirstChild.Value;
                returnVal.logininfo.loginTime = doc.SelectNodes("data/loginInfo/loginTime").Item(0).FirstChild.Value;
                returnVal.logininfo.permission = doc.SelectNodes("data/loginInfo/permission").Item(0).FirstChild.Value;
                returnVal.logininfo.code = doc.SelectNodes("data/loginInfo/code").Item(0).FirstChild.Value;
                returnVal.logininfo.msg = doc.SelectNodes("data/loginInfo/msg").Item(0).FirstChild.Value;
            }
            return returnVal;
        }

        /// <summary>
        /// 保存错误日志
        /// </summary>
        /// <param name="sErr"></param>
        public static void SetLog(string sErr)
        {
            // Only the exact empty string returns early; null passes this check.
            if (sErr == "")
            {
                return;
            }
            // Any failure creating the folder or writing the file is swallowed, so logging never
            // throws to the caller.
            try
            {
                String path = AppDomain.CurrentDomain.BaseDirectory + "\\log\\";
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }

                // The format's full-width colons survive the ':' replacement, but the cut below
                // stops before them. Removing '-' and ' ' leaves "pay" + yyyyMMdd + HH + the rest,
                // so 11 characters give "pay" plus the eight date digits and one file per day.
                String sDate = "pay" + DateTime.Now.ToString("yyyy-MM-dd HH：mm：ss：ffff").Trim().Replace("/", "").Replace(":", "")
                    .Replace(" ", "").Replace("-", "");
                String sMMdd = sDate.ToString().Substring(0, 11);
                path = path + sMMdd + ".txt";
                // Text is written as given with no newline added, so callers must include their
                // own line breaks.
                if (File.Exists(path))
                {
                    StreamWriter sw = File.AppendText(path);
                    sw.Write(sErr);
                    sw.Close();
                }
                else
                {
                    StreamWriter sw = new StreamWriter(path);
                    sw.Write(sErr);
                    sw.Close();
                }
            }
            catch
            {
            }
        }
    }
}
