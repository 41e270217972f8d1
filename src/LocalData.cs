using System;
using System.IO;
using System.Windows.Forms;

namespace dalretix
{
    /// <summary>
    /// Local data of the program: the error log beside it.
    /// </summary>
    public class LocalData
    {
        //写日志:时间、标题、信息各占一行中的一段,追加到程序目录下的log.txt
        public static void wlogMsg(string msg, string title)
        {
            try
            {
                File.AppendAllText(Path.Combine(Application.StartupPath, "log.txt"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + title + " " + msg + Environment.NewLine);
            }
            catch
            {
                // Called from catch blocks: a log that cannot be written is dropped.
            }
        }
    }
}
