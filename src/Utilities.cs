/*
 * Resolves the service's working folder under the current user's Personal (Documents) folder and
 * builds its log, ini and tmp paths from it. Missing folders are created one level at a time, and
 * the process's own Windows account is granted full control on each new one. Errors from creating
 * and copying come back as strings instead of exceptions.
 */
using System;
using System.Threading;
using System.IO;     
using System.Data.Odbc;
using Encryption.Keys;
using System.Web;
using System.Web.Script.Serialization;
using System.Management;

namespace DockLibrary
{
    public class Utilities
    {
        public const string DATA_PATH = "\\cytanix\\service\\Dock";
        public const string LOG_PATH = "\\log";
        public const string INI_PATH = "\\ini";
        public const string TMP_PATH = "\\tmp";

        /// <summary>
        /// If left empty, it is filled on first use. A value set beforehand is used as is.
        /// </summary>
        public static string WORK_PATH = "";

        public static string GetWorkPath()
        {
            if (string.IsNullOrEmpty(WORK_PATH))
            {
                string personalPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                WORK_PATH = personalPath + DATA_PATH;
            }
            // Runs on every call, so a deleted root folder is recreated. The log, ini and tmp
            // getters do not create their own subfolders.
            CheckPath(WORK_PATH);
            return WORK_PATH;
        }

        public static string GetLogPath()
        {
            return GetWorkPath() + LOG_PATH;
        }

        public static string GetIniPath()
        {
            return GetWorkPath() + INI_PATH;
        }

        public static string GetTmpPath()
        {
            return GetWorkPath() + TMP_PATH;
        }

        public static string CheckPath(string mPath)
        {
            string sResult = null;
            if (!System.IO.Directory.Exists(mPath))
            {
                string[] sa;
                // The path is rebuilt one segment at a time, creating each missing level: "C:\a\b"
                // gives "C:\a" then "C:\a\b". A path starting with \\ splits as "", "", server,
                // share and so on, so "\\srv" becomes the root and building starts at the share.
                // The path needs at least one backslash, because sa[1] is read.
                sa = mPath.Split('\\');
                string tmp = sa[0];
                int indx = 1;
                if (string.IsNullOrEmpty(sa[1]))
                {
                    tmp = "\\\\" + sa[2];
                    indx = 3;
                }
                for (int i = indx; i < sa.Length; i++)
                {
                    tmp = tmp + "\\" + sa[i];
                    if (!System.IO.Directory.Exists(tmp))
                    {
                        sResult = CreateDir(tmp);
                        // Stops at the first level that cannot be created and returns its message.
                        // Null means every level now exists.
                        if (sResult != null) break;
                    }
                }
            }
            return sResult;
        }

        /// <summary>
        /// Grants the service's own account full control on the new folder; other accounts get only
        /// what the parent folder gives them. Any failure becomes a returned message instead of an
        /// exception.
        /// </summary>
        public static string CreateDir(string mPath)
        {
            string sResult = null;
            try
            {
                System.IO.Directory.CreateDirectory(mPath);
                System.Security.AccessControl.DirectorySecurity security = System.IO.Directory.GetAccessControl(mPath);
                security.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(System.Security.Principal.WindowsIdentity.GetCurrent().User,
        System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow));
                System.IO.Directory.SetAccessControl(mPath, security);
            }
            catch (Exception e)
            {
                sResult = "CheckPath - Error: " + e.Message;
            }
            return sResult;
        }

        public static string CopyFile(string mScrFile, string mDestFile)
        {
            string sResult = null;
            try
            {
                // File.Copy is called without overwrite, so copying onto an existing destination
                // fails and its message is returned.
                System.IO.File.Copy(mScrFile, mDestFile);
            }
            catch (Exception e)
            {
                sResult = "CopyFile - Error: " + e.Message;
            }
            return sResult;
        }
    }
}
