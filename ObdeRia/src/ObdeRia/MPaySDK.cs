/*
 * Sends a payment request to the native APay.dll and turns its fixed-width reply into an MResult.
 * PayCreate takes the request text from the MPayReq and passes it to PayTrans with a 4096-byte
 * reply buffer. It then decodes those bytes with the system default encoding and lets
 * MResult.GetResult parse them into fields and a status.
 */
using System.Runtime.InteropServices;
using System;

namespace ObdeRia
{
    public class MPaySDK
    {
        /// <summary>
        /// 老的SDK方法
        /// </summary>
        /// <param name="request"></param>
        /// <param name="response"></param>
        /// <returns></returns>
        [DllImport("APay.dll", EntryPoint = "PayTrans", CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int PayTrans(char[] request, byte[] response);

        public bool PayCreate(MPayReq param, out MResult Result)
        {
            Result = new MResult();
            try
            {
                char[] Arequest = new char[1024 * 4];
                byte[] Aresponse = new byte[1024 * 4];

                string commstr = param.GetStr();
                Arequest = commstr.ToCharArray();
                PayTrans(Arequest, Aresponse);

                string response = System.Text.Encoding.Default.GetString(Aresponse);
                Result.GetResult(response);
                // Only PAYSUCCESS gives true; refund or cancel outcomes and an unrecognised status
                // give false, with the parsed details still left in Result.
                if (Result.Status == MBillState.PAYSUCCESS)
                    return true;
                else
                    return false;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    }

}
