/*
 * Wraps a remote HTTP API in static methods. Each method posts a payload with CsharpHttpHelper to
 * Api_Url plus a fixed path, writes the payload and/or the raw response to logJournal, and reads
 * the JSON "code" field, where "0" means success. Results go back as strings or bools, and some of
 * them also go into static state on Class1. Login fills Class1.myOperatorInfo, and the config sync
 * calls set Class1.Config.signalSuccess. When an upload fails, many methods pass their own name
 * and the unchanged payload to Class1.addapilist. The Base64 helpers are used by Login to encode
 * the password before it is sent.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using CsharpHttpHelper;
using System.Net;
using System.Security.Cryptography;
using System.IO.Compression;
using Enum = CsharpHttpHelper.Enum;

namespace DraroRio.GalmeRex
{
    /// <summary>
    /// Has no instance state. Every method builds a fresh HttpHelper and HttpItem, so the class
    /// carries nothing from one request to the next except its static fields.
    /// </summary>
    public class APIUrl
    {
        /// <summary>
        /// Every request URL is built by concatenating this with a path that starts with "/" at
        /// call time. A value ending in "/" would produce a double slash, and reassigning it
        /// affects every later call.
        /// </summary>
        public static string Api_Url = "http://api.rebate-client.example";

        /// <summary>
        /// Only Login appends this field. The other endpoints have their paths written inline in
        /// each method.
        /// </summary>
        public static string LoginUrl = "/software/login";
        public static string SmsUrl = "/sms/send";
        public static string OperatorRegUrl = "/web/regist";
        public static string BeforeCodeurl = "galmerex";
        /// <summary>
        /// This one logger is shared by every method. Most methods write twice: once with the
        /// outgoing payload and once with the raw response body.
        /// </summary>
        public static EveryDayLog logJournal = new EveryDayLog("APPjournal");
        /// <summary>
        /// 消息发送返回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="html"></param>
        public static void RequestCompletedHttp(object sender, string html)
        {
            // Prints a fixed line and then the body to the console, and does nothing else. Its
            // (object, string) parameters fit an event-callback shape.
            Console.WriteLine("请求发送返回了");
            Console.WriteLine(html);
        }

        /// <summary>
        /// Returns free text in every case: the fixed success string, the server's "msg", or a
        /// fixed network-failure string. Callers can only tell success by comparing against the
        /// success literal exactly.
        /// </summary>
        public static string Login(string user, string pwd)
        {
            // 软件登陆API访问地址
            HttpHelper http = new HttpHelper();
            // The password is sent as Base64 of its UTF-8 bytes, not as plain text. For example,
            // "ab" becomes "YWI=".
            string login_pwd = EncodeBase64("utf-8", pwd);
            // Both values go through Uri.EscapeDataString because Base64 can contain '+', '/' and
            // '=', which have meaning in a form body. "YWI=" is sent as "YWI%3D". loginType is
            // always 0.
            string postDataStr = string.Format("name={0}&pwd={1}&loginType=0", Uri.EscapeDataString(user), Uri.EscapeDataString(login_pwd));
            HttpItem item = new HttpItem()
            {
                URL = APIUrl.Api_Url + APIUrl.LoginUrl,//URL  
                Method = "post",
                ContentType = "application/x-www-form-urlencoded;charset=utf8",
                PostDataType = Enum.PostDataType.String,
                Postdata = postDataStr//Post数据
            };
            // GetHtml runs the request on the calling thread and returns once the response has
            // been read into result.
            HttpResult result = http.GetHtml(item);
            string resultData = result.Html;
            // The body is logged before the status check, so failed responses are recorded too.
            logJournal.Write("-----Login---------html-----" + resultData);
            // Only a status equal to 200 moves on to JSON parsing. Any other status value goes to
            // the network-failure branch.
            if (result.StatusCode == HttpStatusCode.OK)
            {
                // A body that is not JSON makes JObject.Parse throw. Nothing here catches it, so
                // the exception reaches the caller. The same happens if "code" is absent, because
                // indexing returns null before ToString is called.
                JObject json = JObject.Parse(resultData);
                // JToken.ToString yields "0" for both a numeric 0 and a string "0", so the
                // comparison works with either JSON type.
                string result_code = json["code"].ToString();//返回码 0:正常操作 1400:系统异常 1414:参数不完整 1422:登陆密码为空
                                                             //1424:用户名不存在 1502:密码错误 1503:该账号已在其他地方登陆 1901:0未审核 2:冻结
                if (result_code == "0")//返回码 0:正常操作
                {
                    logJournal.Write("====登录成功------");
                    // "data" is turned back into text and parsed again, so it must be a JSON
                    // object containing teamId, leaderId and expire.
                    JObject jdata = JObject.Parse(json["data"].ToString());
                    // These writes go into shared static state in order. If a later key is missing
                    // and throws, the fields already assigned keep their new values.
                    Class1.myOperatorInfo.teamId = jdata["teamId"].ToString();
                    Class1.myOperatorInfo.leaderId = jdata["leaderId"].ToString();
                    // A JSON boolean prints as "True" or "False", which bool.Parse accepts in any
                    // case. A value such as "1" or "yes" throws FormatException.
                    Class1.myOperatorInfo.expiration = bool.Parse(jdata["expire"].ToString());
                    return "登录成功";
                }
                else
                {
                    // The server's message is returned unchanged, so it is indistinguishable in
                    // type from the success text.
                    string errormsg = json["msg"].ToString();
                    Console.WriteLine(">>>>软件登陆失败!error{0}", errormsg);
                    logJournal.Write(">>>>软件登陆失败!-----" + errormsg);
                    return errormsg;
                }
            }
            else
            {
                logJournal.Write("登陆异常=========" + resultData);
                Console.WriteLine(">>>>登陆异常  {0}",resultData);
                // A fixed message is returned whatever the status was. The actual body goes only
                // to the log and the console.
                return "登陆网络异常请检测";
            }
        }
        /// <summary>
        /// 同步配置信息
        /// </summary>
        /// <param name="postData"></param>
        /// <returns></returns>
        public static string SendConfigInfo(string postData)
        {

            // Posts postData as a JSON body exactly as given, so the caller must serialise it.
            // PostEncoding is UTF-8, which matches the charset in the content type, so non-ASCII
            // text is encoded consistently.
            HttpHelper http = new HttpHelper();
            HttpItem item = new HttpItem()
            {
                URL = APIUrl.Api_Url + "/software/teamsetinfo/softwaretoapp",//URL  
                Method = "post",
                ContentType = "application/json;charset=UTF-8",
                PostDataType = Enum.PostDataType.String,
                PostEncoding = Encoding.UTF8,
                Postdata = postData
            };
            HttpResult result = http.GetHtml(item);
            string resultData = result.Html;
            logJournal.Write("------SendConfigInfo-------html----" + resultData);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                JObject json = JObject.Parse(resultData);
                string result_code = json["code"].ToString();//返回码 
                // The shared flag is only ever set to true here, never reset. Once any sync
                // succeeds it stays true until other code clears it.
                if (result_code.Equals("0"))
                {
                    logJournal.Write("--------配置信息同步正常--------");
                    Class1.Config.signalSuccess = true;
                }
                // On HTTP 200 the raw body is returned whether or not code was "0", so a caller
                // that needs success must read code itself.
                return resultData;

            }
            else
            {
                logJournal.Write("/software/teamsetinfo/softwaretoapp-------" + resultData);
                Console.WriteLine(">>>>配置信息同步异常  {0}", resultData);
                // On any non-200 status the method returns a formatted text containing the body
                // instead of the body itself.
                return string.Format(">>>>配置信息同步异常  {0}", resultData);
            }
        }
        /// <summary>
        /// 同步通用配置信息
        /// </summary>
        /// <param name="postData"></param>
        /// <returns></returns>
        public static string SendConfigInfo_comm(string postData)
        {
            // Follows the same steps as SendConfigInfo against a different endpoint, but also logs
            // the payload before sending.
            logJournal.Write("----SendConfigInfo_comm------postData=====" + postData);

               HttpHelper http = new HttpHelper();
            HttpItem item = new HttpItem()
            {
                URL = APIUrl.Api_Url + "/software/teamsetinfo/softwaretoapp/comm",//URL  
                Method = "post",
                ContentType = "application/json;charset=UTF-8",
                PostDataType = Enum.PostDataType.String,
                PostEncoding = Encoding.UTF8,
                Postdata = postData
            };
            HttpResult result = http.GetHtml(item);
            string resultData = result.Html;
            logJournal.Write("-------SendConfigInfo_comm----/software/teamsetinfo/softwaretoapp/comm------html-----"+ resultData);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                // This extra log line marks that the status check passed, before parsing can
                // throw.
                logJournal.Write("-------SendConfigInfo_comm----/software/teamsetinfo/softwaretoapp/comm-----HttpStatusCode.OK");
                JObject json = JObject.Parse(resultData);
                string result_code = json["code"].ToString();//返回码 
                if (result_code.Equals("0"))
                {
                    logJournal.Write("-------SendConfigInfo_comm----/software/teamsetinfo/softwaretoapp/comm-----code====0----");
                    // Sets the same shared flag as the other config syncs, so a true value does
                    // not say which endpoint succeeded.
                    Class1.Config.signalSuccess = true;
                }
                return resultData;

            }
            else
            {
                logJournal.Write("/software/teamsetinfo/softwaretoapp/comm------------" + resultData);
                Console.WriteLine(">>>>配置信息同步异常  {0}", resultData);
                return string.Format(">>>>配置信息同步异常  {0}", resultData);
            }
        }
        /// <summary>
        /// 同步数据包
        /// </summary>
        /// <param name="postData"></param>
        /// <returns></returns>
        public static string SendConfigInfo_def(string postData)
        {
            // Same pattern as SendConfigInfo_comm for the data-package endpoint. The payload is
            // logged first and the raw body is returned on HTTP 200.
            logJournal.Write("--------SendConfigInfo_def-----postData----" + postData);
            HttpHelper http = new HttpHelper();
            HttpItem item = new HttpItem()
            {
                URL = APIUrl.Api_Url + "/software/teamsetinfo/softwaretoapp/def",//URL  
                Method = "post",
                ContentType = "application/json;charset=UTF-8",
                PostDataType = Enum.PostDataType.String,
                PostEncoding = Encoding.UTF8,
                Postdata = postData
            };
            HttpResult result = http.GetHtml(item);
            string resultData = result.Html;
            logJournal.Write("-------SendConfigInfo_def---------/software/teamsetinfo/softwaretoapp/def----------html-------" + resultData);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                logJournal.Write("-------SendConfigInfo_def---------/software/teamsetinfo/softwaretoapp/def---------HttpStatusCode.OK");
                JObject json = JObject.Parse(resultData);
                string result_code = json["code"].ToString();//返回码 
                if (result_code.Equals("0"))
                {
                    logJournal.Write("-------SendConfigInfo_def---------/software/teamsetinfo/softwaretoapp/def-----code----0");
                    // Only code "0" sets the flag. Any other code still returns the body without
                    // touching the flag.
                    Class1.Config.signalSuccess = true;
                }
                return resultData;

            }
            else
            {
                logJournal.Write("/software/teamsetinfo/softwaretoapp/def------" + resultData);
                Console.WriteLine(">>>>配置信息同步异常  {0}", resultData);
                return string.Format(">>>>配置信息同步异常  {0}", resultData);
            }
        }
        /// <summary>
        /// ws设置API
        /// </summary>
        /// <param name="postData"></param>
        /// <returns></returns>
        public static string SendConfigInfo_drawSet(string postData)
        {
            // Unlike its siblings, this sends form-urlencoded content. postData must already be a
            // key=value&key=value string, and nothing is escaped here.
            logJournal.Write("----------SendConfigInfo_drawSet---------postData--------" + postData);
            HttpHelper http = new HttpHelper();
            HttpItem item = new HttpItem()
            {
                URL = APIUrl.Api_Url + "/software/teamsetinfo/softwaretoapp/drawSet",//URL  
                Method = "post",
                ContentType = "application/x-www-form-urlencoded",
                PostDataType = Enum.PostDataType.String,
                PostEncoding = Encoding.UTF8,
                Postdata = postData
            };
            HttpResult result = http.GetHtml(item);
            string resultData = result.Html;
            logJournal.Write("-------SendConfigInfo_drawSet----------html-------" + resultData);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                JObject json = JObject.Parse(resultData);
                string result_code = json["code"].ToString();//返回码 
                if (result_code.Equals("0"))
                {
                    logJournal.Write("---------SendConfigInfo_drawSet--------code------0----------");
                    // Raises the shared sync flag just as the JSON-based config methods do.
                    Class1.Config.signalSuccess = true;
                }
                return resultData;

            }
            else
            {
                logJournal.Write("/software/teamsetinfo/softwaretoapp/drawSet----" + resultData);
                Console.WriteLine(">>>>配置信息同步异常  {0}", resultData);
                return string.Format(">>>>配置信息同步异常  {0}", resultData);
            }
        }
        /// <summary>
        /// 账号等级同步API
        /// </summary>
        /// <param name="postData"></param>
        /// <returns></returns>
        public static string SendConfigInfo_lev(string postData)
        {
            // Same pattern as the other config syncs for the account-level endpoint, with a JSON
            // body and UTF-8 encoding.
            logJournal.Write("-----SendConfigInfo_lev----------postData-----------" + postData);
            HttpHelper http = new HttpHelper();
            HttpItem item = new HttpItem()
            {
                URL = APIUrl.Api_Url + "/software/teamsetinfo/softwaretoapp/lev",//URL  
                Method = "post",
                ContentType = "application/json;charset=UTF-8",
                PostDataType = Enum.PostDataType.String,
                PostEncoding = Encoding.UTF8,
                Postdata = postData
            };
            HttpResult result = http.GetHtml(item);
            string resultData = result.Html;
            logJournal.Write("-----SendConfigInfo_lev--------/software/teamsetinfo/softwaretoapp/lev------html-------" + resultData);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                JObject json = JObject.Parse(resultData);
                string result_code = json["code"].ToString();//返回码 
                if (result_code.Equals("0"))
                {
                    logJournal.Write("-----SendConfigInfo_lev--------/software/teamsetinfo/softwaretoapp/lev-----code-----0");
                    // Sets the shared flag only when code is "0".
                    Class1.Config.signalSuccess = true;
                }
                return resultData;

            }
            else
            {
                logJournal.Write("/software/teamsetinfo/softwaretoapp/lev------------" + resultData);
                Console.WriteLine(">>>>配置信息同步异常  {0}", resultData);
                return string.Format(">>>>配置信息同步异常  {0}", resultData);
            }
        }

        /// <summary>
        /// Team-info counterpart of the config syncs. It returns the raw body on HTTP 200 and
        /// formatted text otherwise.
        /// </summary>
        public static string SendConfigInfo_teamInfo(string postData)
        {
            logJournal.Write("----SendConfigInfo_teamInfo--------------postData----------" + postData);
            HttpHelper http = new HttpHelper();
            HttpItem item = new HttpItem()
            {
                URL = APIUrl.Api_Url + "/software/teamsetinfo/softwaretoapp/teamInfo",//URL  
                Method = "post",
                ContentType = "application/json;charset=UTF-8",
                PostDataType = Enum.PostDataType.String,
                PostEncoding = Encoding.UTF8,
                Postdata = postData
            };
            HttpResult result = http.GetHtml(item);
            string resultData = result.Html;
            logJournal.Write("-----SendConfigInfo_teamInfo---------/software/teamsetinfo/softwaretoapp/teamInfo-----------html----------" + resultData);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                JObject json = JObject.Parse(resultData);
                string result_code = json["code"].ToString();//返回码 
                if (result_code.Equals("0"))
                {
                    logJournal.Write("-----SendConfigInfo_teamInfo-------/software/teamsetinfo/softwaretoapp/teamInfo-------code------0----");
                    // As in the other config methods, success only raises
                    // Class1.Config.signalSuccess.
                    Class1.Config.signalSuccess = true;
                }
                return resultData;

            }
            else
            {
                logJournal.Write("/software/teamsetinfo/softwaretoapp/teamInfo----配置信息同步异常------" + resultData);
                Console.WriteLine(">>>>配置信息同步异常  {0}", resultData);
                return string.Format(">>>>配置信息同步异常  {0}", resultData);
            }
        }
        /// <summary>
        /// 上传用户提成信息API
        /// </summary>
        /// <param name="postData"></param>
        /// <returns></returns>
        public static bool UsermoneyUpdate(string postData)
        {   
            // Only the HTTP status decides the result. The body is logged but never parsed, so a
            // 200 response carrying a non-zero code still returns true.
            logJournal.Write("------UsermoneyUpdate--淘宝，京东上级提成信息，拼多多购物和提成信息，通过该接口上传给服务器，接口为/software/usermoney/update----post传输的数据为----postData为---------" + postData);
            

            HttpHelper http = new HttpHelper();
            HttpItem item = new HttpItem()
            {
                URL = APIUrl.Api_Url + "/software/usermoney/update",//URL  
                Method = "post",
                ContentType = "application/json;charset=UTF-8",
                PostDataType = Enum.PostDataType.String,
                PostEncoding = Encoding.UTF8,
                Postdata = postData
            };
            HttpResult result = http.GetHtml(item);
            string resultData = result.Html;
            logJournal.Write("----/software/usermoney/update返回的html----" + resultData);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                logJournal.Write("/software/usermoney/update---------------执行成功");
                // True here means the server answered with 200, nothing more.
                return true;
            }
            else
            {
                logJournal.Write("/software/usermoney/update---------------执行失败，进入数据库");
                // The first argument is this method's own name spelled exactly, and the payload is
                // passed unchanged. The other methods call addapilist the same way with their own
                // names.
                Class1.addapilist("UsermoneyUpdate", postData);

                return false;
            }
        }

        /// <summary>
        /// 按单号查询用户昵称API（本地上传单号，服务器查找账号对应的昵称）
        /// </summary>
        /// <param name="postData"></param>
        /// <returns></returns>
        public static string orderfindmiss(string postData)
        {

            // Returns the server's "code" as text on HTTP 200. Any "data" in the body is ignored.
            logJournal.Write("----------orderfindmiss----------------postData--------" + postData);
            HttpHelper http = new HttpHelper();
            HttpItem item = new HttpItem()
            {
                URL = APIUrl.Api_Url + "/software/orders/findmiss",//URL  
                Method = "post",
                ContentType = "application/x-www-form-urlencoded",
                PostDataType = Enum.PostDataType.String,
                PostEncoding = Encoding.UTF8,
                Postdata = postData
            };
            HttpResult result = http.GetHtml(item);
            string resultData = result.Html;
            logJournal.Write("----orderfindmiss------------/software/orders/findmiss---------html------" + resultData);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                logJournal.Write("/software/orders/findmiss-------------执行成功");
                JObject json = JObject.Parse(resultData);
                string result_code = json["code"].ToString();
                // For example, a body {"code":0} yields "0". Callers compare this string
                // themselves.
                return result_code;
            }
            else
            {
                logJournal.Write("/software/orders/findmiss-------------执行失败，存入数据库");
                Class1.addapilist("orderfindmiss", postData);
                // The fixed text 6001 is returned in place of a server code, and the payload is
                // passed to addapilist.
                return "6001";
            }
        }
        /// <summary>
        /// 同步用户昵称
        /// </summary>
        /// <param name="postData"></param>
        /// <returns></returns>
        public static bool sendNickName(string postData)
        {
            // Returns true only when the status is 200 and code is "0". A failed nickname is
            // logged but not passed to addapilist.
            logJournal.Write("-------sendNickName----------postData------" + postData);

            HttpHelper http = new HttpHelper();
            HttpItem item = new HttpItem()
            {
                URL = APIUrl.Api_Url + "/software/user/nickName",//URL  
                Method = "post",
                ContentType = "application/x-www-form-urlencoded",
                PostDataType = Enum.PostDataType.String,
                PostEncoding = Encoding.UTF8,
                Postdata = postData
            };
            HttpResult result = http.GetHtml(item);
            string resultData = result.Html;
            logJournal.Write("--------/software/user/nickName--------html------------" + resultData);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                JObject json = JObject.Parse(resultData);
                string result_code = json["code"].ToString();//返回码 
                if (result_code.Equals("0"))
                {
                    logJournal.Write("--------/software/user/nickName-------------code--------0");
                    // Each outcome is reported twice: to the user-facing log through
                    // Class1._myOnLog and to the journal.
                    Class1._myOnLog("用户昵称发送成功");
                    logJournal.Write("用户昵称发送成功");
                    return true;
                }
                else
                {
                    logJournal.Write("-------/software/user/nickName--------用户昵称发送失败-------code不为0-------");
                    Class1._myOnLog("用户昵称发送失败");
                    logJournal.Write("用户昵称发送失败");
                    return false;
                }


            }
            else
            {
                logJournal.Write("--------/software/user/nickName------------用户昵称发送失败-------------");
                Class1._myOnLog("用户昵称发送失败");
                logJournal.Write("用户昵称发送失败");
                return false;
            }
        }

        /// <summary>
        /// 发送会员锁定信息
        /// </summary>
        /// <param name="postData"></param>
        /// <returns></returns>
        public static bool sendMemberLockInfo(string postData)
        {
            // Same flow as sendNickName for the member lock endpoint, with the same three outcomes
            // and no addapilist call.
            logJournal.Write("-------sendMemberLockInfo----------postData------" + postData);

            HttpHelper http = new HttpHelper();
            HttpItem item = new HttpItem()
            {
                URL = APIUrl.Api_Url + "/software/toapp/grouplev/change",//URL  
                Method = "post",
                ContentType = "application/x-www-form-urlencoded",
                PostDataType = Enum.PostDataType.String,
                PostEncoding = Encoding.UTF8,
                Postdata = postData
            };
            HttpResult result = http.GetHtml(item);
            string resultData = result.Html;
            logJournal.Write("--------通过接口/software/toapp/grouplev/change发送用户锁定信息--------返回的html为------------" + resultData);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                JObject json = JObject.Parse(resultData);
                string result_code = json["code"].ToString();//返回码 
                if (result_code.Equals("0"))
                {
                    logJournal.Write("--------该接口/software/toapp/grouplev/change返回的-------------code为--------0");
                    // Success is reported to both the user-facing log and the journal.
                    Class1._myOnLog("用户锁定信息发送成功");
                    logJournal.Write("用户锁定信息发送成功");
                    return true;
                }
                else
                {
                    logJournal.Write("-------该接口/software/toapp/grouplev/change返回的-------code不为0-------");
                    Class1._myOnLog("用户锁定信息发送失败");
                    logJournal.Write("用户锁定信息发送失败");
                    return false;
                }


            }
            else
            {
                logJournal.Write("--------该接口/software/toapp/grouplev/change------------用户锁定信息发送失败-------------");
                Class1._myOnLog("用户锁定信息发送失败");
                logJournal.Write("用户锁定信息发送失败");
                return false;
            }
        }
        /// <summary>
        /// 上传用户实际账号信息
        /// </summary>
        /// <param name="postData"></param>
        /// <returns></returns>
        public static bool ordersuserchange(string postData)
        {
            // Unlike most methods, this one never logs the response body, only which branch was
            // taken.
            logJournal.Write("-------ordersuserchange--------postData----------" + postData);
            HttpHelper http = new HttpHelper();
            HttpItem item = new HttpItem()
            {
                URL = APIUrl.Api_Url + "/software/orders/ordersuserchange",//URL  
                Method = "post",
                ContentType = "application/json;charset=UTF-8",
                PostDataType = Enum.PostDataType.String,
                PostEncoding = Encoding.UTF8,
                Postdata = postData
            };
            HttpResult result = http.GetHtml(item);
            string resultData = result.Html;
            if (result.StatusCode == HttpStatusCode.OK)
            {
                JObject json = JObject.Parse(resultData);
                string result_code = json["code"].ToString();//返回码 
                // Success needs both code "0" and "data" equal to "OK" exactly, case included.
                // Because of && short-circuiting, "data" is read only when code is "0", and if it
                // is then absent, ToString on null throws.
                if (result_code.Equals("0") && json["data"].ToString().Equals("OK"))
                {
                    logJournal.Write("/software/orders/ordersuserchange-------------执行成功");
                    return true;
                }
                else
                {
                    logJournal.Write("/software/orders/ordersuserchange-------------有返回，返回码不为0，执行失败，需存入数据库");
                    // A code-0 reply whose data is not "OK" also lands here, so that payload is
                    // passed on just like a rejected one.
                    Class1.addapilist("ordersuserchange", postData);
                    return false;
                }


            }
            else
            {
                logJournal.Write("/software/orders/ordersuserchange-------------执行失败");
                Class1.addapilist("ordersuserchange", postData);
                return false;
            }
        }



        /// <summary>
        /// 上传订单号和用户的原始真实昵称
        /// </summary>
        /// <param name="postData"></param>
        /// <returns></returns>
        public static bool SendOrder(string postData)
        {
            // No PostEncoding is set here, unlike most JSON methods, so the body is encoded with
            // HttpHelper's default.
            logJournal.Write("SendOrder----/software/orders/update:=======postdata------" + postData);
            HttpHelper http = new HttpHelper();
            HttpItem item = new HttpItem()
            {
                URL = APIUrl.Api_Url + "/software/orders/update",//URL  
                Method = "post",
                ContentType = "application/json;charset=UTF-8",
                PostDataType = Enum.PostDataType.String,
                Postdata = postData
            };
            HttpResult result = http.GetHtml(item);
            string resultData = result.Html;
            if (result.StatusCode == HttpStatusCode.OK)
            {
                JObject json = JObject.Parse(resultData);
                // Only code "0" counts as success. The body is logged on both outcomes.
                if (json["code"].ToString().Equals("0"))
                {
                    logJournal.Write("SendOrder----/software/orders/update---------------执行成功----html------" + resultData);
                    return true;
                }
                logJournal.Write("SendOrder----/software/orders/update---------------有返回，返回码不为0，执行失败，需存入数据库----html----" + resultData);
                // A server rejection and an HTTP failure both pass the payload to addapilist under
                // the name "SendOrder".
                Class1.addapilist("SendOrder", postData);
                return false;
            }
            else
            {
                // The console line and the journal both carry the raw body.
                Console.WriteLine(">>>>同步订单异常  {0}",resultData);
                logJournal.Write("SendOrder----/software/orders/update---------------执行失败，需存入数据库----html----" + resultData);
                Class1.addapilist("SendOrder", postData);
                return false;
            }
        }

        /// <summary>
        /// 通过同步码装订本机设备
        /// </summary>
        /// <returns></returns>
        public static string softwareToappSyncByCode(string postData)
        {

            // An empty return means success. Both failure paths return non-empty text: the
            // server's msg, or a prefix plus the body.
            logJournal.Write("-------softwareToappSyncByCode---------postData-----------" + postData);
            HttpHelper http = new HttpHelper();
            HttpItem item = new HttpItem()
            {
                URL = APIUrl.Api_Url + "/software/toapp/syncByCode",//URL  
                Method = "post",
                ContentType = "application/x-www-form-urlencoded",
                PostDataType = Enum.PostDataType.String,
                Postdata = postData
            };
            HttpResult result = http.GetHtml(item);
            string resultData = result.Html;
            if (result.StatusCode == HttpStatusCode.OK)
            {
                JObject json = JObject.Parse(resultData);
                string result_code = json["code"].ToString();//返回码 
                if (result_code.Equals("0"))
                {
                    logJournal.Write("/software/toapp/syncByCode-----code为0-------执行成功");

                    // Callers must treat "" as success, not as missing data.
                    return "";
                }
                else
                {
                    logJournal.Write("/software/toapp/syncByCode------------有返回码，但返回码不对，执行失败，需存入数据库");
                    Class1.addapilist("softwareToappSyncByCode", postData);
                    // The payload is passed to addapilist before the server's message is returned.
                    return json["msg"].ToString();
                }



            }
            else
            {
                logJournal.Write("/software/toapp/syncByCode------------执行失败，需存入数据库");
                Class1.addapilist("softwareToappSyncByCode", postData);
                // The fixed prefix is followed by the whole raw body.
                return "使用同步码 绑定用户关系失败：" + resultData;
            }
        }

        /// <summary>
        /// Returns true only on HTTP 200 with code "0". message carries the server's data on
        /// success, or an explanation on failure.
        /// </summary>
        public static bool isCodeUseful(string teamId, string code, out string message)
        {
            // An out parameter must be assigned on every path. Clearing it first covers the
            // branches that set it later.
            message = "";
            HttpHelper http = new HttpHelper();
            // teamId and code are put into the form body without Uri.EscapeDataString, unlike in
            // Login, so they are sent exactly as given.
            HttpItem item = new HttpItem()
            {
                URL = APIUrl.Api_Url + "/software/toapp/isCodeUseful",//URL  
                Method = "post",
                ContentType = "application/x-www-form-urlencoded",
                PostDataType = Enum.PostDataType.String,
                Postdata = string.Format("teamId={0}&code={1}",teamId,code)
            };
            HttpResult result = http.GetHtml(item);
            string resultData = result.Html;
            logJournal.Write("------isCodeUseful-------/software/toapp/isCodeUseful------html-----" + resultData);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                JObject json = JObject.Parse(resultData);
                string result_code = json["code"].ToString();//返回码 
                if (result_code.Equals("0"))
                {
                    logJournal.Write("-------/software/toapp/isCodeUseful--------code-----0--------");
                    // For a JSON string, ToString gives the bare text without quotes. For an
                    // object or array, it gives formatted JSON.
                    message= json["data"].ToString();
                    return true;
                }
                else
                {
                    logJournal.Write("-------/software/toapp/isCodeUseful--------code-----不为0--------");
                    // A rejected code leaves the server's msg in message and falls through to
                    // return false.
                    message = json["msg"].ToString();
                }
            }
            else
            {
                message = "校验同步码异常  " + resultData;
                Console.WriteLine(">>>>同步订单异常  {0}", resultData);
                logJournal.Write(message);
                
            }
            // Both failure branches reach this line with message already filled in.
            return false;
        }
        /// <summary>
        /// 编码64
        /// </summary>
        /// <param name="code_type"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string EncodeBase64(string code_type, string code)
        {
            // Encoding.GetEncoding and GetBytes run outside the try, so an unknown encoding name
            // or a null code throws to the caller. For example, ("utf-8", "abc") returns "YWJj".
            string encode = "";
            byte[] bytes = Encoding.GetEncoding(code_type).GetBytes(code);
            try
            {
                encode = Convert.ToBase64String(bytes);
            }
            catch
            {
                encode = code;
            }
            return encode;
        }
        /// <summary>
        /// 反算64位编码
        /// </summary>
        /// <param name="code_type"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string DecodeBase64(string code_type, string code)
        {
            // All the work sits inside the try, so invalid Base64, an unknown encoding name or
            // null input all return code unchanged. Any input that happens to be valid Base64,
            // such as "abcd", is decoded rather than returned as is.
            string decode = "";
            try
            {
                byte[] bytes = Convert.FromBase64String(code);
                // "YWJj" with "utf-8" decodes to "abc". "abc!" is not Base64 because of '!', so it
                // comes back unchanged.
                decode = Encoding.GetEncoding(code_type).GetString(bytes);
            }
            catch
            {
                decode = code;
            }
            return decode;
        }

        /// <summary>
        /// Three results are possible: "data" as text on code "0", "-999" on code "299", and ""
        /// otherwise. A "" cannot tell a rejected code apart from an HTTP failure.
        /// </summary>
        public static string getcanDraw(string postData)
        {
            logJournal.Write("-----getcanDraw---------postData--------" + postData);
            HttpHelper http = new HttpHelper();
            HttpItem item = new HttpItem()
            {
                URL = APIUrl.Api_Url + "/software/usermoney/canDraw",//URL  
                Method = "post",
                ContentType = "application/x-www-form-urlencoded",
                PostDataType = Enum.PostDataType.String,
                Postdata = postData
            };
            HttpResult result = http.GetHtml(item);
            string resultData = result.Html;
            if (result.StatusCode == HttpStatusCode.OK)
            {
                JObject json = JObject.Parse(resultData);
                string result_code = json["code"].ToString();//返回码 0成功  100参数为空  300用户id为空  305计算异常  198实际账户不在在
                if (result_code == "0")
                {
                    logJournal.Write("/software/usermoney/canDraw------code为0--------执行成功");
                    // "data" is returned as text. A JSON number like 12.5 becomes "12.5".
                    return json["data"].ToString();
                }
                else if (result_code == "299")
                {
                    logJournal.Write("/software/usermoney/canDraw------code为299--------299返回码为用户占位时请求余额返回的，直接放行，不做任何修改");
                    // This is the only case that maps a non-zero code to its own return value, and
                    // it skips addapilist.
                    return "-999";
                }
                else
                {
                    logJournal.Write("/software/usermoney/canDraw------code不为0--------有返回码，但返回码不对，执行失败，需存入数据库");
                    Class1.addapilist("getcanDraw", postData);
                    // Any code other than "0" and "299" passes the payload to addapilist and
                    // returns empty text.
                    return "";
                }

            }
            else
            {
                logJournal.Write("/software/usermoney/canDraw--------------执行失败，需存入数据库");
                Class1.addapilist("getcanDraw", postData);
                // Returns the same empty text as the rejected-code branch above.
                return "";
            }
        }
        /// <summary>
        /// Returns "data" on code "0" and "" on every failure. Failures are reported through
        /// Class1._myOnLog, but no payload is passed to addapilist.
        /// </summary>
        public static string userRegist(string postData)
        {
            logJournal.Write("-------userRegist---------postData-------" + postData);
            HttpHelper http = new HttpHelper();
            HttpItem item = new HttpItem()
            {
                URL = APIUrl.Api_Url + "/software/user/regist",//URL  
                Method = "post",
                ContentType = "application/x-www-form-urlencoded",
                PostDataType = Enum.PostDataType.String,
                Postdata = postData
            };
            HttpResult result = http.GetHtml(item);
            string resultData = result.Html;
            logJournal.Write("-------/software/user/regist-------html------" + resultData);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                JObject json = JObject.Parse(resultData);
                string result_code = json["code"].ToString();//返回码 0 注册成功 -1 数据库错误  101 用户名已存在 500200 用户名或密码不正确
                if (result_code == "0")
                {
                    logJournal.Write("------/software/user/regist-------code-----0--");
                    // The returned text is whatever "data" holds, with a bare string giving no
                    // quotes.
                    return json["data"].ToString();
                }
                else
                {
                    logJournal.Write("/software/user/regist-------code不为0---------" + json["msg"].ToString());
                    // DateTime.Now is concatenated straight onto the message with no separator, in
                    // the current culture's format.
                    Class1._myOnLog(DateTime.Now+ json["msg"].ToString());
                    return "";
                }
            }
            else
            {
                logJournal.Write("/software/user/regist-->超级APP请求返回状态码错误");
                // An HTTP failure is reported with a fixed text rather than the body, which is
                // only in the journal.
                Class1._myOnLog(DateTime.Now + "-->超级APP请求返回状态码错误");
                return "";
            }
        }
        /// <summary>
        /// 远程订单包
        /// </summary>
        /// <param name="postData"></param>
        /// <returns></returns>
        public static string softwareToappOrders(string postData)
        {
            // Returns "" on success, the server's msg on a rejected code, and a prefix plus the
            // body on HTTP failure. No PostEncoding is set.
            logJournal.Write("------softwareToappOrders--------------postData-------------" + postData);
            HttpHelper http = new HttpHelper();
            HttpItem item = new HttpItem()
            {
                URL = APIUrl.Api_Url + "/software/toapp/orders",//URL  
                Method = "post",
                ContentType = "application/json;charset=UTF-8",
                PostDataType = Enum.PostDataType.String,
                Postdata = postData
            };
            HttpResult result = http.GetHtml(item);
            string resultData = result.Html;
            logJournal.Write("------/software/toapp/orders--------html------" + resultData);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                JObject json = JObject.Parse(resultData);
                string result_code = json["code"].ToString();//返回码 
                if (result_code.Equals("0"))
                {
                    logJournal.Write("/software/toapp/orders------------执行成功");

                    // Empty text is the success signal, as in softwareToappSyncByCode.
                    return "";
                }
                else
                {
                    logJournal.Write("/software/toapp/orders------------有返回码，返回码不为0，执行失败，需存入数据库");
                    Class1.addapilist("softwareToappOrders", postData);
                    // The payload is passed to addapilist before the server's message is returned.
                    return json["msg"].ToString();
                }
            }
            else
            {
                logJournal.Write("/software/toapp/orders------------执行失败，需存入数据库");
                Class1.addapilist("softwareToappOrders", postData);
                // A non-200 status also passes the payload to addapilist, and the body is added
                // after the fixed prefix.
                return "订单信息同步失败：" + resultData;
            }
        }
        /// <summary>
        /// 用户资料信息包
        /// </summary>
        /// <param name="postData"></param>
        /// <returns></returns>
        public static string softwareToappWallet(string postData)
        {
            // Same three-way result as softwareToappOrders, but it sets UTF-8 PostEncoding for the
            // JSON body.
            logJournal.Write("---------softwareToappWallet------postData------" + postData);
            HttpHelper http = new HttpHelper();
            HttpItem item = new HttpItem()
            {
                URL = APIUrl.Api_Url + "/software/toapp/wallet",//URL  
                Method = "post",
                ContentType = "application/json;charset=UTF-8",
                PostDataType = Enum.PostDataType.String,
                PostEncoding = Encoding.UTF8,
                Postdata = postData
            };
            HttpResult result = http.GetHtml(item);
            string resultData = result.Html;
            logJournal.Write("---------客户端通过/software/toapp/wallet接口接收到的-------------html为---------" + resultData);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                JObject json = JObject.Parse(resultData);
                string result_code = json["code"].ToString();//返回码 
                if (result_code.Equals("0"))
                {
                    logJournal.Write("/software/toapp/wallet--------------执行成功");
                    // Empty text means success. Both failure paths pass the payload to addapilist.
                    return "";
                }
                else
                {
                    logJournal.Write("/software/toapp/wallet--------------返回码不为0,执行失败，需存入数据库");
                    Class1.addapilist("softwareToappWallet", postData);
                    return json["msg"].ToString();
                }
            }
            else
            {
                logJournal.Write("/software/toapp/wallet--------------执行失败，需存入数据库");
                Class1.addapilist("softwareToappWallet", postData);
                // The fixed prefix is followed by the raw body.
                return "用户资料信息同步失败：" + resultData;
            }
        }
    }



}
