/*
 * Checks whether a named plugin entry in the local LevelUpdate.xml needs an update and, if so,
 * launches an external updater and ends the current process. CheckUpdate loads that file into the
 * shared static XmlDoc, finds File entries with the given Name, and compares each entry's Version
 * with the Ver values in the history document at its Url. A missing entry is added with a fixed
 * version and the PluginUrlUpdate address, saved, and treated as outdated. updateStart then starts
 * LevelUpdate.exe from the startup folder via MapFile and StartProcess, killing this process only
 * when that start succeeds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using UI.Framework.Forms;

namespace DraroRio.GalmeRex
{
  public  class UpdatePluginService
    {
        public static EveryDayLog logPant = new EveryDayLog("APP_UpdatePlugins");
        //当前自动更新XML位置  
        private static string XMLPath = string.Empty;
        /// <summary>
        /// 程序启动目录
        /// </summary>
        private static string WorkPath = System.Windows.Forms.Application.StartupPath.ToString();
        /// <summary>
        /// XML对象
        /// </summary>
        private static XmlDocument XmlDoc = new XmlDocument();

        /// <summary>
        /// 服务端更新下列表路径
        /// </summary>
        private static string  PluginUrlUpdate = "http://update.example/plugins/SuperappUpdate.xml";
        public static bool Update()
        {
            return true;
        }
        /// <summary>
        /// 执行外部程序  
        /// </summary>
        /// <param name="filename">程序名  </param>
        /// <param name="param">参数  </param>
        /// <returns></returns>
        private static bool StartProcess(string filename, string param = null)
        {
            // Returns false when the file is missing or Process.Start throws, logging the
            // exception rather than rethrowing it; otherwise it starts the file, passing param as
            // arguments when param is not null, waits 100 ms and returns true.
            try
            {
                if (!File.Exists(filename))
                {
                    return false;
                }
                if (File.Exists(filename))
                {
                    if (param != null)
                    {
                        Process.Start(filename, param);
                    }
                    else
                    {
                        Process.Start(filename);
                    }
                    System.Threading.Thread.Sleep(100);
                }
                return true;
            }
            catch (Exception ex)
            {
                logPant.Write("增强插件-----启动更新程序异常---" + ex.Message);
            }
            return false;
        }
        /// <summary>
        /// 更细插件数据
        /// </summary>
        /// <param name="LevelUpdateName"></param>
        public static void CheckUpdate(string LevelUpdateName = "增强插件列表")
        {
            //设置为升级配置文件目录 
            XMLPath =WorkPath + "\\LevelUpdate.xml";
            // XMLPath is rebuilt on every call as the startup folder plus \LevelUpdate.xml; if
            // that file is absent the method throws before reading anything.
            logPant.Write("[增强插件更新]--"+XMLPath);
            //非空验证
            if (!File.Exists(XMLPath)) //找不到配置文件
            {
                throw new Exception("增强插件-- 检测更新---找不到LevelUpdate.xml必备文件");
            }
            //读取本地配置文件
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true; //忽略注释  
            // isSave is set only together with isUpdate, when an entry is added; isUpdate is also
            // set by a newer server version and is never cleared within a call.
            Boolean isSave = false; //是否需要保存内容
            Boolean isUpdate = false;//是否需要升级
            using (XmlReader reader = XmlReader.Create(XMLPath, settings))
            {
                XmlDoc.Load(reader);

                XmlNodeList nodelist = null; ;
                // The document element must be named Files; otherwise root is null and the next
                // line throws out of the method.
                XmlNode root = XmlDoc.SelectSingleNode("Files"); //Files 
                XmlNodeList childlist = root.ChildNodes;  //FileS中  项
                XmlNode Hnode = null; //版本结点

                try
                { //匹配具体插件的 项

                    // Every File element under Files whose Name equals LevelUpdateName matches,
                    // and each match is checked below; if the query throws, nodelist stays null
                    // and the not-found branch adds a new entry.
                    nodelist = XmlDoc.SelectNodes("//Files//File[@Name='" + LevelUpdateName + "']");
                }
                catch (Exception ex)
                {
                    logPant.Write("增强插件-----选择异常"+ex.Message);
                    BaseForm.ShowSuccess("增强插件-----选择异常"+ex.Message, "友情提示");
                    
                    reader.Close();
                }
                logPant.Write(string.Format("[增强插件更新]--判断是否存在nodelist------{0}-------nodelist.Count ={1}", LevelUpdateName, nodelist == null ? 0 : nodelist.Count));
                if (nodelist == null || nodelist.Count == 0)  //未找到对应插件的项
                {
                    logPant.Write("[增强插件更新]--没有找到此项------" + LevelUpdateName);
                    XmlNode newNode = XmlDoc.CreateElement("File"); //创建插件结点
                    //放置属性
                    newNode.Attributes.Append(CreateAttribute(newNode, "Name", LevelUpdateName));
                    newNode.Attributes.Append(CreateAttribute(newNode, "Version", "2020.01.13.1")); //先以低版本均为各个插件不存在
                    newNode.Attributes.Append(CreateAttribute(newNode, "Url", PluginUrlUpdate));
                    root.AppendChild(newNode);
                    // Only flags are set here; the save happens after the using block, once the
                    // reader is disposed and no longer holds the file.
                    try
                    {
                        logPant.Write("[增强插件更新]-保存levelUpdate.xml文件------" + XMLPath);
                        isSave = true;
                        isUpdate = true;
                    }
                    catch (Exception ex)
                    {
                        logPant.Write("增强插件配置----保存LeavlUpdate.xml异常---" + ex.Message);
                        BaseForm.ShowSuccess("增强插件配置----保存LeavlUpdate.xml异常 ---注意插件需要更新---" + ex.Message, "友情提示");
                        reader.Close();
                    }
                }
                else
                {
                    logPant.Write("[增强插件更新]--已经找到此项------" + LevelUpdateName);
                    foreach (XmlNode nl in nodelist)
                    {
                        try
                        {
                            // A missing attribute, an unparsable version, an unreachable Url or a
                            // server document without a History root throws into the catch below,
                            // which handles this entry only; the loop then moves to the next
                            // match.
                            string fileName = nl.Attributes["Name"].Value;
                            String updateUrl = nl.Attributes["Url"].Value;  //获取文件连接
                            Version ndVersion = Version.Parse(nl.Attributes["Version"].Value); //获取本地配置版本
                            logPant.Write("增强插件 -----正在检测" + fileName + "文件包...");

                            XmlDocument doc = new XmlDocument();
                            doc.Load(updateUrl);
                            XmlNode Froot = doc.SelectSingleNode("History"); //文件服务器本地

                            XmlNodeList subNodesList = Froot.SelectNodes("Data"); //从服务器获取的记录

                            List<XmlNode> needHisNodes = new List<XmlNode>();
                            foreach (XmlNode subNode in subNodesList)
                            {
                                // The first newer record sets isUpdate and ends this inner scan;
                                // the outer loop still checks the remaining matches, and one
                                // updater launch below covers them all.
                                Version fVersion = Version.Parse(subNode.Attributes["Ver"].Value);//获取文件服务器上记录的版本
                                if (fVersion > ndVersion)
                                {
                                    //如果是需要更新的话，则设置为更新
                                    isUpdate = true;
                                    break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            reader.Close();
                            logPant.Write("增强插件配置----保存LeavlUpdate.xml异常---" + ex.Message);                            
                            BaseForm.ShowSuccess("增强插件配置----保存LeavlUpdate.xml异常---" + ex.Message, "友情提示");
                        }
                    }
                }
            }

            // In this flow the write happens only when a new entry was added; existing entries are
            // compared, but their Version values stay as they were in the file.
            if (isSave && isUpdate)
            {
               XmlDoc.Save(XMLPath);
            }

            if (isUpdate) //统一加载调用更新器
            {
                updateStart();
            }
        }
        /// <summary>
        /// 开始更新 
        /// </summary>
        private static void updateStart()
        {
            System.Windows.Forms.DialogResult dr_result =  System.Windows.Forms.MessageBox.Show("即将更新增强系列组件，系统会在您确定后自动开始", "插件更新:",  System.Windows.Forms.MessageBoxButtons.OK,  System.Windows.Forms.MessageBoxIcon.Information);

            try
            {
                // The process handle is taken before the launch, LevelUpdate.exe receives
                // FLSystem.exe as its argument, and the kill runs only when StartProcess returns
                // true; any exception here is swallowed, leaving this process running.
                Process curr = Process.GetCurrentProcess(); //先获取现在进程对象再执行exe
                string LevelUpdateStartpath = MapFile("LevelUpdate.exe");
                //对应工作路径（完整路径)
                if (StartProcess(LevelUpdateStartpath, "FLSystem.exe"))
                {
                    curr.Kill();      //先启动，再退出
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// 创建XML的属性
        /// </summary>
        /// <param name="node"></param>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static XmlAttribute CreateAttribute(XmlNode node, string attributeName, string value)
        {
            try
            {
                // Creates the attribute through the node's owner document and sets it with
                // SetNamedItem, which replaces a same-named attribute; returns null instead of
                // throwing if any step fails, such as for a node with no owner document.
                XmlDocument doc = node.OwnerDocument;
                XmlAttribute att = null;
                att = doc.CreateAttribute(attributeName);
                att.Value = value;
                node.Attributes.SetNamedItem(att);
                return att;
            }
            catch (Exception ex)
            {
                string aa = ex.Message;
                return null;
            }

        }
        /// <summary>
        /// 获取程序启动路径
        /// </summary>
        /// <param name="path"></param>
        /// <param name="CreateDirectory"></param>
        /// <returns></returns>
        public static string MapPath(string path = "", Boolean CreateDirectory = true)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return System.Windows.Forms.Application.StartupPath.ToString() + "\\";
            }
            else
            {//Path.Combineencapsulates the proper logic to navigate upwards in a relative path(single or double dots)
                // Path.Combine joins path onto the startup folder, and a rooted path replaces the
                // folder; for example, logs yields <startup>\logs, which is created when
                // CreateDirectory is true and it is missing, since the whole result is treated as
                // a directory.
                path = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath.ToString() + "\\", path);
                if (CreateDirectory && !Directory.Exists(path)) { Directory.CreateDirectory(path); }
                return path;
            }
        }
        /// <summary>
        /// 获取包含文件的文件路径
        /// </summary>
        /// <param name="file"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string MapFile(string file, string path = "")
        {
            // MapPath runs with CreateDirectory true, so a non-empty path folder is created if
            // missing; with the default empty path, LevelUpdate.exe maps to
            // <startup>\LevelUpdate.exe and nothing is created.
            return System.IO.Path.Combine(MapPath(path), file);
        }
    }
}
