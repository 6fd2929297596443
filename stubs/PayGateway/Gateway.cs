/*
 * Stand-in for the three remote payment gateways that ObdeRia talks to; no money moves. One
 * HttpListener on 127.0.0.1 keeps in memory the terminals and orders it is told of:
 *   /terminal/…, /upay/v2/…  TalbeRo_WebPay's gateway (POST JSON, "Authorization: <sn> <sign>")
 *   /caibo                   Caibo_WebPay's gateway (GET, command and sign in the query)
 *   /fubei                   the Fubei open API that stubs/FubeiOpenApiSdk posts to
 * The same rules hold for all three: a payment code has 16 to 24 digits; a charge above
 * 1000.00 yuan waits for the payer, and the next query finds it paid; a refund above 1000.00 yuan
 * is answered as still processing (Caibo, Fubei); a refund above what is left of the payment, a
 * call on an unknown order and a wrong sign are refused. A TalbeRo terminal gets a new key at each
 * checkin. TalbeRo amounts are in fen, Caibo and Fubei amounts in yuan.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Com.Fubei.OpenApi.Sdk;
using Com.Fubei.OpenApi.Sdk.Model.Api;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PayGateway
{
    public class Order
    {
        public string Sn, ClientSn, TradeNo, Subject, Operator;
        public decimal Amount, Refunded;
        public bool Waiting, Canceled;
    }

    class Refusal : Exception
    {
        public readonly string Code;
        public Refusal(string code, string message) : base(message) { Code = code; }
    }

    public class Gateway
    {
        const decimal WaitAbove = 1000m;
        readonly HttpListener listener = new HttpListener();
        readonly string vendorSn, vendorKey, caiboApp, caiboKey, fubeiAppId, fubeiSecret;
        readonly Dictionary<string, string> terminals = new Dictionary<string, string>();
        readonly List<Order> upayOrders = new List<Order>(), caiboOrders = new List<Order>(), fubeiOrders = new List<Order>();
        readonly Dictionary<string, JObject> fubeiRefunds = new Dictionary<string, JObject>();
        int next;

        public Gateway(int port, string vendorSn, string vendorKey, string caiboApp, string caiboKey, string fubeiAppId, string fubeiSecret)
        {
            this.vendorSn = vendorSn;
            this.vendorKey = vendorKey;
            this.caiboApp = caiboApp;
            this.caiboKey = caiboKey;
            this.fubeiAppId = fubeiAppId;
            this.fubeiSecret = fubeiSecret;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                string reply;
                try { reply = Answer(context.Request); }
                catch (Exception e) { reply = new JObject(new JProperty("result_code", "400"), new JProperty("error_message", e.Message)).ToString(); }
                byte[] bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        string Answer(HttpListenerRequest request)
        {
            string path = request.Url.AbsolutePath;
            if (path == "/caibo") return Caibo(request.Url.Query);
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            if (path == "/fubei") return Fubei(body);
            return Upay(path, request.Headers["Authorization"] ?? "", body);
        }

        static bool ValidCode(string code)
        {
            return code != null && Regex.IsMatch(code, "^[0-9]{16,24}$");
        }

        static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }

        /// <summary>
        /// A new order for a charge with a valid code; above the limit it waits for the payer.
        /// </summary>
        Order Charge(List<Order> orders, string code, decimal amount, string clientSn, string subject, string oper)
        {
            if (!ValidCode(code)) throw new Refusal("INVALID_BARCODE", "条码错误: " + code);
            if (amount <= 0) throw new Refusal("ILLEGAL_AMOUNT", "金额错误: " + amount);
            if (orders.Any(o => o.ClientSn == clientSn)) throw new Refusal("CLIENT_SN_CONFLICT", "订单号重复: " + clientSn);
            int n = ++next;
            Order order = new Order
            {
                Sn = "GW" + n.ToString("D8"),
                ClientSn = clientSn,
                TradeNo = "TR" + DateTime.Now.ToString("yyyyMMdd") + n.ToString("D8"),
                Amount = amount,
                Subject = subject ?? "",
                Operator = oper ?? "",
                Waiting = amount > WaitAbove
            };
            orders.Add(order);
            return order;
        }

        static Order Find(List<Order> orders, string sn, string clientSn)
        {
            Order order = orders.FirstOrDefault(o => (!string.IsNullOrEmpty(sn) && o.Sn == sn)
                || (string.IsNullOrEmpty(sn) && !string.IsNullOrEmpty(clientSn) && o.ClientSn == clientSn));
            if (order == null) throw new Refusal("UPAY_ORDER_NOT_EXIST", "订单不存在: " + (sn ?? clientSn));
            return order;
        }

        /// <summary>
        /// The payer's wait ends at the first query.
        /// </summary>
        static Order Query(List<Order> orders, string sn, string clientSn)
        {
            Order order = Find(orders, sn, clientSn);
            order.Waiting = false;
            return order;
        }

        static void Refund(Order order, decimal amount)
        {
            if (order.Waiting || order.Canceled) throw new Refusal("TRADE_NOT_EXIST", "订单未支付: " + order.Sn);
            if (amount <= 0 || amount > order.Amount - order.Refunded)
                throw new Refusal("REFUND_AMT_NOT_EQUAL_TOTAL", "退款金额超过可退金额: " + amount);
            order.Refunded += amount;
        }

        static void Cancel(Order order)
        {
            if (order.Canceled || order.Refunded > 0) throw new Refusal("CANCEL_ERROR", "订单不能撤销: " + order.Sn);
            order.Canceled = true;
        }

        #region TalbeRo_WebPay

        string Upay(string path, string authorization, string body)
        {
            try
            {
                string[] auth = authorization.Split(' ');
                string sn = auth[0], sign = auth.Length > 1 ? auth[1] : "";
                string key = path == "/terminal/activate" ? (sn == vendorSn ? vendorKey : null)
                    : terminals.TryGetValue(sn, out key) ? key : null;
                if (key == null || Md5(body + key) != sign) throw new Refusal("ILLEGAL_SIGN", "签名错误");
                JObject p = JObject.Parse(body);
                JObject biz = new JObject();
                Order order;
                switch (path)
                {
                    case "/terminal/activate":
                        if (string.IsNullOrEmpty((string)p["code"])) throw new Refusal("ACTIVATE_FAIL", "激活码错误");
                        string terminalSn = "T" + (++next).ToString("D8");
                        terminals[terminalSn] = Guid.NewGuid().ToString("N");
                        return UpayReply(new JObject(new JProperty("terminal_sn", terminalSn), new JProperty("terminal_key", terminals[terminalSn])));
                    case "/terminal/checkin":
                        terminals[sn] = Guid.NewGuid().ToString("N");
                        return UpayReply(new JObject(new JProperty("terminal_sn", sn), new JProperty("terminal_key", terminals[sn])));
                    case "/upay/v2/pay":
                        order = Charge(upayOrders, (string)p["dynamic_id"], Fen(p["total_amount"]) / 100m, (string)p["client_sn"],
                            (string)p["subject"], (string)p["operator"]);
                        biz["result_code"] = order.Waiting ? "PAY_IN_PROGRESS" : "PAY_SUCCESS";
                        break;
                    case "/upay/v2/query":
                        order = Query(upayOrders, (string)p["sn"], (string)p["client_sn"]);
                        biz["result_code"] = "SUCCESS";
                        break;
                    case "/upay/v2/refund":
                        order = Find(upayOrders, (string)p["sn"], (string)p["client_sn"]);
                        Refund(order, Fen(p["refund_amount"]) / 100m);
                        biz["result_code"] = "REFUND_SUCCESS";
                        break;
                    case "/upay/v2/cancel":
                        order = Find(upayOrders, (string)p["sn"], (string)p["client_sn"]);
                        Cancel(order);
                        biz["result_code"] = "CANCEL_SUCCESS";
                        break;
                    default:
                        throw new Refusal("ILLEGAL_REQUEST", "未知接口: " + path);
                }
                biz["data"] = new JObject(
                    new JProperty("sn", order.Sn),
                    new JProperty("client_sn", order.ClientSn),
                    new JProperty("trade_no", order.TradeNo),
                    new JProperty("status", order.Waiting ? "IN_PROG" : "SUCCESS"),
                    new JProperty("order_status", order.Canceled ? "CANCELED" : order.Waiting ? "CREATED"
                        : order.Refunded == 0 ? "PAID" : order.Refunded == order.Amount ? "REFUNDED" : "PARTIAL_REFUNDED"),
                    new JProperty("total_amount", ((long)(order.Amount * 100)).ToString()),
                    new JProperty("net_amount", ((long)((order.Amount - order.Refunded) * 100)).ToString()),
                    new JProperty("subject", order.Subject),
                    new JProperty("operator", order.Operator));
                return UpayReply(biz);
            }
            catch (Refusal r)
            {
                return new JObject(new JProperty("result_code", "400"), new JProperty("error_code", r.Code),
                    new JProperty("error_message", r.Message)).ToString();
            }
        }

        static long Fen(JToken amount)
        {
            long fen;
            if (!long.TryParse((string)amount, out fen)) throw new Refusal("ILLEGAL_AMOUNT", "金额错误: " + amount);
            return fen;
        }

        static string UpayReply(JObject biz)
        {
            return new JObject(new JProperty("result_code", "200"), new JProperty("biz_response", biz)).ToString();
        }

        #endregion

        #region Caibo_WebPay

        string Caibo(string query)
        {
            var p = new Dictionary<string, string>();
            foreach (string pair in query.TrimStart('?').Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0) p[pair.Substring(0, eq)] = Uri.UnescapeDataString(pair.Substring(eq + 1));
            }
            string command = p.ContainsKey("command") ? p["command"] : "";
            try
            {
                StringBuilder signed = new StringBuilder();
                foreach (var kvp in p.Where(k => k.Key != "sign" && k.Value != "").OrderBy(k => k.Key))
                    signed.Append(kvp.Key + "=" + kvp.Value + "&");
                if (Get(p, "app") != caiboApp || Md5(signed + "key=" + caiboKey) != Get(p, "sign"))
                    throw new Refusal("", "签名错误");
                string orderNo = Get(p, "local_order_no"), cbNo = Get(p, "cb_order_no");
                Order order;
                JObject data = new JObject();
                switch (command)
                {
                    case "open.api.barcode":
                        decimal amount;
                        if (!decimal.TryParse(Get(p, "amount"), out amount)) throw new Refusal("", "金额错误");
                        order = Charge(caiboOrders, Get(p, "barcode"), amount, orderNo, Get(p, "subject"), Get(p, "operator_id"));
                        break;
                    case "open.api.query":
                        order = Query(caiboOrders, cbNo, orderNo);
                        break;
                    case "open.api.refund":
                        order = Find(caiboOrders, cbNo, orderNo);
                        data["refund_status"] = order.Amount - order.Refunded > WaitAbove ? "REFUNDING" : "REFUND_SUC";
                        Refund(order, order.Amount - order.Refunded);
                        data["local_refund_no"] = Get(p, "local_refund_no");
                        break;
                    case "open.api.reverse":
                        order = Find(caiboOrders, cbNo, orderNo);
                        Cancel(order);
                        break;
                    default:
                        throw new Refusal("", "未知命令: " + command);
                }
                data["order_status"] = order.Canceled ? "REVERSED" : order.Waiting ? "WAIT_PAY" : order.Refunded > 0 ? "ALL_REFUND" : "PAY_SUC";
                data["cb_order_no"] = order.Sn;
                data["local_order_no"] = order.ClientSn;
                data["out_order_no"] = order.TradeNo;
                data["total_amount"] = order.Amount.ToString("0.00");
                data["subject"] = order.Subject;
                return CaiboReply(true, "", data);
            }
            catch (Refusal r)
            {
                JObject data = command == "open.api.barcode"
                    ? new JObject(new JProperty("order_status", "PAY_FAIL"), new JProperty("cb_order_no", "")) : new JObject();
                return CaiboReply(false, r.Message, data);
            }
        }

        static string Get(Dictionary<string, string> p, string name)
        {
            string value;
            return p.TryGetValue(name, out value) ? value : "";
        }

        static string CaiboReply(bool success, string message, JObject data)
        {
            return new JObject(
                new JProperty("result", new JObject(new JProperty("success", success), new JProperty("error_msg", message))),
                new JProperty("data", data)).ToString();
        }

        #endregion

        #region Fubei

        string Fubei(string body)
        {
            try
            {
                ApiRequest request = JsonConvert.DeserializeObject<ApiRequest>(body);
                if (request.AppId != fubeiAppId || FubeiOpenApiSdk.Sign(request, fubeiSecret) != request.Sign)
                    throw new Refusal("", "签名错误");
                JObject p = JObject.Parse(request.BizContent);
                JObject data = new JObject();
                Order order;
                switch (request.Method)
                {
                    case "fbpay.order.pay":
                        order = Charge(fubeiOrders, (string)p["auth_code"], (decimal)p["total_amount"], (string)p["merchant_order_sn"], "", "");
                        data["store_id"] = p["store_id"];
                        break;
                    case "fbpay.order.query":
                        order = Query(fubeiOrders, null, (string)p["merchant_order_sn"]);
                        break;
                    case "fbpay.order.refund":
                        order = Find(fubeiOrders, null, (string)p["merchant_order_sn"]);
                        string refundSn = (string)p["merchant_refund_sn"];
                        if (string.IsNullOrEmpty(refundSn) || fubeiRefunds.ContainsKey(refundSn)) throw new Refusal("", "退款单号错误: " + refundSn);
                        decimal amount = (decimal)p["refund_amount"];
                        Refund(order, amount);
                        fubeiRefunds[refundSn] = data;
                        data["merchant_refund_sn"] = refundSn;
                        data["refund_amount"] = amount;
                        data["refund_status"] = amount > WaitAbove ? "REFUND_PROCESSING" : "REFUND_SUCCESS";
                        break;
                    case "fbpay.order.refund.query":
                        JObject refund;
                        if (!fubeiRefunds.TryGetValue((string)p["merchant_refund_sn"] ?? "", out refund))
                            throw new Refusal("", "退款不存在: " + p["merchant_refund_sn"]);
                        refund["refund_status"] = "REFUND_SUCCESS";
                        return FubeiReply(200, "success", refund);
                    default:
                        throw new Refusal("", "未知接口: " + request.Method);
                }
                data["order_sn"] = order.Sn;
                data["merchant_order_sn"] = order.ClientSn;
                data["order_status"] = order.Waiting ? "USERPAYING" : order.Refunded > 0 ? "REFUND" : "SUCCESS";
                data["total_amount"] = order.Amount;
                return FubeiReply(200, "success", data);
            }
            catch (Refusal r)
            {
                return FubeiReply(400, r.Message, null);
            }
        }

        static string FubeiReply(int code, string message, JObject data)
        {
            return new JObject(new JProperty("result_code", code), new JProperty("result_message", message), new JProperty("data", data)).ToString();
        }

        #endregion
    }
}
