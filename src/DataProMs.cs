/*
 * Reads asset and user rows over ODBC and writes batch numbers and dock records. Every method
 * opens its own OdbcConnection in a using block, so the connection is closed on return. Each
 * reports its outcome through the return value: null on success, otherwise a fixed message, with
 * details written by Log.WriteLog. The phone lookups build their SQL as text and run it through
 * GetData against ConfigData.FRIMS_CON, which stays null until ConfigData.GetConfigData fills it.
 * The other methods take their connection string from the caller.
 */
using System;
using System.Data;

namespace DockLibrary
{
    class DataProMs
    {
        public string GetUserInfo(string cellno, out DataTable dt)
        {
            string result = null;
            dt = null;

            // Searches for the 10-digit form and the form with a leading 1, so a number stored
            // either way matches. For "5551234567", data stays as is and dataNew is "15551234567".
            // For "15551234567", data is "5551234567" and dataNew stays, whatever the first
            // character is. Other lengths search the input twice unchanged, and a null cellno
            // throws from Length before any query.
            string data = cellno;
            string dataNew = cellno;
            if (cellno.Length == 10)
            {
                dataNew = "1" + cellno;
            }
            else if (cellno.Length == 11)
            {
                data = cellno.Substring(1);
            }
            string sql = "SELECT * FROM Brims.dbo.Asset WHERE Asset_Phone='" + SqlValue(data) + "' OR Asset_Phone='" + SqlValue(dataNew) + "'";
            result = this.GetData(ConfigData.FRIMS_CON, sql, out dt);

            return result;
        }

        /// <summary>
        /// Doubles each single quote, so it's becomes it''s and stays inside its quoted literal.
        /// Null returns null, which concatenation turns into an empty literal ''.
        /// </summary>
        private static string SqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region Database Operation Methods
        /// <summary>
        /// Loads every row into dt. A failed Open returns a fixed message with dt null. A failed
        /// command logs the SQL and driver message and returns another fixed message. dt is created
        /// before Load, so after a failed Load it can be non-null and partly filled; callers must
        /// test the result, not dt.
        /// </summary>
        public string GetData(string connString, string sql, out DataTable dt)
        {
            string result = null;
            dt = null;

            using (System.Data.Odbc.OdbcConnection connection = new System.Data.Odbc.OdbcConnection(connString))
            {
                try
                {
                    connection.Open();
                }
                catch (Exception ex)
                {
                    result = ex.Message;
                    Log.WriteLog("FRIMS-DATA Database Connection Error.");
                    return "FRIMS Database Connection Error.";
                }

                System.Data.Odbc.OdbcCommand command = null;
                System.Data.Odbc.OdbcDataReader reader = null;

                try
                {
                    command = new System.Data.Odbc.OdbcCommand(sql, connection);

                    reader = command.ExecuteReader();
                    dt = new DataTable();
                    dt.Load(reader);
                }
                catch (Exception ex)
                {
                    Log.WriteLog("FRIMS Database Get Operation Error.");
                    Log.WriteLog("SQL: ");
                    Log.WriteLog(sql);
                    Log.WriteLog("Error: ");
                    Log.WriteLog(ex.Message);
                    result = "Error for FRIMS Database Get Data Operation.";
                }
                finally
                {
                    // The reader is closed before the command is disposed, and both before the
                    // using block disposes the connection. Each is null-checked because
                    // construction may have failed before it was assigned.
                    if (reader != null) reader.Close();
                    if (command != null) command.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// The affected-row count is discarded, so a statement that changes no rows still returns
        /// null.
        /// </summary>
        public string SetData(string connString, string sql)
        {
            string result = null;

            using (System.Data.Odbc.OdbcConnection connection = new System.Data.Odbc.OdbcConnection(connString))
            {
                try
                {
                    connection.Open();
                }
                catch (Exception ex)
                {
                    result = ex.Message;
                    Log.WriteLog("FRIMS Database Connection Error.");
                    return "FRIMS Database Connection Error.";
                }

                System.Data.Odbc.OdbcCommand command = null;

                try
                {
                    command = new System.Data.Odbc.OdbcCommand(sql, connection);
                    command.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    Log.WriteLog("FRIMS Database Set Operation Error.");
                    Log.WriteLog("SQL: ");
                    Log.WriteLog(sql);
                    Log.WriteLog("Error: ");
                    Log.WriteLog(ex.Message);
                    result = "Error for FRIMS Database Set Data Operation.";
                }
                finally
                {
                    if (command != null) command.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// Runs the NewBatchNo procedure and returns its output value in batch. batch stays 0
        /// whenever the result is non-null, because it is assigned only after the call and the
        /// conversion both succeed.
        /// </summary>
        public string GetBatchNo(string connString, out int batch)
        {
            string result = null;
            batch = 0;

            using (System.Data.Odbc.OdbcConnection connection = new System.Data.Odbc.OdbcConnection(connString))
            {
                try
                {
                    connection.Open();
                }
                catch (Exception ex)
                {
                    result = ex.Message;
                    Log.WriteLog("FRIMS Database Connection Error.");
                    return "FRIMS Database Connection Error.";
                }


                System.Data.Odbc.OdbcCommand command = null;
                // In ODBC call syntax each ? is bound by position, in the order parameters are
                // added below, not by name. The date stamp must therefore be added before the
                // output parameter.
                string sql = "{call NewBatchNo(?,?)}";

                try
                {
                    command = new System.Data.Odbc.OdbcCommand(sql, connection);
                    command.Parameters.Add(new System.Data.Odbc.OdbcParameter("@pDateStamp", System.DateTime.Now.ToString("yyyyMMdd HH:mm:ss")));
                    System.Data.Odbc.OdbcParameter parameter = new System.Data.Odbc.OdbcParameter();
                    parameter.ParameterName = "@pBatchNo";
                    parameter.OdbcType = System.Data.Odbc.OdbcType.Int;
                    parameter.Size = 32;
                    // Output direction makes the driver write the procedure's value back into
                    // parameter.Value after ExecuteNonQuery; the 0 is only the value sent in.
                    parameter.Direction = System.Data.ParameterDirection.Output;
                    parameter.Value = 0;
                    command.Parameters.Add(parameter);
                    command.ExecuteNonQuery();

                    // A DBNull or non-numeric output makes Convert.ToInt32 throw into the catch,
                    // so batch keeps 0.
                    batch = System.Convert.ToInt32(parameter.Value);
                }
                catch (Exception ex)
                {
                    Log.WriteLog("FRIMS Database Set Operation Error.");
                    Log.WriteLog("SQL: ");
                    Log.WriteLog(sql);
                    Log.WriteLog("Error: ");
                    Log.WriteLog(ex.Message);
                    result = "Error for FRIMS Database Get Data Operation.";
                }
                finally
                {
                    if (command != null) command.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// Inserts one row of cellno, ctrl, type and data, stamped with local date and time. Values
        /// are bound as parameters, not quoted into the text as in the phone lookups.
        /// </summary>
        public string SaveDockSql(string connString, string cellno, string ctrl, string type, string data)
        {
            string result = null;

            using (System.Data.Odbc.OdbcConnection connection = new System.Data.Odbc.OdbcConnection(connString))
            {
                try
                {
                    connection.Open();
                }
                catch (Exception ex)
                {
                    result = ex.Message;
                    Log.WriteLog("FRIMS Database Connection Error.");
                    return "FRIMS Database Connection Error.";
                }


                System.Data.Odbc.OdbcCommand command = null;

                try
                {
                    // A single DateTime.Now read feeds both fields, so date and time come from the
                    // same instant, even across midnight. At 14:05:09 the time is "140509", six
                    // characters to match the AddTime size, as yyyyMMdd gives the eight of
                    // AddDate.
                    DateTime dt = System.DateTime.Now;
                    string date = dt.ToString("yyyyMMdd");
                    string time = dt.ToString("HHmmss");
                    command = new System.Data.Odbc.OdbcCommand("INSERT INTO MinovioMobile.dbo.SaveDockSql (TelNo, CtrlNo, DataType, Data, AddDate, AddTime) VALUES (?, ?, ?, ?, ?, ?)", connection);
                    // Sizes are in characters: 16 for the phone, 8 for control, 1 for type and 400
                    // for data. Binding is by position, so this order must match the column list.
                    command.Parameters.Add("@TelNo", System.Data.Odbc.OdbcType.NChar, 16).Value = cellno;
                    command.Parameters.Add("@CtrlNo", System.Data.Odbc.OdbcType.NChar, 8).Value = ctrl;
                    command.Parameters.Add("@DataType", System.Data.Odbc.OdbcType.NChar, 1).Value = type;
                    command.Parameters.Add("@Data", System.Data.Odbc.OdbcType.NChar, 400).Value = data;
                    command.Parameters.Add("@AddDate", System.Data.Odbc.OdbcType.NChar, 8).Value = date;
                    command.Parameters.Add("@AddTime", System.Data.Odbc.OdbcType.NChar, 6).Value = time;
                    command.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    Log.WriteLog("FRIMS Database Set Operation Error.");
                    Log.WriteLog("Error: ");
                    Log.WriteLog(ex.Message);
                    result = "Error for FRIMS Database Set Data Operation.";
                }
                finally
                {
                    if (command != null) command.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// Runs the same insert as SaveDockSql against SaveDockErr. On a failed command it logs the
        /// driver message but not the SQL text.
        /// </summary>
        public string SaveDockErr(string connString, string cellno, string ctrl, string type, string data)
        {
            string result = null;

            using (System.Data.Odbc.OdbcConnection connection = new System.Data.Odbc.OdbcConnection(connString))
            {
                try
                {
                    connection.Open();
                }
                catch (Exception ex)
                {
                    result = ex.Message;
                    Log.WriteLog("FRIMS Database Connection Error.");
                    return "FRIMS Database Connection Error.";
                }


                System.Data.Odbc.OdbcCommand command = null;

                try
                {
                    DateTime dt = System.DateTime.Now;
                    string date = dt.ToString("yyyyMMdd");
                    string time = dt.ToString("HHmmss");
                    command = new System.Data.Odbc.OdbcCommand("INSERT INTO MinovioMobile.dbo.SaveDockErr (TelNo, CtrlNo, DataType, Data, AddDate, AddTime) VALUES (?, ?, ?, ?, ?, ?)", connection);
                    command.Parameters.Add("@TelNo", System.Data.Odbc.OdbcType.NChar, 16).Value = cellno;
                    command.Parameters.Add("@CtrlNo", System.Data.Odbc.OdbcType.NChar, 8).Value = ctrl;
                    command.Parameters.Add("@DataType", System.Data.Odbc.OdbcType.NChar, 1).Value = type;
                    command.Parameters.Add("@Data", System.Data.Odbc.OdbcType.NChar, 400).Value = data;
                    command.Parameters.Add("@AddDate", System.Data.Odbc.OdbcType.NChar, 8).Value = date;
                    command.Parameters.Add("@AddTime", System.Data.Odbc.OdbcType.NChar, 6).Value = time;
                    command.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    Log.WriteLog("Database Set Operation Error.");
                    Log.WriteLog("SQL: ");
                    Log.WriteLog("Error: ");
                    Log.WriteLog(ex.Message);
                    result = "Error for FRIMS Database Set Data Operation.";
                }
                finally
                {
                    if (command != null) command.Dispose();
                }
            }

            return result;
        }
        #endregion

        #region Get User Info From Sql
        /// <summary>
        /// Get User Info From Sql
        /// </summary>
        public string GetUserInfo(string cellno, out BasicUserInfo bUserInfo)
        {
            string result = null;
            bUserInfo = null;

            // If the query succeeds but finds no row, both result and bUserInfo come back null, so
            // callers must test bUserInfo as well as result.
            DataTable dt;
            result = GetUserInfoNew(cellno, out dt);
            if (result == null)
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Only the first row is read. The query has no ORDER BY, so when several
                    // assets share the number, the database decides which comes first.
                    DataRow dr = dt.Rows[0];
                    bUserInfo = new BasicUserInfo();
                    // A NULL column reads as DBNull, whose ToString is empty, so an asset with no
                    // matching department or customer gets empty IDs instead of an error. TrimEnd
                    // drops trailing spaces.
                    bUserInfo.Asset_ID = dr["Asset_ID"].ToString();
                    bUserInfo.Dept_ID = dr["Dept_ID"].ToString();
                    bUserInfo.Cust_ID = dr["Cust_ID"].ToString();
                    bUserInfo.Asset_AppName = dr["Asset_AppName"].ToString().TrimEnd();
                    bUserInfo.Asset_Phone = dr["Asset_Phone"].ToString().TrimEnd();
                    try
                    {
                        // If reading this column throws, bUserInfo keeps the fields already set
                        // and is returned along with the error message.
                        if (dr["Cust_As_Cstr"] != null)
                        {
                            bUserInfo.Conn_String = dr["Cust_As_Cstr"].ToString().TrimEnd();
                        }
                    }
                    catch (Exception ex)
                    {
                        result = ex.Message;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Uses the same phone matching as the other lookup but selects only the six columns
        /// GetUserInfo reads. Asset joins Department on Dept_ID and Department joins Customer on
        /// Cust_ID. The LEFT JOINs keep an asset row that lacks either match, with those columns
        /// NULL.
        /// </summary>
        public string GetUserInfoNew(string cellno, out DataTable dt)
        {
            string result = null;
            dt = null;

            string data = cellno;
            string dataNew = cellno;
            if (cellno.Length == 10)
            {
                dataNew = "1" + cellno;
            }
            else if (cellno.Length == 11)
            {
                data = cellno.Substring(1);
            }
            string sql = "SELECT A.Asset_ID, A.Dept_ID, B.Cust_ID, A.Asset_AppName, A.Asset_Phone, C.Cust_As_Cstr " +
                "FROM Brims.dbo.Asset AS A " +
                "LEFT JOIN Brims.dbo.Department AS B ON A.Dept_ID=B.Dept_ID " +
                "LEFT JOIN Brims.dbo.Customer AS C ON C.Cust_ID=B.Cust_ID " +
                "WHERE A.Asset_Phone='" + SqlValue(data) + "' OR A.Asset_Phone='" + SqlValue(dataNew) + "'";

            result = this.GetData(ConfigData.FRIMS_CON, sql, out dt);

            return result;
        }
        #endregion
    }
}
