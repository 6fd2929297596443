/*
 * Builds a refund-approval request. Its fields are filled by hand or from a login result through
 * setValue, checked by Valid, and serialized by ToXml into a flat UTF-8 XML document under a data
 * root. The constructor that takes XLoginRet only calls setValue, so it sets just the
 * login-derived fields: store, security code, department and cashier. Account, password and the
 * two order numbers must still be assigned before Valid will pass. Valid stops at the first
 * missing field, and ToXml escapes each written value with SecurityElement.Escape so that
 * characters such as < and & cannot break the markup.
 */
using System.Security;

namespace ObdeRia
{
    public class ApprovalReq
    {
        private string _codeName;
        /// <summary>
        /// 字段描述： 门店号
        /// </summary>
        public string codeName { get => _codeName; set => _codeName = value; }
        private string _partnerKey;
        /// <summary>
        /// 字段描述： 降级认证查询到的安全码。（如果登录了可以留空）
        /// </summary>
        public string partnerKey { get => _partnerKey; set => _partnerKey = value; }
        private string _account;
        /// <summary>
        /// 字段描述：账号
        /// </summary>
        public string account { get => _account; set => _account = value; }
        private string _password;
        /// <summary>
        /// 字段描述：密码
        /// </summary>
        public string password { get => _password; set => _password = value; }
        private string _departId;
        /// <summary>
        /// 字段描述：部门ID（如果登录了可以留空）
        /// </summary>
        public string departId { get => _departId; set => _departId = value; }
        private string _operatorNo;
        /// <summary>
        /// 字段描述：收银员编号（如果登录了可以留空）
        /// </summary>
        public string operatorNo { get => _operatorNo; set => _operatorNo = value; }
        private string _operatorCn;
        /// <summary>
        /// 字段描述：收银员名称（如果登录了可以留空）
        /// </summary>
        public string operatorCn { get => _operatorCn; set => _operatorCn = value; }
        private string _oldOrderNo;
        /// <summary>
        /// 字段描述：原支付订单编号
        /// </summary>
        public string oldOrderNo { get => _oldOrderNo; set => _oldOrderNo = value; }
        private string _newOrderNo;
        /// <summary>
        /// 字段描述：退款订单编号
        /// </summary>
        public string newOrderNo { get => _newOrderNo; set => _newOrderNo = value; }
        /// <summary>
        /// Amount in fen kept as a string, so "1250" stands for 12.50 yuan; nothing in this class
        /// parses it as a number.
        /// </summary>
        private string _backRealAmt;
        /// <summary>
        /// 字段描述：退款单实际退款金额,单位"分"
        /// 该值主要用于中行卡支付。
        /// 而富贝支付中行卡的退款，第三方收到的微信支付宝等资金并未退回。作退款通知时要根据情况处理
        /// </summary>
        public string backRealAmt { get => _backRealAmt; set => _backRealAmt = value; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public ApprovalReq()
        {
        }
        /// <summary>
        /// 构造函数，在登录成功后可用
        /// </summary>
        /// <param name="LoginRet">登录成功后，返回的登录信息</param>
        public ApprovalReq(XLoginRet LoginRet)
        {
            setValue(LoginRet);
        }
        /// <summary>
        /// 设置登录相关参数
        /// </summary>
        /// <param name="LoginRet">登录成功后，返回的登录信息</param>
        public void setValue(XLoginRet LoginRet)
        {
            // Returns without touching any field when the login carried no logininfo, so values
            // set earlier survive. LoginRet itself must be non-null, and when logininfo is present
            // its commoninfo is dereferenced and must be non-null too.
            if (LoginRet.logininfo == null)
                return;
            // The store code sent as codeName comes from the department number, while departId
            // receives the separate department ID.
            this.codeName = LoginRet.logininfo.commoninfo.departmentNo;
            // partnerKey is the field Valid treats as proof of login, so a login result without it
            // still leaves the request failing Valid.
            this.partnerKey = LoginRet.logininfo.partnerKey;
            this.departId = LoginRet.logininfo.commoninfo.departmentId;
            this.operatorNo = LoginRet.logininfo.commoninfo.operatorNo;
            this.operatorCn = LoginRet.logininfo.commoninfo.operatorCn;
        }
        /// <summary>
        /// 将参数转成Xml
        /// </summary>
        /// <returns>xml字符串</returns>
        public string ToXml()
        {
            // Elements are written in a fixed order by string concatenation. For a null property,
            // SecurityElement.Escape returns null, which concatenates as an empty element such as
            // <account></account>. Account and password appear as plain element text in the
            // returned string.
            string retXML = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                              "<data>" +
                              "<codeName>" + SecurityElement.Escape(codeName) + "</codeName>" +
                              "<partnerKey>" + SecurityElement.Escape(partnerKey) + "</partnerKey>" +
                              "<account>" + SecurityElement.Escape(account) + "</account>" +
                              "<password>" + SecurityElement.Escape(password) + "</password>" +
                              "<departId>" + SecurityElement.Escape(departId) + "</departId>" +
                              "<operatorNo>" + SecurityElement.Escape(operatorNo) + "</operatorNo>" +
                              "<operatorCn>" + SecurityElement.Escape(operatorCn) + "</operatorCn>" +
                              "<oldOrderNo>" + SecurityElement.Escape(oldOrderNo) + "</oldOrderNo>" +
                              "<newOrderNo>" + SecurityElement.Escape(newOrderNo) + "</newOrderNo>" +
                              "</data>";
            return retXML;
        }
        /// <summary>
        /// 验证参数是否符合要求
        /// </summary>
        /// <returns>验证成功返回true，否则false</returns>
        public ApprovalRet Valid()
        {
            // Success starts true, and each check below sets it false and returns at once, so only
            // the first failure is reported. With both partnerKey and oldOrderNo empty, the
            // message is the not-logged-in one. err_code and return_code are left as ApprovalRet
            // sets them.
            ApprovalRet rt = new ApprovalRet();
            rt.Success = true;
            if (string.IsNullOrEmpty(this.partnerKey))
            {
                rt.err_msg = "还未登录，不能审核退款。";
                rt.Success = false;
                return rt;
            }
            if (string.IsNullOrEmpty(this.oldOrderNo))
            {
                rt.err_msg = "原支付订单号不能为空。";
                rt.Success = false;
                return rt;
            }
            if (string.IsNullOrEmpty(this.newOrderNo))
            {
                rt.err_msg = "退款订单号不能为空。";
                rt.Success = false;
                return rt;
            }
            // The account check comes last; password, codeName and the remaining fields are not
            // checked here.
            if (string.IsNullOrEmpty(this.account))
            {
                rt.err_msg = "帐号不能为空。";
                rt.Success = false;
                return rt;
            }
            return rt;
        }
    }
}
