/*
 * Sends HTTP requests using settings held on a MyHttpRequest instance, and returns the body as
 * text, raw bytes or an image, while a MyHttpCookie carries cookies across calls. Each request
 * method derives a two-label domain from the URL and points the cookie object at it, so that only
 * cookies stored under that domain are sent. Each also applies extra headers from ParameInfoList
 * and, for POST, writes PostData and then clears it. HttpRequest and HttpRequestImg then feed the
 * response's Set-Cookie header back into the cookie object under the same domain. HttpRequest also
 * records each URL and body in RefererData and can follow Location redirects by calling itself,
 * which changes Method and RefererUrl, so one instance carries state from one call into the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Drawing;
using System.IO.Compression;

namespace DraroRio
{
    public class MyHttpRequest
    {
        /// <summary>
        /// Sent as the User-Agent header by HttpRequest and HttpRequestImg only; HttpFileRequest
        /// and retRspStr never set it, and SetDefault leaves it unchanged.
        /// </summary>
        private string userAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/45.0.2454.101 Safari/537.36";
        /// <summary>
        /// UserAgent全局网址
        /// </summary>
        public string UserAgent
        {
            get
            {
                return userAgent;
            }
            set
            {
                userAgent = value;
            }
        }
        /// <summary>
        /// Grows by one RefererInfo for each response body HttpRequest reads, redirect hops
        /// included; only SetDefault or the caller empties it.
        /// </summary>
        private List<RefererInfo> refererData = new List<RefererInfo>();
        /// <summary>
        /// 来源数据数组
        /// </summary>
        public List<RefererInfo> RefererData
        {
            get
            {
                return refererData;
            }
            set
            {
                refererData.Clear();
                // Copies the items into the existing list instead of replacing it, so a reference
                // taken earlier from the getter keeps seeing the current data.
                refererData.AddRange(value.ToArray());
            }
        }
        /// <summary>
        /// In milliseconds, and applied only when greater than zero; zero or a negative value
        /// leaves the framework's own request timeout in place. SetDefault sets 6000, not this
        /// initial 10000.
        /// </summary>
        private int timeOut = 10000;
        /// <summary>
        /// 获取或设置响应的超时（单位：毫秒）
        /// </summary>
        public int TimeOut
        {
            get
            {
                return timeOut;
            }
            set
            {
                timeOut = value;
            }
        }
        private string contentType = "application/x-www-form-urlencoded";
        /// <summary>
        /// 获取或设置内容类型的值
        /// </summary>
        public string ContentType
        {
            get
            {
                return contentType;
            }
            set
            {
                contentType = value;
            }
        }

        private string method = "GET";
        /// <summary>
        /// 获取或设置请求的方法
        /// </summary>
        public string Method
        {
            get
            {
                return method;
            }
            set
            {
                method = value;
            }
        }
        private string accept = "*/*";
        /// <summary>
        /// 获取或设置请求的接收类型
        /// </summary>
        public string Accept
        {
            get
            {
                return accept;
            }
            set
            {
                accept = value;
            }
        }
        /// <summary>
        /// Applied to the request's ServicePoint, which the framework shares among requests to the
        /// same host, so the setting reaches those requests too.
        /// </summary>
        private bool expect100Continue = false;
        /// <summary>
        /// 获取或设置一个值，该值指示是否同 Expect100Continue 一起发送请求
        /// </summary>
        public bool Expect100Continue
        {
            get
            {
                return expect100Continue;
            }
            set
            {
                expect100Continue = value;
            }
        }

        /// <summary>
        /// Starts as false, but SetDefault sets it to true.
        /// </summary>
        private bool keepAlive = false;
        /// <summary>
        /// 获取或设置一个值，该值指示是否与 Internet 资源建立持久性连接
        /// </summary>
        public bool KeepAlive
        {
            get
            {
                return keepAlive;
            }
            set
            {
                keepAlive = value;
            }
        }
        /// <summary>
        /// When true, HttpRequest follows redirects by itself, HttpRequestImg hands the value to
        /// the framework, and HttpFileRequest does not use it at all.
        /// </summary>
        private bool allowAutoRedirect = false;
        /// <summary>
        /// 获取或设置一个值，该值指示请求是否跟随重定向响应
        /// </summary>
        public bool AllowAutoRedirect
        {
            get
            {
                return allowAutoRedirect;
            }
            set
            {
                allowAutoRedirect = value;
            }
        }
        /// <summary>
        /// Decodes the response body in HttpRequest, whether or not it was gzipped; retRspStr
        /// always decodes as UTF-8 instead.
        /// </summary>
        private Encoding encoding = Encoding.UTF8;
        /// <summary>
        /// 编码格式
        /// </summary>
        public Encoding Encoding
        {
            get
            {
                return encoding;
            }
            set
            {
                encoding = value;
            }
        }

        /// <summary>
        /// Sent as Referer by HttpRequest and HttpRequestImg. HttpRequest overwrites it with the
        /// current URL when it follows a redirect, and that value stays for later calls.
        /// </summary>
        private string refererUrl = string.Empty;
        /// <summary>
        /// 获取或设置 Referer HTTP 标头的值
        /// </summary>
        public string RefererUrl
        {
            get
            {
                return refererUrl;
            }
            set
            {
                refererUrl = value;
            }
        }

        /// <summary>
        /// Sent only when Method is POST in any letter case, and set back to null after it is
        /// written, so it must be assigned again before each POST.
        /// </summary>
        private byte[] postData = null;
        /// <summary>
        /// POST数据
        /// </summary>
        public byte[] PostData
        {
            get
            {
                return postData;
            }
            set
            {
                // The clone means later changes to the caller's own array do not alter the body
                // that will be sent.
                postData = (byte[])value.Clone();
            }
        }

        /// <summary>
        /// Each entry becomes a request header, name to value, in every request method except
        /// retRspStr; a later entry with the same name overwrites an earlier one.
        /// </summary>
        private List<MyParameInfo> parameInfoList = new List<MyParameInfo>();
        /// <summary>
        /// 参数数组
        /// </summary>
        public List<MyParameInfo> ParameInfoList
        {
            get
            {
                return parameInfoList;
            }
            set
            {
                ParameInfoList.Clear();
                // Copies into the existing list, the same way as RefererData.
                parameInfoList.AddRange(value.ToArray());
            }
        }

        /// <summary>
        /// 设置默认值
        /// </summary>
        public void SetDefault()
        {
            // Resets most request settings and empties both lists, while UserAgent, ContentType
            // and Accept keep their current values.
            timeOut = 6000;
            method = "GET";
            expect100Continue = false;
            keepAlive = true;
            allowAutoRedirect = false;
            encoding = Encoding.UTF8;
            refererUrl = string.Empty;
            postData = null;
            parameInfoList.Clear();
            refererData.Clear();
        }
        /// <summary>
        /// HTTP请求处理,最终返回文本
        /// </summary>
        /// <param name="Url">网址</param>
        /// <param name="cookie">Cookie</param>
        /// <returns></returns>

        public string HttpRequest(string Url, MyHttpCookie cookie = null)
        {
            string DomainUrl = Url.Replace("//", ".");
            if (DomainUrl.Contains("/"))
                DomainUrl = DomainUrl.Substring(0, DomainUrl.IndexOf("/"));
            if (DomainUrl.Contains("."))
            {
                List<string> UrlList = new List<string>();
                UrlList.AddRange(DomainUrl.Split('.'));
                if (UrlList.Count > 1)
                    DomainUrl = UrlList[UrlList.Count - 2] + "." + UrlList[UrlList.Count - 1];
            }

            // Both settings are process-wide: the forced collection, and the raised connection
            // limit for service points created after this, affect every request in the
            // application.
            GC.Collect();
            ServicePointManager.DefaultConnectionLimit = 500;
            try
            {
                HttpWebRequest Http = (HttpWebRequest)WebRequest.Create(Url.ToString());

                Http.Proxy = null;
                Http.ServicePoint.Expect100Continue = expect100Continue;
                // Always false here: redirects are followed only by the manual Location handling
                // further down, when AllowAutoRedirect is set, so each hop's Set-Cookie is kept.
                Http.AllowAutoRedirect = false;
                Http.Method = method;
                Http.Referer = refererUrl;

                if (timeOut > 0)
                    Http.Timeout = timeOut;

                Http.KeepAlive = keepAlive;
                Http.UserAgent = userAgent;
                Http.ContentType = contentType;
                Http.Accept = Accept;

                //https证书校验
                if (Url.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    // Replaces the process-wide validation callback, so from here on every HTTPS
                    // connection in the application accepts a server certificate only when
                    // CheckValidationResult reports no policy errors.
                    ServicePointManager.ServerCertificateValidationCallback =
                    new RemoteCertificateValidationCallback(CheckValidationResult);
                }

                if (cookie != null)
                {
                    // Setting DomainM before reading CookieStr makes it send only the cookies
                    // stored under this derived domain; the value stays on the cookie object after
                    // the call.
                    cookie.DomainM = DomainUrl;
                    Http.Headers["Cookie"] = cookie.CookieStr;
                }

                if (this.parameInfoList.Count > 0)
                {
                    MyParameInfo[] paramInfoList = parameInfoList.ToArray();
                    foreach (MyParameInfo paramInfo in paramInfoList)
                        Http.Headers[paramInfo.Name] = paramInfo.Value;
                }

                // ContentLength has to be set before GetRequestStream, and the stream is closed
                // after writing so the body is complete before GetResponse is called.
                if (method.ToUpper() == "POST" && postData != null)
                {
                    Http.ContentLength = postData.Length;
                    Stream requestStream = Http.GetRequestStream();
                    if (requestStream == null)
                        return string.Empty;
                    requestStream.Write(postData, 0, postData.Length);
                    requestStream.Close();
                    postData = null;
                }

                HttpWebResponse Response = null;
                //获取请求的返回值
                try
                {
                    // HttpWebRequest throws WebException for error statuses such as 404 or 500 and
                    // for timeouts. The catch closes any error response and leaves Response null,
                    // so the method returns an empty string. Redirect statuses come back as a
                    // normal response, because automatic redirects are off.
                    Response = (HttpWebResponse)Http.GetResponse();
                }
                catch (WebException ex)
                {
                    //如果是500服务器错误，那么返回的错误信息为空
                    if (ex.Response != null) ex.Response.Close();
                }
                if (Response == null)
                {
                    return string.Empty;
                }
                if (cookie != null)
                {
                    //将Cookie保存到Cookie 
                    string tempCookie = Response.Headers["Set-Cookie"];
                    // Stores the new cookies under the same derived domain they were sent for, so
                    // the next request to that domain sends them back.
                    cookie.UpDate(tempCookie, DomainUrl);
                    
                }
                StreamReader SR = null;
                // Only gzip is decompressed; a body with any other Content-Encoding is read as it
                // arrives.
                if (Response.ContentEncoding.ToLower().Contains("gzip"))
                {
                    //如果使用了GZip则先解压
                    SR = new StreamReader(new GZipStream(Response.GetResponseStream(), CompressionMode.Decompress), encoding);
                }
                else
                {
                    SR = new StreamReader(Response.GetResponseStream(), encoding);
                }
                if (SR == null) return string.Empty;
                string HTML = string.Empty;
                try
                {
                    // A failed read is swallowed and leaves HTML empty; the method still records
                    // and returns that empty text.
                    HTML = SR.ReadToEnd();
                }
                catch
                {
                }
                SR.Close();
                refererData.Add(new RefererInfo() { Url = Url, ResData = HTML });

                if ((Response.Headers["Location"] != null) && allowAutoRedirect)
                {
                    method = "GET";
                    refererUrl = Url;
                    string tempUrl = Url.Replace("//", "^");
                    if (tempUrl.Contains("/"))
                        tempUrl = tempUrl.Substring(0, tempUrl.IndexOf("/"));
                    string TempURL =Response.Headers["Location"];
                    TempURL = TempURL.ToLower().StartsWith("http")
                             ? TempURL : tempUrl.Replace("^", "//") + TempURL;
                    return HttpRequest(TempURL, cookie);
                }
                if (Response != null)
                {
                    // Closing the response releases its connection, and Abort then ends the
                    // request object.
                    Response.Close();
                }

                if (Http != null)
                {
                    Http.Abort();
                }
                return HTML;
            }

            catch (Exception e)
            {
                // Any other exception becomes the result as its full text, so the caller receives
                // it in place of a body.
                return e.ToString();
            }
        }

        /// <summary>
        /// HTTP请求处理，以二进制文件形式返回body数据
        /// </summary>
        /// <param name="Url">HTTP请求的地址</param>
        /// <param name="cookie">Cookie实例，如果不需要传入null</param>
        /// <returns>返回响应的文本，比如HTML源码、图片文件数据等</returns>
        public byte[] HttpFileRequest(string Url, MyHttpCookie cookie = null)
        {
            // Derives the domain the same way as HttpRequest.
            string DomainUrl = Url.Replace("//", ".");
            if (DomainUrl.Contains("/"))
                DomainUrl = DomainUrl.Substring(0, DomainUrl.IndexOf("/"));
            if (DomainUrl.Contains("."))
            {
                List<string> UrlList = new List<string>();
                UrlList.AddRange(DomainUrl.Split('.'));
                if (UrlList.Count > 1)
                    DomainUrl = UrlList[UrlList.Count - 2] + "." + UrlList[UrlList.Count - 1];
            }
            byte[] Bytes = null;
            try
            {
                // file:, http and https addresses all come through the base WebRequest.
                WebRequest Http = WebRequest.Create(Url.ToString());

                Http.Proxy = null;
                // Only Method, Timeout, ContentType, cookies, extra headers and POST data are
                // applied here; Referer, User-Agent, Accept, KeepAlive and the redirect setting
                // are not.
                Http.Method = method;
                if (timeOut > 0)
                    Http.Timeout = timeOut;

                Http.ContentType = contentType;

                //https证书校验
                if (Url.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback =
                    new RemoteCertificateValidationCallback(CheckValidationResult);
                }

                // Cookies are sent, but the response's Set-Cookie is never read back, so this
                // method does not update the cookie object.
                if (cookie != null)
                {
                    cookie.DomainM = DomainUrl;
                    Http.Headers["Cookie"] = cookie.CookieStr;
                }

                if (this.parameInfoList.Count > 0)
                {
                    MyParameInfo[] paramInfoList = parameInfoList.ToArray();
                    foreach (MyParameInfo paramInfo in paramInfoList)
                        Http.Headers[paramInfo.Name] = paramInfo.Value;
                }

                if (method.ToUpper() == "POST" && postData != null)
                {
                    Http.ContentLength = postData.Length;
                    Stream requestStream = Http.GetRequestStream();
                    requestStream.Write(postData, 0, postData.Length);
                    requestStream.Close();
                    postData = null;
                }

                //获取请求的返回值
                WebResponse Response = Http.GetResponse();
                if (Response == null)
                {
                    return null;
                }

                Stream stream = Response.GetResponseStream();
                // ContentLength of -1 makes the array allocation throw, which returns null. Reads
                // go on until the array is full, since one Read may return less.
                Bytes = new byte[(int)Response.ContentLength];
                // If the body is shorter than ContentLength, the loop ends when Read returns 0,
                // and the rest of the array stays zero.
                for (int read = 0, n; read < Bytes.Length && (n = stream.Read(Bytes, read, Bytes.Length - read)) > 0; read += n) { }
                stream.Close();

                return Bytes;
            }
            catch (Exception)
            {
                // Any failure, such as an error status, a timeout or a failed read, returns null.
                return null;
            }

        }

        /// <summary>
        /// 远程https验证函数
        /// </summary>
        /// <param name="sender">...</param>
        /// <param name="certificate">...</param>
        /// <param name="chain">...</param>
        /// <param name="errors">...</param>
        /// <returns>该证书是否有效</returns>
        private bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain,
                                            SslPolicyErrors errors)
        {
            // Returns true only when the certificate, chain and host-name checks found no error,
            // so a missing, mismatched or untrusted certificate fails the connection.
            return errors == SslPolicyErrors.None;
        }

        /// <summary>
        /// HTTP请求处理,最终返回图片文件
        /// </summary>
        /// <param name="Url">图片地址</param>
        /// <param name="cookie">Cookie</param>
        /// <returns></returns>
        public Image HttpRequestImg(string Url, MyHttpCookie cookie = null)
        {
            // Derives the domain the same way as the other request methods.
            string DomainUrl = Url.Replace("//", ".");
            if (DomainUrl.Contains("/"))
                DomainUrl = DomainUrl.Substring(0, DomainUrl.IndexOf("/"));
            if (DomainUrl.Contains("."))
            {
                List<string> UrlList = new List<string>();
                UrlList.AddRange(DomainUrl.Split('.'));
                if (UrlList.Count > 1)
                    DomainUrl = UrlList[UrlList.Count - 2] + "." + UrlList[UrlList.Count - 1];
            }

            try
            {
                HttpWebRequest Http = (HttpWebRequest)WebRequest.Create(Url.ToString());
                Http.Proxy = null;
                Http.ServicePoint.Expect100Continue = expect100Continue;
                // Unlike HttpRequest, this method lets the framework follow redirects, so only the
                // final response's Set-Cookie reaches the cookie object.
                Http.AllowAutoRedirect = allowAutoRedirect;
                Http.Method = method;
                Http.Referer = refererUrl;

                if (timeOut > 0)
                    Http.Timeout = timeOut;

                Http.KeepAlive = keepAlive;
                Http.UserAgent = userAgent;
                Http.ContentType = contentType;
                Http.Accept = Accept;

                //https证书校验
                if (Url.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback =
                    new RemoteCertificateValidationCallback(CheckValidationResult);
                }

                if (cookie != null)
                {
                    cookie.DomainM = DomainUrl;
                    Http.Headers["Cookie"] = cookie.CookieStr;
                }

                if (this.parameInfoList.Count > 0)
                {
                    MyParameInfo[] paramInfoList = parameInfoList.ToArray();
                    foreach (MyParameInfo paramInfo in paramInfoList)
                        Http.Headers[paramInfo.Name] = paramInfo.Value;
                }

                if (method.ToUpper() == "POST" && postData != null)
                {
                    Http.ContentLength = postData.Length;
                    Stream requestStream = Http.GetRequestStream();
                    requestStream.Write(postData, 0, postData.Length);
                    requestStream.Close();
                    postData = null;
                }

                //获取请求的返回值
                HttpWebResponse Response = (HttpWebResponse)Http.GetResponse();
                if (Response == null)
                {
                    return null;
                }
                if (cookie != null)
                {
                    //将Cookie保存到Cookie 
                    string tempCookie = Response.Headers["Set-Cookie"];
                    // Stores the cookies under the derived domain, as HttpRequest does.
                    cookie.UpDate(tempCookie, DomainUrl);
                }
                // GDI+ needs the image's stream open for the image's lifetime, so the body is
                // copied into memory and the response is closed. The copy is read from its start.
                MemoryStream image = new MemoryStream();
                using (Response) Response.GetResponseStream().CopyTo(image);
                image.Position = 0;
                return Image.FromStream(image);
            }
            catch
            {
                // Error statuses, timeouts, and data that GDI+ cannot decode as an image all end
                // here with null.
                return null;
            }
        }

        /// <summary>
        /// 获取响应流文本
        /// </summary>
        /// <param name="url">网址</param>
        /// <returns>返回文本</returns>
        public string retRspStr(string url)
        {
            // Uses none of the instance settings or cookies: it makes a fixed GET and decodes as
            // UTF-8. With no catch, error statuses and timeouts reach the caller as exceptions.
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            request.Method = "GET";
            request.ContentType = "application/x-www-form-urlencoded";
            using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
            using (StreamReader sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8))
            {
                return sr.ReadToEnd();
            }
        }
    }

    #region Cookies

    /// <summary>
    /// COOKIE对象
    /// </summary>
    [Serializable]
    public class MyHttpCookie
    {
        /// <summary>
        /// COOKIE实例
        /// </summary>
        [Serializable]
        public class CookieInfo
        {
            /// <summary>
            /// 不定义，默认为string.Empty
            /// </summary>
            public string Name = string.Empty;

            /// <summary>
            /// 不定义，默认为string.Empty
            /// </summary>
            public string Value = string.Empty;
            
            /// <summary>
            /// 域名
            /// </summary>
            public string Domain = string.Empty;
        }

        /// <summary>
        /// COOKIE集合
        /// </summary>
        public List<CookieInfo> CookieList = new List<CookieInfo>();

        /// <summary>
        /// COOKIE值
        /// </summary>
        public string CookieStr { get { 
            // Builds "name=value;" pairs in list order. With DomainM empty, all cookies are
            // included; otherwise only those whose Domain equals it exactly. Example: a=1 under
            // "y.z" and b=2 under "w.z", with DomainM "y.z", give "a=1;".
            string cook = string.Empty;
            if (string.IsNullOrEmpty(domainM))
            {
                // Iterates over a copy of the list rather than the list itself.
                foreach (CookieInfo cookie in CookieList.ToArray())
                {
                    cook += cookie.Name + "=" + cookie.Value + ";";
                }
            }
            else
            {
                foreach (CookieInfo cookie in CookieList.ToArray())
                {
                    //如果域名不匹配则跳过
                    if (cookie.Domain != domainM) 
                   {
                        continue;
                    }
                    
                    cook += cookie.Name + "=" + cookie.Value + ";";
                }
            }
            return cook;
        } private set { } }

        private string domainM = string.Empty;

        /// <summary>
        /// 所对应的域名
        /// </summary>
        public string DomainM
        {
            get
            {
                return domainM;
            }

            set
            {
                domainM = value;
            }
        }

        /// <summary>
        /// 解析Cookie字符串并更新
        /// </summary>
        /// <param name="Cookie_str">转换对象</param>
        public void UpDate(string Cookie_str,string domain = "" )
        {
            // Nothing is parsed unless the header text is non-empty and contains at least one '='.
            if (string.IsNullOrEmpty(Cookie_str))
                return;
            if (!Cookie_str.Contains("="))
                return;
           
            Cookie_str = Cookie_str.Replace("\r\n", string.Empty);
          
            string tempName = string.Empty;
            string tempValue = string.Empty;
            string tempCook = string.Empty;
            int tempI = -1;
            // The framework joins several Set-Cookie headers with commas, so a segment split on
            // ';' can hold the end of one cookie's attributes together with the next cookie's
            // name=value; the attribute cuts and the comma step below separate them.
            string[] CookArray = Cookie_str.Split(';');
            foreach (string Cookie in CookArray)
            {
                tempCook = Cookie;
                // Each listed attribute name, in the letter cases shown, cuts the segment to the
                // text after it. A lone path or domain value then has no '=' and is skipped, while
                // a value followed by a comma can still carry the next cookie: " path=/,b=2"
                // becomes "/,b=2".
                if (tempCook.Contains("domain="))
                    tempCook = tempCook.Substring(tempCook.IndexOf("domain=") + "domain=".Length);
                if (tempCook.Contains("Domain="))
                    tempCook = tempCook.Substring(tempCook.IndexOf("Domain=") + "Domain=".Length);
                if (tempCook.Contains("DOMAIN="))
                    tempCook = tempCook.Substring(tempCook.IndexOf("DOMAIN=") + "DOMAIN=".Length);
                if (tempCook.Contains("path="))
                    tempCook = tempCook.Substring(tempCook.IndexOf("path=") + "path=".Length);
                if (tempCook.Contains("Path="))
                    tempCook = tempCook.Substring(tempCook.IndexOf("Path=") + "Path=".Length);
                if (tempCook.Contains("PATH="))
                    tempCook = tempCook.Substring(tempCook.IndexOf("PATH=") + "PATH=".Length);
                if (tempCook.Contains("expires="))
                    tempCook = tempCook.Substring(tempCook.IndexOf("expires=") + "expires=".Length);
                if (tempCook.Contains("Expires="))
                    tempCook = tempCook.Substring(tempCook.IndexOf("Expires=") + "Expires=".Length);
                if (tempCook.Contains("EXPIRES="))
                    tempCook = tempCook.Substring(tempCook.IndexOf("EXPIRES=") + "EXPIRES=".Length);
                if (tempCook.Contains("max-age="))
                    tempCook = tempCook.Substring(tempCook.IndexOf("max-age=") + "max-age=".Length);
                if (tempCook.Contains("Max-age="))
                    tempCook = tempCook.Substring(tempCook.IndexOf("Max-age=") + "Max-age=".Length);
                if (tempCook.Contains("Max-Age="))
                    tempCook = tempCook.Substring(tempCook.IndexOf("Max-Age=") + "Max-Age=".Length);
                if (tempCook.Contains("MAX-AGE="))
                    tempCook = tempCook.Substring(tempCook.IndexOf("MAX-AGE=") + "MAX-AGE=".Length);
                
                // Segments without '=', such as HttpOnly or Secure, or an attribute value already
                // cut down, are ignored.
                if (!tempCook.Contains("="))
                {
                    continue;
                }
                // The name is the text before the first '=' and, if it contains a comma, only the
                // part after the last comma, so "/,b=2" gives name "b" and value "2". The value is
                // everything after the first '=', so "k=x=y" gives "x=y". Names are not trimmed,
                // so " b" and "b" count as different cookies.
                tempName = tempCook.Substring(0, tempCook.IndexOf("="));
                if (tempName.Contains(","))
                    tempName = tempName.Substring(tempName.LastIndexOf(",")+1);
                tempValue = tempCook.Substring(tempCook.IndexOf("=") + 1);
                tempI = -1;

                // The lock serializes concurrent UpDate calls. A cookie is identified by its name
                // plus the domain argument, not by any domain attribute in the header, so the same
                // name under two domains is kept twice.
                lock (CookieList)
                {
                    tempI = CookieList.FindIndex(c => c.Name == tempName && c.Domain == domain);
                    
                    if (tempI >= 0 && tempI < CookieList.Count)
                    {
                        CookieList[tempI].Value = tempValue; 
                    }
                    
                    else
                    {
                        CookieList.Add(new CookieInfo() { Name = tempName, Value = tempValue, Domain = domain });
                    }
                }
            }



        }

        /// <summary>
        /// 获取COOKIE的值
        /// </summary>
        /// <param name="CookieName">COOKIE名称</param>
        /// <returns></returns>
        public string GetCookieValue(string CookieName)
        {
            // Matches trimmed names across all domains and returns the first match in list order,
            // so when one name is stored under several domains, the earliest added wins; with no
            // match the result is an empty string.
            var cookieInfo = CookieList.Find(
                    s => s.Name.Trim() == CookieName.Trim());
            if (cookieInfo == null)
                return string.Empty;
            return cookieInfo.Value;
        }
    }

    #endregion

    #region 自定义参数信息对象
    /// <summary>
    /// 自定义参数信息对象
    /// </summary>
    /// <remarks>
    /// </remarks>
    public class MyParameInfo
    {
        /// <summary>
        /// 参数名
        /// </summary>
        public string Name = string.Empty;

        /// <summary>
        /// 参数值
        /// </summary>
        public string Value = string.Empty;
    }
    #endregion

    /// <summary>
    /// HttpRequest adds one entry per response it reads, holding the requested URL and the decoded
    /// body text.
    /// </summary>
    public class RefererInfo
    {
        public string Url = string.Empty;
        public string ResData = string.Empty;
    }
}
