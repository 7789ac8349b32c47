// Stand-in for WMI (System.Management), a Windows service that Mono does not implement.
// It holds only what SysInfo calls, and answers its one query, the local fixed disks
// ("select * from win32_logicaldisk where DriveType=3"), from the machine's fixed drives.
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class SelectQuery
    {
        public SelectQuery(string queryString)
        {
            QueryString = queryString;
        }

        public string QueryString { get; set; }
    }

    public class ManagementObjectSearcher
    {
        public ManagementObjectSearcher(SelectQuery query)
        {
            Query = query;
        }

        public SelectQuery Query { get; set; }

        public IEnumerable<ManagementObject> Get()
        {
            List<ManagementObject> disks = new List<ManagementObject>();
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                // WMI names a drive without its trailing separator ("C:" for C:\), so "/" gives "",
                // and SysInfo's DeviceID + "\\brimswebservice" stays a rooted path.
                if (drive.DriveType == DriveType.Fixed)
                    disks.Add(new ManagementObject(drive.Name.TrimEnd(Path.DirectorySeparatorChar)));
            }
            return disks;
        }
    }

    public class ManagementObject
    {
        private readonly string deviceId;

        public ManagementObject(string deviceId)
        {
            this.deviceId = deviceId;
        }

        public object this[string propertyName]
        {
            get { return propertyName == "DeviceID" ? deviceId : null; }
        }
    }
}
