/*
 * Plain data holders for the results of requests and merchant logins. Result converts implicitly
 * into PayRet and PayResult, so callers can pass it on without copying fields by hand. Two login
 * result shapes sit side by side: XLoginRet nests loginInfo and commonLoginInfo, while XLoginRet20
 * carries a flat loginInfo20.
 */
namespace ObdeRia
{
    /// <summary>
    /// General call outcome; xml is carried by neither of the conversions below.
    /// </summary>
    public class Result
    {
        public bool Success { get; set; }
        public string return_code { get; set; }

        public string err_code { get; set; }

        public string err_msg { get; set; }

        public string xml { get; set; }

        /// <summary>
        /// Copies the success flag, return code, error code and error message into a new PayRet;
        /// xml is dropped.
        /// </summary>
        public static implicit operator PayRet(Result result)
        {
            return new PayRet
            {
                err_code=result.err_code,
                err_msg=result.err_msg,
                return_code=result.return_code,
                Success=result.Success,
                
            };
        }
        /// <summary>
        /// Maps Success to isSuccess and err_code and err_msg to Error_Code and Error_Text;
        /// return_code and xml have no counterpart here and are lost.
        /// </summary>
        public static implicit operator PayResult(Result result)
        {
            return new PayResult
            {
                isSuccess=result.Success,
              Error_Code=result.err_code,
              Error_Text=result.err_msg
            };
        }
    }
    public class XLoginRet
    {
        /// <summary>
        /// Success is set to false explicitly, so a result that is never filled in reads as a
        /// failure.
        /// </summary>
        public XLoginRet()
        {
            this.Success = false;

        }

        public bool Success { get; set; }

        public string return_code { get; set; }

        public string err_code { get; set; }

        public string err_msg { get; set; }

        /// <summary>
        /// Nested login details; null until a caller assigns them.
        /// </summary>
        public loginInfo logininfo { get; set; }
    }
    public class XLoginRet20
    {
        public XLoginRet20()
        {
            this.Success = false;

        }

        public bool Success { get; set; }

        public string return_code { get; set; }

        /// <summary>
        /// This variant has no err_code or err_msg of its own; loginInfo20 carries code and msg
        /// instead.
        /// </summary>
        public loginInfo20 logininfo { get; set; }
    }
    public class loginInfo20
    {
        public string merchantCode { get; set; }

        public string merchantName { get; set; }

        public string merchantId { get; set; }

        public string operatorId { get; set; }

        public string operatorName { get; set; }

        public string appId { get; set; }

        public string role { get; set; }

        public string key { get; set; }

        public string loginTime { get; set; }

        public string permission { get; set; }
        public string code { get; set; }
        public string msg { get; set; }
    }
    public class loginInfo
    {
        public string nowdate { get; set; }
        public string nowdatestr { get; set; }
        /// <summary>
        /// Merchant, department and operator identity are kept in a separate object.
        /// </summary>
        public commonLoginInfo commoninfo { get; set; }
        public string partnerKey { get; set; }
    }
    public class commonLoginInfo
    {
        public string merchantId { get; set; }
        public string merchantNo { get; set; }
        public string merchantName { get; set; }
        public string departmentId { get; set; }
        public string departmentNo { get; set; }
        public string departmentName { get; set; }
        public string operatorId { get; set; }
        public string operatorNo { get; set; }
        public string operatorCn { get; set; }
    }
}
