/*
 * Appends timestamped lines to an hourly text file under the log path, in folders for year, month
 * and day. WriteLog builds the file name, lets Utilities.CheckPath report a problem with the
 * folder, and then writes. Each write opens and closes the file, and a problem comes back as a
 * message rather than an exception.
 */
using System;
using System.IO;

namespace DockLibrary
{
    public class Log
    {
        public static string GetLogFullPath()
        {
            string strLogPath = Utilities.GetLogPath();
            // Parts are not zero-padded, so month 3, day 5 gives ...\3\5.
            string strResult = strLogPath + "\\" + DateTime.Now.Year + "\\" + DateTime.Now.Month + "\\" + DateTime.Now.Day;
            return strResult;
        }

        public static string GetLogFileName(ref string mError)
        {
            mError = null;
            string strFullPath = GetLogFullPath();
            mError = Utilities.CheckPath(strFullPath);
            // One file per hour, named yyyyMMdd_HH.txt, so every write in the same hour goes to
            // the same file.
            string strFileName = strFullPath + "\\" + DateTime.Now.ToString("yyyyMMdd_HH") + ".txt";
            return strFileName;
        }

        public static string WriteLog(string message)
        {
            string sError = null;
            string strFileName = Log.GetLogFileName(ref sError);
            if (sError != null) return sError;
            sError = Log.Write(strFileName, message);
            return sError;
        }

        public static string WriteEmptyLine()
        {
            // WriteEmptyLine and WriteDashedLine return null whatever WriteLog reports.
            string sError = null;
            Log.WriteLog(string.Empty);
            return sError;
        }

        public const string DOUBLE_DASHED_LINE = "=========================================================================================";
        public static string WriteDashedLine()
        {
            string sError = null;
            Log.WriteLog(DOUBLE_DASHED_LINE);
            return sError;
        }


        private static string Write(string filename, string message)
        {
            string sError = null;
            StreamWriter W = null;
            try
            {
                if (File.Exists(filename))
                {
                    W = File.AppendText(filename);
                }
                else
                {
                    W = new System.IO.StreamWriter(filename);
                }
                // Every line starts with the time to the second and " - ", so an empty message
                // still leaves a timestamp.
                string text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " - " + message;
                W.Flush();
                W.WriteLine(text);
            }
            catch (Exception ex)
            {
                sError = ex.Message;
            }
            finally
            {
                if (W != null) W.Close();
            }
            return sError;
        }
    }
}
