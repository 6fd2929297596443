/*
 * Turns an XML string into an object of type T with XmlSerializer, after renaming its data element
 * to the name of T.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Xml.Serialization;
using System;
using System.Security.Cryptography;
namespace ObdeRia
{
    /// <summary>
    /// 工具
    /// </summary>
    public class Tool
    {
        /// <summary>
        /// xml反序列化
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static T DeserializeToObject<T>(string xml)
        {

            T result;
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            

            // XmlSerializer expects the root element to be named after the class, so
            // <data>…</data> becomes, for example, <ApprovalRet>…</ApprovalRet>.
            xml = xml.Replace("data>", typeof(T).Name + ">");
            System.IO.StringReader sr = new System.IO.StringReader(xml);
            result = (T)serializer.Deserialize(sr);
            sr.Close();


            return result;


        }

    }
}
