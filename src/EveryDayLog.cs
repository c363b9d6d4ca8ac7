/*
 * Appends timestamped lines to one UTF-8 text file per day, kept in a named folder under Cache
 * beneath the process's current directory. LogPath is read on each Write, so the folder is created
 * on demand and the date-based file name moves to a new file after local midnight. Delete removes
 * whatever path it is given, not only log files.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace DraroRio
{
    public class EveryDayLog
    {
        public String OUTLOG_FILEDIRECTORY = null;

        /// <summary>
        /// Field initializers run before the constructor body, so the constructor can build on this
        /// value.
        /// </summary>
        public String rootCachePath =  System.IO.Directory.GetCurrentDirectory()+ "/Cache/";

        public EveryDayLog(String folderName)
        { 
            // For example, folderName "chat" gives the current directory plus "/Cache/chat/".
            OUTLOG_FILEDIRECTORY = rootCachePath + folderName+"/";
        }

        public Boolean Write(string needWriteInfo)
        {

            bool success = false;
            if (File.Exists(LogPath))
            {
                // FileShare.ReadWrite lets other handles keep the same file open while this line
                // is appended.
                using (FileStream fsWrite = new FileStream(LogPath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                {
                    //使用StreamWriter来往文件中写入内容
                    using (StreamWriter sw = new StreamWriter(fsWrite, System.Text.Encoding.UTF8))
                    {
                        // Lines added to an existing file separate the timestamp from the message
                        // with three spaces.
                        sw.WriteLine(DateTime.Now + "   " + needWriteInfo);
                        success = true;
                        sw.Close();
                    }
                    fsWrite.Close();
                }
            }
            else
            {
                // Append also serves a writer that creates the file after the exists check.
                using (FileStream fs = new FileStream(LogPath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                {
                    using (StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.UTF8))
                    {
                        // The first line of a new file uses ": " as the separator instead.
                        sw.WriteLine(DateTime.Now + ": " + needWriteInfo);
                        success = true;
                        sw.Close();
                    }
                    fs.Close();
                }
            }
            return success;
        }

        /// <summary>
        /// Returns false when nothing exists at path; it returns true only after File.Delete
        /// completes.
        /// </summary>
        public Boolean Delete(string path)
        {
            bool success = false;
            if (File.Exists(path))
            {
                File.Delete(path);
                success = true;
            }           
            return success;
        }

        private String LogPath
        {
            get
            {
                String logFilder = OUTLOG_FILEDIRECTORY;
                // CreateDirectory also creates a missing Cache parent folder.
                if (!Directory.Exists(logFilder))
                {
                    Directory.CreateDirectory(logFilder);
                }

                return logFilder + DateTime.Today.ToString("yyyy-MM-dd") + ".txt";
            }
        }

    }
}
