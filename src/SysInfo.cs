/*
 * Finds a local fixed disk through WMI and builds the document-capture folder under it, caching
 * each path in the single shared instance. GetDocumentCapturePath fills HARD_DISK through
 * GetHardDisk, then creates each folder level only while its cached path is still null. Later
 * calls therefore skip both the WMI query and the directory checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.IO;

namespace DockLibrary
{
    public sealed class SysInfo
    {
        /// <summary>
        /// This cache is shared by all callers and is not cleared when a later folder step fails,
        /// so a retry reuses the same disk.
        /// </summary>
        private string HARD_DISK = null;
        private string BWS = null;
        private string BWS_SERVR = null;
        private string BWS_SERVR_DOC_C = null;
        public static readonly SysInfo instance = new SysInfo();
        private SysInfo() { }

        /// <summary>
        /// Builds and creates &lt;disk&gt;\brimswebservice\server\dc step by step. Any failure
        /// returns null, and a later call tries again from brimswebservice.
        /// </summary>
        public string GetDocumentCapturePath()
        {
            string ret = null;
            try
            {
                if (HARD_DISK == null) GetHardDisk();
                if (BWS == null)
                {
                    BWS = HARD_DISK + "\\brimswebservice";
                    if (!Directory.Exists(BWS)) Directory.CreateDirectory(BWS);
                }
                if (BWS_SERVR == null)
                {
                    BWS_SERVR = BWS + "\\server";
                    if (!Directory.Exists(BWS_SERVR)) Directory.CreateDirectory(BWS_SERVR);
                }
                if (BWS_SERVR_DOC_C == null)
                {
                    BWS_SERVR_DOC_C = BWS_SERVR + "\\dc";
                    if (!Directory.Exists(BWS_SERVR_DOC_C)) Directory.CreateDirectory(BWS_SERVR_DOC_C);
                }
                // For example, with HARD_DISK set to D: the result is
                // D:\brimswebservice\server\dc.
                ret = BWS_SERVR_DOC_C;
            }
            catch(Exception)
            { BWS = BWS_SERVR = BWS_SERVR_DOC_C = null; }
            return ret;
        }

        public string GetHardDisk()
        {
            if (HARD_DISK == null)
            {
                List<string> list = GetHardDisks();
                // Takes the last disk in the order WMI returned them, so C: then D: gives D:. With
                // no fixed disk the index is -1 and the access throws, which
                // GetDocumentCapturePath turns into null.
                HARD_DISK = list[list.Count - 1];
            }
            return HARD_DISK;
        }
        private List<string> GetHardDisks()
        {
            SelectQuery mQuery = new SelectQuery("select * from win32_logicaldisk where DriveType=3");
            ManagementObjectSearcher mPartitionSearch = new ManagementObjectSearcher(mQuery);
            List<string> hardDiskList = new List<string>();
            foreach (ManagementObject mManagementObject in mPartitionSearch.Get())
            {
                hardDiskList.Add(mManagementObject["DeviceID"].ToString());
            }
            return hardDiskList;
        }


    }
}
