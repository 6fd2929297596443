/*
 * Wraps a native cashier library's login, barcode payment, order query and refund entry points,
 * each of which takes a UTF-8 XML request and writes its XML reply into a 2048-byte buffer. Start
 * must run first: it stores the parsed login, whose Success flag gates PayCreate, QueryCreate and
 * RefundCreate and whose values each of them copies into its request. PayCreate keeps its request
 * for the timer-driven status poll. RefundCreate runs QueryCreate first and takes the refund
 * amount from that query's reply. Replies are deserialized, flagged successful by their return
 * code (payment also by order status) and handed back with the raw XML attached.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Timers;
using System.Security;

namespace ObdeRia
{
    public class XLFObdeRia
    {
        #region  字段

        #region dll封装

        //收银机登录接口
        [DllImport("LianFuTongClient.dll", EntryPoint = "LFT_Login", CharSet = CharSet.Ansi)]
        static extern int LFT_Login(Byte[] sInputXml, Byte[] pRetXml);

        //条码支付调用接口
        [DllImport("LianFuTongClient.dll", EntryPoint = "Payment")]
        static extern int Payment(Byte[] sInputXml, Byte[] pRetXml);

        //订单查询接口
        [DllImport("LianFuTongClient.dll", EntryPoint = "LFT_PayCheck")]
        static extern int LFT_PayCheck(Byte[] sInputXml, Byte[] pRetXml);

        //退款申请调用接口
        [DllImport("LianFuTongClient.dll", EntryPoint = "RefundmentS")]
        static extern int RefundmentS(Byte[] sInputXml, Byte[] pRetXml);
        #endregion

        private PayReq payreq = null;

        /// <summary>
        /// Request from the latest PayCreate call; the poll handler reads its outTradeNo, so
        /// PayCreate must run before the timer fires.
        /// </summary>
        private PayReq20 payreq20 = null;

        /// <summary>
        /// Counts timer ticks since the last PayCreate, which resets it to 0; the tenth tick stops
        /// the timer.
        /// </summary>
        private int timeCount = 0;


        #region  账号/密码
        ///<summary>
        ///用户名
        ///</summary>
        public string Username { get; private set; }
        ///<summary>
        ///公司密码(收单需提供,一般为8位，如果为SHA1请加上公司密码后转成20位。
        ///</summary>
        public string Password { get; private set; }
        #endregion




        #region 返回XML解析相关参数
        /// <summary>
        /// 交易返回结果
        /// </summary>
        public PayRet payResults { get; set; }
        /// <summary>
        /// 交易返回结果(支付宝支持版本)
        /// </summary>
        public PayRet20 payResults20 { get; set; }

        /// <summary>
        /// 订单查询返回结果
        /// </summary>
        public PayCheckRet QueryResults { get; set; }

        /// <summary>
        /// 订单查询返回结果(支付宝支持版本)
        /// </summary>
        public PayCheckRet20 QueryResults20 { get; set; }

        /// <summary>
        /// 退款请求返回结果
        /// </summary>
        public RefundRet RefundResults { get; set; }

        /// <summary>
        ///  退款请求返回结果(支付宝支持版本)
        /// </summary>
        public RefundRet20 RefundResults20 { get; set; }

        /// <summary>
        /// 退款审批返回结果
        /// </summary>
        public ApprovalRet approvalResults { get; set; }


        /// <summary>
        /// Parsed login reply stored by Start; it is null until Start has parsed one, and every
        /// request method checks it and its Success flag before doing anything else.
        /// </summary>
        private XLoginRet20 loginRet20 { get; set; }          //登陆返回信息(支付宝支持版本)

        private XLoginRet loginRet { get; set; }          //登陆返回信息

        /// <summary>
        /// 订单轮询计时器
        /// </summary>
        public System.Timers.Timer timer { get; set; }

        #endregion

        #endregion
        /// <summary>
        /// 构造支付类
        /// </summary>
        public XLFObdeRia()
        {
            loginRet = null;
            // The interval is in milliseconds, so once the timer is started, 3000 gives one poll
            // every 3 seconds.
            timer = new System.Timers.Timer(3000);//实例化实例
            timer.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed);//订阅每3秒发生的事件


        }

        /// <summary>
        /// 轮询订单查询支付状态,默认3秒轮询一次
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void timer_Elapsed(object sender, System.EventArgs e)
        {
            // The tenth tick stops the timer but still runs its query, so ten ticks 3000 ms apart
            // give about 30 seconds of polling.
            timeCount++;
            if (timeCount >= 10)//轮询等待10次后停止
            {
                timer.Stop();
            }


            Result result = new Result();


            // The outcome comes back through result, and its codes are copied onto QueryResults so
            // that readers of that property see the latest poll's outcome.
            QueryCreate(payreq20.outTradeNo, out result);

            QueryResults.err_code = result.err_code;
            QueryResults.err_msg = result.err_msg;
            QueryResults.return_code = result.return_code;
        }

        /// <summary>
        /// Stores the credentials that Start sends; the chained constructor sets up the poll timer
        /// first.
        /// </summary>
        public XLFObdeRia(string username, string password)
            : this()
        {
            this.Username = username;
            this.Password = password;
        }

        /// <summary>
        /// 收银机登录
        /// </summary>
        public void Start()
        {
            try
            {
                string InputXmlPas = "";
                #region 生成Input XML
                // SecurityElement.Escape turns characters such as <, > and & in the credentials
                // into entities, so they stay inside their elements and the login document keeps
                // its structure.
                InputXmlPas = "<?xml version=\"1.0\" encoding=\"utf-8\"?><data> <loginName>" + SecurityElement.Escape(Username) + "</loginName> <password>" + SecurityElement.Escape(Password) + "</password> <appType>1</appType></data>";
                #endregion

                string RetXml = "";
                #region 收银机登录
                // Encodes the request as UTF-8 to match the encoding declared in its XML header.
                System.Text.Encoding ecpay = System.Text.Encoding.GetEncoding("utf-8");
                Byte[] InputXml = ecpay.GetBytes(InputXmlPas);
                // The native call writes into this buffer owned by the caller, so a reply must fit
                // in 2048 bytes; all 2048 bytes are then decoded into RetXml.
                Byte[] RetXmlPas = new Byte[2048];
                int ret = LFT_Login(InputXml, RetXmlPas);
                RetXml = System.Text.Encoding.UTF8.GetString(RetXmlPas);
                #endregion


                #region Login解析返回XML
                // The reply is parsed before the return code is looked at, so loginRet20 can be
                // set even when the login call reports failure.
                this.loginRet20 = Comm.GetFromXml20(RetXml);
                // A return of 0 from LFT_Login marks the parsed login as failed, so later calls
                // answer 还未登录; the null check covers GetFromXml20 having returned null.
                if (ret == 0 && loginRet20 != null)
                {
                    loginRet20.Success = false;
                }
                #endregion
            }
            catch (Exception ex)
            {

                throw ex;
            }


        }

        /// <summary>
        /// 交易创建接口
        /// </summary>
        /// <returns>交易创建返回结果</returns>
        public bool PayCreate(PayReq20 param, out Result Result)
        {
            try
            {
                // An out parameter must be assigned on every return path, so Result is set at once
                // to cover the early not-logged-in exit.
                Result = new Result();
                this.payResults20 = new PayRet20();

                // Stored before the login check, so the poll timer queries this order's outTradeNo
                // even if the payment is refused.
                this.payreq20 = param;

                if (loginRet20 == null || !this.loginRet20.Success)
                {
                    Result.err_msg = "还未登录";
                    Result.Success = false;
                    return false;
                }

                //参数实例化

                param.setValue(this.loginRet20);//把返回的实体值赋给请求
                // Validation runs after setValue, so the fields copied from the login reply count
                // toward it; if validation fails, its result goes back as Result and no native
                // call is made.
                this.payResults = param.Valid();//请求字段验证
                if (!payResults.Success)
                {
                    Result = payResults;
                    return false;
                }

                this.payResults20 = new PayRet20();

                string InputXmlPas = "";


                string RetXml = "";

                InputXmlPas = param.ToXml();
                System.Text.Encoding ecpay = System.Text.Encoding.GetEncoding("utf-8");
                Byte[] InputXml = ecpay.GetBytes(InputXmlPas);
                Byte[] RetXmlPas = new Byte[2048];
                int ret = Payment(InputXml, RetXmlPas);
                RetXml = System.Text.Encoding.UTF8.GetString(RetXmlPas);

                #region 条码支付返回XML解析
                //当交易失败时候返回的是一个不带orderInfo和return_code节点的，这时候将结果反序列化为PayRet20会报错（缺少节点）
                //为解决这个报错，直接将返回的东西直接转为PayRet20的子类PayRetFailed20，这样就不缺少字段了，方便后续判断支付是否成功

                if (RetXml.IndexOf("err_code") > 0)
                    this.payResults20 = Tool.DeserializeToObject<PayRetFailed20>(RetXml);
                else
                    this.payResults20 = Tool.DeserializeToObject<PayRet20>(RetXml);


                // Success needs both return code "S" and order status "SUCCESS"; with any other
                // pair, Success stays as the deserialized object has it.
                if (payResults20.return_code.Equals("S") && payResults20.orderInfo.order.orderStatus.Equals("SUCCESS"))
                    payResults20.Success = true;
                #endregion

                // Restarts the poll count, so a later run of the timer gets its full ten ticks for
                // this order.
                timeCount = 0;

                // The caller receives the same object that payResults20 holds, with the reply XML
                // as received attached.
                Result = payResults20;
                Result.xml = RetXml;
                return payResults20.Success;
            }
            catch (Exception ex)
            {

                throw ex;
            }


        }

        /// <summary>
        /// 查询创建
        /// </summary>
        /// <returns>查询创建返回结果</returns>
        public bool QueryCreate(string OrderNo, out Result Result)
        {
            try
            {
                Result = new Result();
                this.QueryResults = new PayCheckRet();



                if (loginRet20 == null || !this.loginRet20.Success)
                {
                    Result.err_msg = "还未登录";
                    Result.Success = false;
                    return false;
                }

                // The query request is built from the login values and the order number; a caller
                // passes only the number.
                PayCheckReq20 param = new PayCheckReq20();

                param.setValue(this.loginRet20);//把返回的实体值赋给请求

                param.outTradeNo = OrderNo;

                // If validation fails, the method returns before the native call and leaves
                // QueryResults20 as it was.
                this.QueryResults = param.Valid();
                if (!QueryResults.Success)
                {
                    Result = QueryResults;
                    return false;
                }

                this.QueryResults20 = new PayCheckRet20();

                string InputXmlPas = "";


                #region 收银机查询交易

                InputXmlPas = param.ToXml();

                string RetXml = "";
                System.Text.Encoding ecpay = System.Text.Encoding.GetEncoding("utf-8");
                Byte[] InputXml = ecpay.GetBytes(InputXmlPas);
                Byte[] RetXmlPas = new Byte[2048];
                int ret = LFT_PayCheck(InputXml, RetXmlPas);
                RetXml = System.Text.Encoding.UTF8.GetString(RetXmlPas);


                #endregion

                #region 订单查询返回XML解析

                // The reply is read as PayCheckRet20 whatever it contains; RefundCreate later
                // reads orderInfo.receiptAmount from this object.
                this.QueryResults20 = Tool.DeserializeToObject<PayCheckRet20>(RetXml);

                // Return code "S" alone marks the query successful; the order's own status is not
                // part of this test.
                if (QueryResults20.return_code.Equals("S"))
                    QueryResults20.Success = true;


                #endregion

                Result = QueryResults20;
                Result.xml = RetXml;
                return QueryResults20.Success;
            }
            catch (Exception ex)
            {

                throw ex;
            }

        }

        /// <summary>
        /// 退款请求创建接口
        /// </summary>
        /// <returns>退款请求创建返回结果</returns>
        public bool RefundCreate(string orderNo, string Remark, out PayResult Result)
        {
            try
            {
                // QueryCreate must succeed first, because its reply in QueryResults20 supplies the
                // refund amount; a failed query's result is passed back as is.
                ObdeRia.Result ret = new ObdeRia.Result();
                if (!QueryCreate(orderNo, out ret))//退款之前先查询下订单
                {
                    Result = ret;
                    return false;//查询失败，退出
                }

                Result = new ObdeRia.Result();
                this.RefundResults = new RefundRet();

                if (loginRet20 == null || !this.loginRet20.Success)
                {
                    Result.Error_Text = "还未登录";
                    Result.isSuccess = false;
                    return false;
                }

                RefundReq20 param = new RefundReq20();

                param.setValue(this.loginRet20);//把返回的实体值赋给请求

                param.outTradeNo = orderNo;
                // The refund number is the order number plus "R", so order A100 gives refund A100R
                // and each order yields one refund number.
                param.refundNo = orderNo + "R";

                #region 获取交易金额

                // Refunds the full received amount from the query just made, so this method cannot
                // request a partial amount.
                param.refundAmount = this.QueryResults20.orderInfo.receiptAmount;




                #endregion


                RefundResults = param.Valid();
                if (!RefundResults.Success)
                {
                    Result = (ObdeRia.Result)RefundResults;
                    return false;
                }

                this.RefundResults20 = new RefundRet20();

                string InputXmlPas = "";


                #region 收银机查询交易

                InputXmlPas = param.ToXml();

                string RetXml = "";
                System.Text.Encoding ecpay = System.Text.Encoding.GetEncoding("utf-8");
                Byte[] InputXml = ecpay.GetBytes(InputXmlPas);
                Byte[] RetXmlPas = new Byte[2048];
                int refundRet = RefundmentS(InputXml, RetXmlPas);
                RetXml = System.Text.Encoding.UTF8.GetString(RetXmlPas);
                #endregion

                #region 退款请求创建返回XML解析

                this.RefundResults20 = Tool.DeserializeToObject<RefundRet20>(RetXml);

                if (RefundResults20.return_code.Equals("S"))
                    RefundResults20.Success = true;

                #endregion


                // The refund reply goes into ret and then into Result, with the raw XML attached.
                ret = RefundResults20;
                ret.xml = RetXml;

                Result = ret;
                return RefundResults20.Success;
            }
            catch (Exception ex)
            {

                throw ex;
            }

        }
    }
}
