// Stand-in for the HTTP helper library CsharpHttpHelper: one request over HttpWebRequest, its
// body and status, and the Base64 helper that the plug-in calls.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace CsharpHttpHelper.Enum
{
    public enum PostDataType { String, Byte, FilePath }
}

namespace CsharpHttpHelper
{
    public class HttpItem
    {
        public string URL { get; set; }
        public string Method { get; set; } = "GET";
        public string ContentType { get; set; } = "text/html";
        public Enum.PostDataType PostDataType { get; set; }
        public Encoding PostEncoding { get; set; }
        public string Postdata { get; set; }
    }

    public class HttpResult
    {
        public string Html { get; set; }
        public HttpStatusCode StatusCode { get; set; }
    }

    public class HttpHelper
    {
        /// <summary>
        /// Sends the request and gives the body with its status. A failed connection gives status
        /// 0 and the error text.
        /// </summary>
        public HttpResult GetHtml(HttpItem item)
        {
            HttpResult result = new HttpResult();
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(item.URL);
                request.Method = item.Method.ToUpperInvariant();
                request.ContentType = item.ContentType;
                request.Timeout = 15000;
                request.Proxy = null;
                if (request.Method == "POST")
                {
                    byte[] body = (item.PostEncoding ?? Encoding.UTF8).GetBytes(item.Postdata ?? "");
                    request.ContentLength = body.Length;
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(body, 0, body.Length);
                    }
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    result.StatusCode = response.StatusCode;
                    result.Html = Read(response);
                }
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse)
            {
                using (HttpWebResponse response = (HttpWebResponse)ex.Response)
                {
                    result.StatusCode = response.StatusCode;
                    result.Html = Read(response);
                }
            }
            catch (Exception ex)
            {
                result.StatusCode = 0;
                result.Html = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Bodies are always read as UTF-8 in this stub. The library's helper instead takes the
        /// encoding from the item or from the charset that the response declares.
        /// </summary>
        private static string Read(HttpWebResponse response)
        {
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        public static string StringToBase64(string text, Encoding encoding)
        {
            return text == null ? "" : Convert.ToBase64String(encoding.GetBytes(text));
        }
    }
}
