/*
 * Inserts one audit row into a MinovioMobile table over ODBC through three static methods that
 * differ only in target table, column set and the size given to the Data parameter. Each opens its
 * own connection from ConfigData.MOBIL_CON, binds values positionally, stamps the row with the
 * local date and time, and disposes the connection on exit. Each returns null on success and a
 * fixed error message otherwise, logging details through Log.WriteLog.
 */
using System;
using System.Data.Odbc;

namespace DockLibrary
{
    class DockUpdateMs
    {
        public static String SaveDockSqlPro(String cellno, String ctrl, String prono, String method, String type, String data)
        {
            String errmsg = null;

            OdbcConnection conn = new OdbcConnection(ConfigData.MOBIL_CON);

            try
            {
                conn.Open();
            }
            catch (Exception e)
            {
                errmsg = e.Message;
                Log.WriteLog("FRIMS Database Connection Error.");
                // Disposed by hand because the early return skips the using block below, which
                // disposes the connection on every other path.
                conn.Dispose();
                // The caller gets this fixed text; the driver's message is neither returned nor
                // logged.
                return "FRIMS Database Connection Error.";
            }

            using (conn)
            {
                // ODBC ignores the parameter names and binds each '?' by position, so the
                // Parameters.Add calls below must stay in the same order as the column list.
                using (OdbcCommand cmd = new OdbcCommand(
                    "INSERT INTO " +
                    "MinovioMobile.dbo.SaveDockSqlPro " +
                    "(TelNo, CtrlNo, ProNo, Method, DataType, Data, AddDate, AddTime) VALUES " +
                    "(?, ?, ?, ?, ?, ?, ?, ?)", conn))
                {
                    try
                    {
                        DateTime iTime = DateTime.Now;
                        // yyyyMMdd always gives eight digits and HHmmss gives six on a 24-hour
                        // clock, matching the NChar sizes 8 and 6 declared for AddDate and
                        // AddTime.
                        String iDate = iTime.ToString("yyyyMMdd");
                        String iTim = iTime.ToString("HHmmss");

                        cmd.Parameters.Add("@TelNo",    OdbcType.NChar, 16).Value = cellno;
                        cmd.Parameters.Add("@CtrlNo",   OdbcType.NChar, 8).Value = ctrl;
                        cmd.Parameters.Add("@ProNo",    OdbcType.NChar, 10).Value = prono;
                        cmd.Parameters.Add("@Method",   OdbcType.NChar, 30).Value = method;
                        cmd.Parameters.Add("@DataType", OdbcType.NChar, 1).Value = type;
                        // Data is declared with length 400 here; the two methods below declare
                        // 500.
                        cmd.Parameters.Add("@Data",     OdbcType.NChar, 400).Value = data;
                        cmd.Parameters.Add("@AddDate",  OdbcType.NChar, 8).Value = iDate;
                        cmd.Parameters.Add("@AddTime",  OdbcType.NChar, 6).Value = iTim;

                        // Any failure while binding or executing is logged with the exception
                        // message and turned into a fixed error string; the using blocks still
                        // dispose the command and connection.
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception e)
                    {
                        Log.WriteLog("FRIMS Database Save Dock SQL Pro Error.");
                        Log.WriteLog("Error: ");
                        Log.WriteLog(e.Message);

                        errmsg = "Error for saving dock sql into FRIMS Database.";
                    }
                }
            }

            // Null means the row was inserted.
            return errmsg;
        }

        /// <summary>
        /// Same flow as SaveDockSqlPro, but it adds a Customer column, drops DataType and targets
        /// the SaveDockMulti table.
        /// </summary>
        public static String SaveDockMultiPro(String customer, String cellno, String ctrl, String prono, String method, String data)
        {
            String errmsg = null;

            OdbcConnection conn = new OdbcConnection(ConfigData.MOBIL_CON);

            try
            {
                conn.Open();
            }
            catch (Exception e)
            {
                errmsg = e.Message;
                Log.WriteLog("FRIMS Database Connection Error.");
                conn.Dispose();
                return "FRIMS Database Connection Error.";
            }

            using (conn)
            {
                using (OdbcCommand cmd = new OdbcCommand(
                     "INSERT INTO MinovioMobile.dbo.SaveDockMulti (Customer, TelNo, CtrlNo, ProNo, Method, Data, AddDate, AddTime) VALUES (?, ?, ?, ?, ?, ?, ?, ?)",
                     conn))
                {
                    try
                    {
                        DateTime iTime = DateTime.Now;
                        String iDate = iTime.ToString("yyyyMMdd");
                        String iTim = iTime.ToString("HHmmss");

                        // Customer is bound first because it is first in the column list; with
                        // positional binding the order, not the name, decides the column.
                        cmd.Parameters.Add("@Customer",   OdbcType.NChar, 20).Value = customer;
                        cmd.Parameters.Add("@TelNo",    OdbcType.NChar, 16).Value = cellno;
                        cmd.Parameters.Add("@CtrlNo",   OdbcType.NChar, 8).Value = ctrl;
                        cmd.Parameters.Add("@ProNo",    OdbcType.NChar, 10).Value = prono;
                        cmd.Parameters.Add("@Method",   OdbcType.NChar, 30).Value = method;
                        cmd.Parameters.Add("@Data",     OdbcType.NChar, 500).Value = data;
                        cmd.Parameters.Add("@AddDate",  OdbcType.NChar, 8).Value = iDate;
                        cmd.Parameters.Add("@AddTime",  OdbcType.NChar, 6).Value = iTim;

                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception e)
                    {
                        Log.WriteLog("MinovioMobile Database Insert SaveDockMulti Pro Error.");
                        Log.WriteLog("Error: ");
                        Log.WriteLog(e.Message);

                        errmsg = "Error: Insert Data into SaveDockMulti in MinovioMobile Database.";
                    }
                }
            }

            return errmsg;
        }

        /// <summary>
        /// Matches SaveDockMultiPro in columns, sizes and flow; only the target table DataDockMulti
        /// and the logged and returned error texts differ.
        /// </summary>
        public static String DataDockMultiPro(String customer, String cellno, String ctrl, String prono, String method, String data)
        {
            String errmsg = null;

            OdbcConnection conn = new OdbcConnection(ConfigData.MOBIL_CON);

            try
            {
                conn.Open();
            }
            catch (Exception e)
            {
                errmsg = e.Message;
                Log.WriteLog("FRIMS Database Connection Error.");
                conn.Dispose();
                return "FRIMS Database Connection Error.";
            }

            using (conn)
            {
                using (OdbcCommand cmd = new OdbcCommand(
                     "INSERT INTO MinovioMobile.dbo.DataDockMulti (Customer, TelNo, CtrlNo, ProNo, Method, Data, AddDate, AddTime) VALUES (?, ?, ?, ?, ?, ?, ?, ?)",
                     conn))
                {
                    try
                    {
                        DateTime iTime = DateTime.Now;
                        String iDate = iTime.ToString("yyyyMMdd");
                        String iTim = iTime.ToString("HHmmss");

                        cmd.Parameters.Add("@Customer", OdbcType.NChar, 20).Value = customer;
                        cmd.Parameters.Add("@TelNo",    OdbcType.NChar, 16).Value = cellno;
                        cmd.Parameters.Add("@CtrlNo",   OdbcType.NChar, 8).Value = ctrl;
                        cmd.Parameters.Add("@ProNo",    OdbcType.NChar, 10).Value = prono;
                        cmd.Parameters.Add("@Method",   OdbcType.NChar, 30).Value = method;
                        cmd.Parameters.Add("@Data",     OdbcType.NChar, 500).Value = data;
                        cmd.Parameters.Add("@AddDate",  OdbcType.NChar, 8).Value = iDate;
                        cmd.Parameters.Add("@AddTime",  OdbcType.NChar, 6).Value = iTim;

                        // A failure here leaves errmsg set to the fixed text below instead of
                        // null.
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception e)
                    {
                        Log.WriteLog("MinovioMobile Database Insert DataDockMulti Pro Error.");
                        Log.WriteLog("Error: ");
                        Log.WriteLog(e.Message);

                        errmsg = "Error: Insert Data into DataDockMulti in MinovioMobile Database.";
                    }
                }
            }

            // Returns null only if both the open and the insert succeeded.
            return errmsg;
        }
    }
}
