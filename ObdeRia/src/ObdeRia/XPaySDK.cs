/*
 * Drives a native cashier library through login, barcode payment, order query, refund request and
 * refund approval, exchanging UTF-8 XML with each entry point through a 2048-byte reply buffer.
 * Start logs in and keeps the parsed reply. Each other call first requires that reply to exist and
 * be successful, copies its values into the request with setValue and validates the request before
 * any native call. Each reply is deserialized into the matching result type, flagged successful on
 * return code "S" (payment also needs order status "0"), kept on a public property and returned
 * with its raw XML. A 3-second timer can poll the status of the last paid order.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Timers;
using System.Runtime;
using System.Security;

namespace ObdeRia
{
    /// <summary>
    /// 支付类
    /// </summary>
    public class XPaySDK
    {
        #region  字段

        #region dll封装

        //收银机登录接口
        [DllImport("CashClient32.dll", EntryPoint = "XJL_Login", CharSet = CharSet.Ansi)]
        static extern int XJL_Login(Byte[] sInputXml, Byte[] pRetXml);

        //条码支付调用接口
        [DllImport("CashClient32.dll", EntryPoint = "Payment")]
        static extern int Payment(Byte[] sInputXml, Byte[] pRetXml);

        //订单查询接口
        [DllImport("CashClient32.dll", EntryPoint = "XJL_PayCheck")]
        static extern int XJL_PayCheck(Byte[] sInputXml, Byte[] pRetXml);

        //退款申请调用接口
        [DllImport("CashClient32.dll", EntryPoint = "XJL_RefundRequest")]
        static extern int XJL_RefundRequest(Byte[] sInputXml, Byte[] pRetXml);

        //退款审核调用接口
        [DllImport("CashClient32.dll", EntryPoint = "XJL_RefundApproval")]
        static extern int XJL_RefundApproval(Byte[] sInputXml, Byte[] pRetXml);
        #endregion

        /// <summary>
        /// Request from the latest PayCreate; the poll handler queries its orderNo, so PayCreate
        /// must run before the timer fires.
        /// </summary>
        private PayReq payreq = null;

        /// <summary>
        /// Ticks since the last PayCreate, which resets it; reaching 10 stops the timer.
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
        /// 订单查询返回结果
        /// </summary>
        public PayCheckRet QueryResults { get; set; }

        /// <summary>
        /// 退款请求返回结果
        /// </summary>
        public RefundRet RefundResults { get; set; }

        /// <summary>
        /// 退款审核返回结果
        /// </summary>
        public ApprovalRet approvalResults { get; set; }

        /// <summary>
        /// Parsed login reply, null until Start runs; its Success flag decides whether any other
        /// call proceeds.
        /// </summary>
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
        public XPaySDK()
        {
            loginRet = null;
            // 3000 ms between ticks.
            timer = new System.Timers.Timer(3000);//实例化实例
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the poll's query runs
            // alongside whatever thread is using this object.
            timer.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed);//订阅每3秒发生的事件


        }

        /// <summary>
        /// 轮询订单查询支付状态,默认3秒轮询一次
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void timer_Elapsed(object sender, System.EventArgs e)
        {
            // The tenth tick stops the timer and still queries, giving ten polls about 3 s apart,
            // roughly 30 s in all.
            timeCount++;
            if (timeCount >= 10)//轮询等待10次后停止
            {
                timer.Stop();
            }


            Result result = new Result();


            // Only the codes are copied onto QueryResults; if the query got as far as the native
            // call, QueryCreate has already replaced that property with the parsed reply.
            QueryCreate(payreq.orderNo, out result);

            QueryResults.err_code = result.err_code;
            QueryResults.err_msg = result.err_msg;
            QueryResults.return_code = result.return_code;
        }

        /// <summary>
        /// Credentials saved for Start; this() creates the timer first.
        /// </summary>
        public XPaySDK(string username, string password) : this()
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
                // SecurityElement.Escape turns characters such as <, > and & into entities, so the
                // credentials stay inside their elements.
                InputXmlPas = "<?xml version=\"1.0\" encoding=\"utf-8\"?><data> <loginName>" + SecurityElement.Escape(Username) + "</loginName> <password>" + SecurityElement.Escape(Password) + "</password> <appType>1</appType></data>";
                #endregion

                string RetXml = "";
                #region 收银机登录
                System.Text.Encoding ecpay = System.Text.Encoding.GetEncoding("utf-8");
                Byte[] InputXml = ecpay.GetBytes(InputXmlPas);
                // Reply buffer owned by this method; the native side writes into it, and all 2048
                // bytes are decoded into RetXml.
                Byte[] RetXmlPas = new Byte[2048];
                int ret = XJL_Login(InputXml, RetXmlPas);
                RetXml = System.Text.Encoding.UTF8.GetString(RetXmlPas);
                #endregion


                #region Login解析返回XML
                // Comm.GetFromXml builds the login record from the reply before the return code is
                // checked.
                this.loginRet = Comm.GetFromXml(RetXml);
                // A return of 0 from XJL_Login marks the login as failed, so later calls stop at
                // 还未登录; this line relies on GetFromXml having returned an object.
                if (ret == 0)
                {
                    loginRet.Success = false;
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
        public bool PayCreate(PayReq param, out Result Result)
        {
            try
            {
                // The out parameter is set first so that each early return below has a value.
                Result = new Result();
                this.payResults = new PayRet();

                // Saved before the login check, so even a refused payment becomes the order that
                // the timer polls.
                this.payreq = param;

                if (loginRet == null || !this.loginRet.Success)
                {
                    Result.err_msg = "还未登录";
                    Result.Success = false;
                    return false;
                }

                //参数实例化
                
                param.setValue(this.loginRet);//把返回的实体值赋给请求
                // Validation runs after the login values are copied in; if it fails, its result
                // goes back as Result without reaching the native library.
                this.payResults = param.Valid();//请求字段验证
                if (!payResults.Success)
                {
                    Result = payResults;
                    return false;
                }

                this.payResults = new PayRet();

                string InputXmlPas = "";


                string RetXml = "";

                InputXmlPas = param.ToXml();
                System.Text.Encoding ecpay = System.Text.Encoding.GetEncoding("utf-8");
                Byte[] InputXml = ecpay.GetBytes(InputXmlPas);
                Byte[] RetXmlPas = new Byte[2048];
                int ret = Payment(InputXml, RetXmlPas);
                RetXml = System.Text.Encoding.UTF8.GetString(RetXmlPas);

                #region 条码支付返回XML解析
                // The reply is read as PayRet whatever it contains.
                this.payResults = Tool.DeserializeToObject<PayRet>(RetXml);
                // Success requires return code "S" together with order status "0"; only that pair
                // sets it.
                if (payResults.return_code.Equals("S") && payResults.orderInfo.order.status.Equals("0"))
                    payResults.Success = true;
                #endregion

                // Resets the poll count for the new order.
                timeCount = 0;

                // The caller gets the same object that payResults holds, with the raw reply XML
                // added.
                Result = payResults;
                Result.xml = RetXml;
                return payResults.Success;
            }
            catch (Exception ex)
            {

                throw ex;
            }


        }

        /// <summary>
        /// 查询创建接口
        /// </summary>
        /// <returns>查询创建返回结果</returns>
        public bool QueryCreate(string OrderNo, out Result Result)
        {
            try
            {
                Result = new Result();
                this.QueryResults = new PayCheckRet();

                if (loginRet == null || !this.loginRet.Success)
                {
                    Result.err_msg = "还未登录";
                    Result.Success = false;
                    return false;
                }

                PayCheckReq param = new PayCheckReq();

                param.setValue(this.loginRet);//把返回的实体值赋给请求

                // Only the order number comes from the caller; the rest of the request comes from
                // the login record.
                param.orderNo = OrderNo;

                // If validation fails, its result is stored in QueryResults and returned without a
                // native call.
                this.QueryResults = param.Valid();
                if (!QueryResults.Success)
                {
                    Result = QueryResults;
                    return false;
                }

                this.QueryResults = new PayCheckRet();

                string InputXmlPas = "";


                #region 收银机查询交易

                InputXmlPas = param.ToXml();

                string RetXml = "";
                System.Text.Encoding ecpay = System.Text.Encoding.GetEncoding("utf-8");
                Byte[] InputXml = ecpay.GetBytes(InputXmlPas);
                Byte[] RetXmlPas = new Byte[2048];
                int ret = XJL_PayCheck(InputXml, RetXmlPas);
                RetXml = System.Text.Encoding.UTF8.GetString(RetXmlPas);


                #endregion

                #region 订单查询返回XML解析

                // The parsed reply replaces QueryResults; the poll handler then writes the codes
                // onto this object.
                this.QueryResults = Tool.DeserializeToObject<PayCheckRet>(RetXml);

                // Return code "S" marks the query itself as successful, whatever the order's
                // status is.
                if (QueryResults.return_code.Equals("S"))
                    QueryResults.Success = true;


                #endregion

                Result = QueryResults;
                Result.xml = RetXml;
                return QueryResults.Success;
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
        public bool RefundCreate(string orderNo, string Remark, out Result Result)
        {
            try
            {
                Result = new Result();
                this.RefundResults = new RefundRet();

                if (loginRet == null || !this.loginRet.Success)
                {
                    Result.err_msg = "还未登录";
                    Result.Success = false;
                    return false;
                }

                RefundReq param = new RefundReq();

                param.setValue(this.loginRet);//把返回的实体值赋给请求

                // No query runs first; the order number and the remark, sent as rmk, are the only
                // inputs the caller supplies.
                param.orderNo = orderNo;
                param.rmk = Remark;


                this.RefundResults = param.Valid();
                if (!RefundResults.Success)
                {
                    Result = RefundResults;
                    return false;
                }

                this.RefundResults = new RefundRet();

                string InputXmlPas = "";


                #region 收银机查询交易

                InputXmlPas = param.ToXml();

                string RetXml = "";
                System.Text.Encoding ecpay = System.Text.Encoding.GetEncoding("utf-8");
                Byte[] InputXml = ecpay.GetBytes(InputXmlPas);
                Byte[] RetXmlPas = new Byte[2048];
                int ret = XJL_RefundRequest(InputXml, RetXmlPas);
                RetXml = System.Text.Encoding.UTF8.GetString(RetXmlPas);
                #endregion

                #region 退款请求创建返回XML解析

                // The parsed reply replaces the validation result held in RefundResults.
                this.RefundResults = Tool.DeserializeToObject<RefundRet>(RetXml);

                // Success here means the refund request came back with return code "S"; approval
                // is the separate RefundApproval step.
                if (RefundResults.return_code.Equals("S"))
                    RefundResults.Success = true;

                #endregion

                Result = RefundResults;
                Result.xml = RetXml;
                return RefundResults.Success;
            }
            catch (Exception ex)
            {

                throw ex;
            }

        }

        /// <summary>
        /// 退款审核创建接口
        /// </summary>
        /// <returns>退款审核创建返回结果</returns>
        public bool RefundApproval(ApprovalReq approvalReq, out Result Result)
        {
            try
            {
                Result = new Result();
                this.approvalResults = new ApprovalRet();

                if (loginRet == null || !this.loginRet.Success)
                {
                    Result.err_msg = "还未登录";
                    Result.Success = false;
                    return false;
                }
                // The caller builds approvalReq, and this method adds the login values to it
                // before validating.
                approvalReq.setValue(this.loginRet);//把返回的实体值赋给请求

                this.approvalResults = new ApprovalRet();

                this.approvalResults = approvalReq.Valid();

                if (!approvalResults.Success)
                {
                    Result = approvalResults;
                    return false;
                }

                string InputXmlPas = "";



                InputXmlPas = approvalReq.ToXml();

                string RetXml = "";
                System.Text.Encoding ecpay = System.Text.Encoding.GetEncoding("utf-8");
                Byte[] InputXml = ecpay.GetBytes(InputXmlPas);
                Byte[] RetXmlPas = new Byte[2048];
                int ret = XJL_RefundApproval(InputXml, RetXmlPas);
                RetXml = System.Text.Encoding.UTF8.GetString(RetXmlPas);


                // The reply is parsed as ApprovalRet and stored in approvalResults, replacing the
                // validation result.
                this.approvalResults = Tool.DeserializeToObject<ApprovalRet>(RetXml);

                // Only return code "S" sets Success.
                if (approvalResults.return_code.Equals("S"))
                    approvalResults.Success = true;

                // As with the other calls, the result goes back with the raw reply XML attached.
                Result = approvalResults;
                Result.xml = RetXml;
                return approvalResults.Success;

            }
            catch (Exception ex)
            {

                throw ex;
            }
        }
    }
}
