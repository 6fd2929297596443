/*
 * Stand-in for the Fubei open API SDK, with only what ObdeRia calls. PostApiRequest sends the
 * method and the param's JSON as one signed JSON POST to the gateway address in the environment
 * variable FUBEI_API_URL (no address is built in) and hands back the reply's data. The gateway
 * that answers it is stubs/PayGateway.
 */
using System;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Com.Fubei.OpenApi.Sdk.Exceptions;
using Com.Fubei.OpenApi.Sdk.Extensions;
using Com.Fubei.OpenApi.Sdk.Model.Api;
using Newtonsoft.Json;

namespace Com.Fubei.OpenApi.Sdk
{
    public class FubeiOpenApiGlobalConfig
    {
        public static readonly FubeiOpenApiGlobalConfig Instance = new FubeiOpenApiGlobalConfig();

        public string AppId { get; set; }
        public string AppSecret { get; set; }
        public string VendorSn { get; set; }
        public string VendorSecret { get; set; }
    }

    public static class FubeiOpenApiSdk
    {
        public const string UrlVariable = "FUBEI_API_URL";

        /// <summary>
        /// Posts the call and returns the reply's data; an error reply throws its message.
        /// </summary>
        public static T PostApiRequest<T>(string method, object param)
        {
            string url = Environment.GetEnvironmentVariable(UrlVariable);
            if (string.IsNullOrEmpty(url))
                throw new FubeiOpenApiException("No gateway address: set " + UrlVariable);
            var config = FubeiOpenApiGlobalConfig.Instance;
            var request = new ApiRequest
            {
                AppId = config.AppId,
                Method = method,
                Nonce = Guid.NewGuid().ToString("N"),
                BizContent = param.SerializeAsJson()
            };
            request.Sign = Sign(request, config.AppSecret);
            string reply;
            using (var client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                reply = client.UploadString(url, request.SerializeAsJson());
            }
            var response = JsonConvert.DeserializeObject<ApiResponse<T>>(reply);
            if (response.ResultCode != 200)
                throw new FubeiOpenApiException(response.ResultMessage);
            return response.Data;
        }

        /// <summary>
        /// Upper-case MD5 of the sorted fields, then the secret.
        /// </summary>
        public static string Sign(ApiRequest request, string secret)
        {
            string text = "app_id=" + request.AppId + "&biz_content=" + request.BizContent + "&method=" + request.Method
                + "&nonce=" + request.Nonce + secret;
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                return BitConverter.ToString(hash).Replace("-", "");
            }
        }
    }
}

namespace Com.Fubei.OpenApi.Sdk.Extensions
{
    public static class JsonExtensions
    {
        public static string SerializeAsJson(this object value)
        {
            return JsonConvert.SerializeObject(value);
        }
    }
}

namespace Com.Fubei.OpenApi.Sdk.Exceptions
{
    public class FubeiOpenApiException : Exception
    {
        public FubeiOpenApiException(string message) : base(message)
        {
        }
    }
}

namespace Com.Fubei.OpenApi.Sdk.Model.Api
{
    public class ApiRequest
    {
        [JsonProperty("app_id")]
        public string AppId { get; set; }

        [JsonProperty("method")]
        public string Method { get; set; }

        [JsonProperty("nonce")]
        public string Nonce { get; set; }

        [JsonProperty("biz_content")]
        public string BizContent { get; set; }

        [JsonProperty("sign")]
        public string Sign { get; set; }
    }

    public class ApiResponse<T>
    {
        [JsonProperty("result_code")]
        public int ResultCode { get; set; }

        [JsonProperty("result_message")]
        public string ResultMessage { get; set; }

        [JsonProperty("data")]
        public T Data { get; set; }
    }
}
