/*
 * Carries the per-user record from DataProMs.GetUserInfo; Process reads Cust_ID and Conn_String
 * from it.
 */
namespace DockLibrary
{
    public class BasicUserInfo
    {
    #region Asset Info
    public string Asset_ID;
    public string Dept_ID;
    public string Cust_ID;
    public string Asset_AppName;
    public string Asset_Phone;
    public string Conn_String;
    #endregion
    }
}
