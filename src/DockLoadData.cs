/*
 * Looks up cross-dock headers, details, doors and exceptions in the PRODCTLIBR tables and turns
 * the rows into objects or strings. Each public lookup builds its SQL, runs it through GetData
 * against ConfigData.AS400_CON, checks that rows came back and passes them to DataPro for
 * conversion. AS400_CON is thread-static, so it must be set on the thread that calls; elsewhere it
 * is null and GetData reports an error. Lookups return null on success and a message otherwise,
 * with their out values left null on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;

namespace DockLibrary
{
    class DockLoadData
    {
        /// <summary>
        /// Formats row 0 of the load header (LOADFLAG 'L') for a control and unit. destrm is
        /// written into Crdes first, so the caller's destination replaces the stored one. A query
        /// error becomes a generic message, while a missing row keeps HeaderDataPro's "not
        /// existing" text, so callers can tell the two apart.
        /// </summary>
        public string GetLoadHeader(string cellno, string ctrl, string unit, string destrm, out string data)
        {
            string result = null;
            data = null;

            string sql = this.GetLoadHeaderSql(ctrl, unit);
            DataTable dt;
            result = this.GetData(ConfigData.AS400_CON, sql, out dt);

            if (result == null)
            {
                DockHeaderObject obj;
                result = HeaderDataPro(cellno, dt, out obj);
                if (result == null)
                {
                    DataPro p = new DataPro();
                    obj.Crdes = destrm;
                    data = p.GetHeaderString(obj);
                }
            }
            else
                result = "Error for getting header info.";

            return result;
        }

        /// <summary>
        /// Turns the detail rows for the header's control, terminal, unit and trip into formatted
        /// strings. If the query succeeds but finds no rows, result and outData are both null, not
        /// an empty list.
        /// </summary>
        public string GetLoadDetail(string cellno, DockHeaderObject obj, out List<string> outData)
        {
            string result = null;
            outData = null;

            string sql = this.GetDetailSql(obj);
            DataTable dt;
            result = this.GetData(ConfigData.AS400_CON, sql, out dt);

            if (result == null)
            {
                List<DockDetailObject> detail = this.DetailDataPro(dt);
                if (detail != null && detail.Count > 0)
                {
                    outData = new List<string>();
                    DataPro p = new DataPro();
                    foreach (DockDetailObject o in detail)
                    {
                        outData.Add(p.GetDetailString(o));
                    }
                }
            }
            else
                result = "Error for getting detail info.";

            return result;
        }

        /// <summary>
        /// Works like GetLoadHeader but reads unload headers (LOADFLAG 'U') keyed by terminal, unit
        /// and trip. CRHCTRL DESC makes row 0, the row formatted, the one with the greatest control
        /// number. Crdes is left as read.
        /// </summary>
        public string GetUnloadHeader(string cellno, string trm, string unit, string trip, out string data)
        {
            string result = null;
            data = null;

            string sql = this.GetUnloadHeaderSql(trm, unit, trip);
            DataTable dt;
            result = this.GetData(ConfigData.AS400_CON, sql, out dt);

            if (result == null)
            {
                DockHeaderObject obj;
                result = HeaderDataPro(cellno, dt, out obj);
                if (result == null)
                {
                    DataPro p = new DataPro();
                    data = p.GetHeaderString(obj);
                }
            }
            else
                result = "Error for getting header info.";

            return result;
        }

        /// <summary>
        /// Returns the door record in row 0 as an object. The string overload below runs the same
        /// query and formats that record with GetDoorString. Both give a different fixed message
        /// for no rows than for a query error.
        /// </summary>
        public string GetDoorInfo(string cellno, string trm, string door, out DockDoorObject outObj)
        {
            string result = null;
            outObj = null;

            string sql = this.GetDoorInfoSql(trm, door);
            DataTable dt;
            result = this.GetData(ConfigData.AS400_CON, sql, out dt);

            if (result == null)
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataPro p = new DataPro();
                    outObj = p.GetDoor(dt.Rows[0]);
                }
                else
                {
                    result = "Cannot find door info by door number.";
                }
            }
            else
                result = "Error for getting door info.";

            return result;
        }

        public string GetDoorInfo(string cellno, string trm, string door, out string outData)
        {
            string result = null;
            outData = null;

            string sql = this.GetDoorInfoSql(trm, door);
            DataTable dt;
            result = this.GetData(ConfigData.AS400_CON, sql, out dt);

            if (result == null)
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataPro p = new DataPro();
                    DockDoorObject obj = p.GetDoor(dt.Rows[0]);
                    outData = p.GetDoorString(obj);
                }
                else
                {
                    result = "Cannot find door info by door number.";
                }
            }
            else
                result = "Error for getting door info.";

            return result;
        }

        /// <summary>
        /// Matches records at terminal trm and door number whose two dock-out flags are both '0'.
        /// CRCTRL DESC puts the greatest control number in row 0, the row both GetDoorInfo
        /// overloads read.
        /// </summary>
        public string GetDoorInfoSql(string trm, string door)
        {
            string sql =
                "SELECT CRCTRL, CRUNIT, CRDES "+
                "FROM PRODCTLIBR.CROSSDOCKR " +
                "WHERE CRORG='" + SqlValue(trm) + "' " +
                    "AND CRDOOR='" + SqlValue(door) + "' " +
                    "AND CRDOCKOUT='0' AND CRDOCKOUTT='0' " +
                    "ORDER BY CRCTRL DESC";

            return sql;
        }

        public string GetLoadHeaderSql(string ctrl, string unit)
        {
            string sql =
                "SELECT * FROM PRODCTLIBR.CROSSDOCKH " +
                "WHERE CRHCTRL='" + SqlValue(ctrl) + "' " +
                    "AND PUHPUU='" + SqlValue(unit) + "' " +
                    "AND LOADFLAG='L'";

            return sql;
        }

        public string GetUnloadHeaderSql(string trm, string unit, string trip)
        {
            string sql =
                "SELECT * FROM PRODCTLIBR.CROSSDOCKH " +
                "WHERE PUHTRM='" + SqlValue(trm) + "' " +
                    "AND PUHPUU='" + SqlValue(unit) + "' " +
                    "AND PUHTRP='" + SqlValue(trip) + "' " +
                    "AND LOADFLAG='U' " +
                    "ORDER BY CRHCTRL DESC";

            return sql;
        }

        /// <summary>
        /// obj must be non-null; its Crhctrl, Puhtrm, Puhpuu and Puhtrp select the detail rows. The
        /// LEFT JOIN adds the exception code matched on control and PRO number. A detail without an
        /// exception still appears, with CDEXCOD NULL, and a detail with several exception rows
        /// appears once for each.
        /// </summary>
        public string GetDetailSql(DockHeaderObject obj)
        {
            string sql =
                "SELECT A.CRDCTRL, A.PUHTRM, A.CDDTRM, A.PUHPUU, A.PUHTRP, A.PUHDAT, A.PHPRO#, " +
                "A.OPTNDR, A.PHTPCS, A.PHTWGT, A.CRDTYPE, A.CRDUSER, A.CRDDATE, A.CRDTIME, A.CRDEVICE, " +
                "B.CDEXCOD " +
                "FROM PRODCTLIBR.CROSSDOCKD AS A " +
                "LEFT JOIN PRODCTLIBR.CROSSDOCKE AS B " +
                "ON A.CRDCTRL=B.CDECRTL AND A.PHPRO#=B.CDEPRO " +
                "WHERE A.CRDCTRL='" + SqlValue(obj.Crhctrl) + "' " +
                    "AND A.PUHTRM='" + SqlValue(obj.Puhtrm) + "' " +
                    "AND A.PUHPUU='" + SqlValue(obj.Puhpuu) + "' " +
                    "AND A.PUHTRP='" + SqlValue(obj.Puhtrp) + "'";

            return sql;
        }

        /// <summary>
        /// Returns null on success. If Open fails, the error is logged and a fixed message is
        /// returned at once; if the command fails, the raw driver message is returned.
        /// </summary>
        public string GetData(string connString, string sql, out DataTable dt)
        {
            string result = null;
            dt = null;

            // Most callers in this class replace a non-null result with their own message; only
            // GetLoadDetailByProNo passes the raw text on. dt can be null or partly filled after a
            // failure, so callers test result first.
            using (System.Data.Odbc.OdbcConnection connection = new System.Data.Odbc.OdbcConnection(connString))
            {
                try
                {
                    connection.Open();
                }
                catch (Exception ex)
                {
                    result = ex.Message;
                    Log.WriteLog("AS400 Database Set Operation Error.");
                    Log.WriteLog("SQL: ");
                    Log.WriteLog(sql);
                    Log.WriteLog("Error: ");
                    Log.WriteLog(ex.Message);
                    result = "Error for AS400 Database Get Data Operation.";
                    return result;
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
                    Log.WriteLog("AS400 Database Get Operation Error.");
                    Log.WriteLog("SQL: " + sql);
                    result = ex.Message;
                }
                finally
                {
                    if (reader != null) reader.Close();
                    if (command != null) command.Dispose();
                }
            }

            return result;
        }

        #region Private methods

        /// <summary>
        /// Doubles single quotes, so it's becomes it''s and stays within its literal. Null gives an
        /// empty literal once concatenated.
        /// </summary>
        private static string SqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Converts only row 0 with DataPro.GetHeader and ignores later rows. A null or empty table
        /// leaves obj null and returns the not-existing message.
        /// </summary>
        private string HeaderDataPro(string cellno, DataTable dt, out DockHeaderObject obj)
        {
            string result = null;
            obj = null;

            if (dt != null && dt.Rows.Count > 0)
            {
                DataPro p = new DataPro();
                obj = p.GetHeader(dt.Rows[0]);
            }
            else
            {
                result = "Unit # is not existing in system.";
            }

            return result;
        }

        /// <summary>
        /// Returns null, not an empty list, for a null or empty table; otherwise returns what
        /// DataPro.GetDetails builds from the whole table.
        /// </summary>
        private List<DockDetailObject> DetailDataPro(DataTable dt)
        {
            List<DockDetailObject> result = null;

            if (dt != null && dt.Rows.Count > 0)
            {
                DataPro p = new DataPro();
                result = p.GetDetails(dt);
            }

            return result;
        }

        /// <summary>
        /// A conversion exception comes back as its message with data null instead of being thrown.
        /// </summary>
        private string GetJsonData(DataTable dt, out string data)
        {
            string result = null;
            data = null;
            try
            {
                DataPro p = new DataPro();
                data = p.GetString(dt);
            }
            catch (Exception ex)
            {
                result = ex.Message;
            }

            return result;
        }


        /// <summary>
        /// Get Door from AS400's Crossdock file by Terminal & Unit#.
        /// </summary>
        /// <param name="cellno">Cellular Number</param>
        /// <param name="trm">Terminal to receive GET DOOR information</param>
        /// <param name="unit">Unit</param>
        /// <param name="outObj">Correct DockDoorObject</param>
        public string GetDoorInfoByUd(string cellno, string trm, string unit, out DockDoorObject outObj)
        {
            string result = null;
            outObj = null;

            // Handles results the same way as the object overload of GetDoorInfo, but looks the
            // record up by unit instead of door.
            string sql = this.GetDoorInfoByUdSql(trm, unit);
            DataTable dt;
            result = this.GetData(ConfigData.AS400_CON, sql, out dt);

            if (result == null)
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataPro p = new DataPro();
                    outObj = p.GetDoor(dt.Rows[0]);
                }
                else
                {
                    result = "Cannot find door info by door number.";
                }
            }
            else
                result = "Error for getting door info.";

            return result;
        }

        /// <summary>
        /// There is no ORDER BY, so when several records match, the database decides which one is
        /// row 0.
        /// </summary>
        public string GetDoorInfoByUdSql(string trm, string unit)
        {
            string sql =
                "SELECT CRCTRL, CRUNIT, CRDES " +
                "FROM PRODCTLIBR.CROSSDOCKR " +
                "WHERE CRORG='" + SqlValue(trm) + "' " +
                    "AND CRUNIT='" + SqlValue(unit) + "' " +
                    "AND CRDOCKOUT='0' " +
                    "AND CRDOCKOUTT='0'";

            return sql;
        }

        /// <summary>
        /// Collects every detail row that is not type 'L' for one PRO number, across all headers,
        /// in descending PUHDAT order. With no else branch, a query failure returns GetData's raw
        /// driver message. No rows gives a null result with outData null.
        /// </summary>
        public string GetLoadDetailByProNo(string data, out List<string> outData)
        {
            string result = null;
            outData = null;

            string sql = "SELECT A.CRDCTRL, A.PUHTRM, A.CDDTRM, A.PUHPUU, A.PUHTRP, A.PUHDAT, A.PHPRO#, " +
                "A.OPTNDR, A.PHTPCS, A.PHTWGT, A.CRDTYPE, A.CRDUSER, A.CRDDATE, A.CRDTIME, A.CRDEVICE, " +
                "B.CDEXCOD FROM PRODCTLIBR.CROSSDOCKD AS A " +
                "LEFT JOIN PRODCTLIBR.CROSSDOCKE AS B " +
                "ON A.CRDCTRL=B.CDECRTL AND A.PHPRO#=B.CDEPRO " +
                "WHERE A.PHPRO#='" + SqlValue(data) + "' AND A.CRDTYPE<>'L' ORDER BY PUHDAT DESC";
            DataTable dt;
            result = this.GetData(ConfigData.AS400_CON, sql, out dt);

            if (result == null)
            {
                List<DockDetailObject> detail = this.DetailDataPro(dt);
                if (detail != null && detail.Count > 0)
                {
                    outData = new List<string>();
                    DataPro p = new DataPro();
                    foreach (DockDetailObject o in detail)
                    {
                        outData.Add(p.GetDetailString(o));
                    }
                }
            }
            return result;
        }

        public string GetExcept(string Cdecrtl, string Cdepro, out string outData)
        {
            string result = null; outData = null;
            // Reads the exception record for a control and PRO number; when several match, only
            // row 0 is formatted.
            string sql = "SELECT * FROM PRODCTLIBR.CROSSDOCKE WHERE CDECRTL='" + SqlValue(Cdecrtl) + "' AND CDEPRO='" + SqlValue(Cdepro) + "'";
            DataTable dt;
            result = this.GetData(ConfigData.AS400_CON, sql, out dt);
            if (result == null)
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataPro p = new DataPro();
                    DockExceptObject obj = p.GetExcept(dt.Rows[0]);
                    outData = p.GetExceptString(obj);
                }
                else
                {
                    result = "Cannot find exception info from system.";
                }
            }
            else
                result = "Error for getting exception info.";
            return result;
        }
        #endregion
    }
}
