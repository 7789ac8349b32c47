namespace DockLibrary
{
    /// <summary>
    /// Exception record for a pro number scanned under a control number.
    /// </summary>
    public class DockExceptObject
    {
        public string Cdecrtl;//主档号码
        public string Cdepro;//提货单号
        public string Cdeunit;//unit讯息
        /// <summary>
        /// L means load and U means unload.
        /// </summary>
        public string Cdelod;//单号类别L/U
        public string Cdexcod;//异常code
        public string Cdeskid;//托盘数
        public string Cdepcs;//件数
        public string Cdewgt;//重量
        public string Cdeuser;//扫描user
        public string Cdedate;//扫描日期
        public string Cdetime;//扫描时间
        public string Cdevice;//站名
    }
}
