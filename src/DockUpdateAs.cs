/*
 * Writes dock scan results for headers, details and exceptions to AS400 tables over ODBC, and
 * reads back detail or exception rows to check whether they exist. Each public operation passes
 * its object to one static builder, which turns the fields into a SQL string with literal values.
 * The statement then goes to SetData, which opens its own connection, runs it and returns null on
 * success or a message on failure. The existence checks instead send their query to
 * DockLoadData.GetData and hand back a DataTable through an out parameter. Some builders write
 * default values back onto the object they are given.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Net.Sockets;
using System.Data;       
using System.Data.Odbc;
using Encryption.Keys;

namespace DockLibrary
{
    class DockUpdateAs
    {

        //1 R Header Update
        public static bool TEST = false;

        public string UpdateHeader(string cellno, DockHeaderObject obj)
        {
            string sError = null;
            // The columns written depend on Hdockin; see UpdateHeaderCheckSql. The result is
            // SetData's: null on success, otherwise a message.
            string sql = UpdateHeaderCheckSql(obj);
            sError = SetData(ConfigData.AS400_CON, sql);
            return sError;
        }

        //2 U Detail Update
        public string UpdateDetail(string cellno, DockDetailObject obj)
        {
            string sError = null;
            string sql = UpdateDetailSql(obj);
            sError = SetData(ConfigData.AS400_CON, sql);
            return sError;
        }

        //3 C Detail Cancel
        public string RemoveDetail(string cellno, DockDetailObject obj)
        {
            string sError = null;
            string sql = RemoveDetailSql(obj);
            string eSql = RemoveExceptionSql(obj);
            // Both statements are built before either runs. Exception rows for the same control
            // and PRO number are deleted only after the detail statement succeeds. Each SetData
            // call uses its own connection, so if the second statement fails, the detail change
            // stays committed and the caller gets the second error.
            sError = SetData(ConfigData.AS400_CON, sql);
            if (sError == null)
            {
                sError = SetData(ConfigData.AS400_CON, eSql);
            }
            return sError;
        }

        //4 P New Detail Exist
        public string UpdateNewDetail(string cellno, DockDetailObject obj)
        {
            string sError = null;
            string sql = UpdateNewDetailSql(obj);
            sError = SetData(ConfigData.AS400_CON, sql);
            return sError;
        }

        //5 E Exceptioni New
        public string UpdateExcept(string cellno, DockExceptObject obj)
        {
            string sError = null;
            string sql = GetNewExceptSql(obj);
            sError = SetData(ConfigData.AS400_CON, sql);
            return sError;
        }

        //6 E Exception Exist
        public string UpdateExistExcept(string cellno, DockExceptObject obj)
        {
            string sError = null;
            string sql = GetUpdateExceptSql(obj);
            sError = SetData(ConfigData.AS400_CON, sql);
            return sError;
        }

        //7 E Cancel Exception exist
        public string RemoveExistExcept(string cellno, DockExceptObject obj)
        {
            string sError = null;
            string sql = GetRemoveExceptSql(obj);
            sError = SetData(ConfigData.AS400_CON, sql);
            return sError;
        }

        //8 A Add Detail Exist
        public string AddDetail(string cellno, DockDetailObject obj)
        {
            string sError = null;
            string sql = AddDetailSql(obj);
            sError = SetData(ConfigData.AS400_CON, sql);
            return sError;
        }

        //9 G Check Detail
        public string CheckExistDetail(DockDetailObject obj, out DataTable dt)
        {
            string sError = null;
            dt = null;
            string sql = ExistDetailSql(obj);
            DockLoadData ld = new DockLoadData();
            // The returned string comes straight from DockLoadData.GetData, which fills dt through
            // its out parameter.
            sError = ld.GetData(ConfigData.AS400_CON, sql, out dt);
            return sError;
        }

        //10 H Check Exception for Saveing anter scan_used('U')
        public string CheckExistException(DockExceptObject obj, out DataTable dt)
        {
            string sError = null;
            dt = null;
            string sql = ExistExceptionSql(obj);
            DockLoadData ld = new DockLoadData();
            sError = ld.GetData(ConfigData.AS400_CON, sql, out dt);
            return sError;
        }
                                                                                                                                 


        //Main SQL

        //1 CLARKEFORMS R
        public static string UpdateHeaderCheckSql(DockHeaderObject obj)
        {
            string sql;

            // A dock-in value of two or more characters selects a dock-in update that writes only
            // HDOCKIN and HDOCKTM. A null, empty or one-character value, such as "Y", falls
            // through to the check and dock-out update instead. Both forms match the header on the
            // same four key columns.
            if (obj.Hdockin != null && obj.Hdockin.Length > 1)
            {
                sql = "UPDATE PRODCTLIBR.CROSSDOCKH SET HDOCKIN='" + Quote(obj.Hdockin) + "', HDOCKTM='" + Quote(obj.Hdocktm) + "' WHERE CRHCTRL='" + Quote(obj.Crhctrl) + "' AND PUHTRM='" + Quote(obj.Puhtrm) + "' AND PUHPUU='" + Quote(obj.Puhpuu) + "' AND PUHTRP='" + Quote(obj.Puhtrp) + "'";
            }
            else
            {
                // This also writes the empty string back to obj. Any other null field renders as
                // '' because Quote returns null and string concatenation treats null as empty.
                if (obj.Chkcomp == null) obj.Chkcomp = "";
                sql = "UPDATE PRODCTLIBR.CROSSDOCKH SET CHKCOMP='" + Quote(obj.Chkcomp) + "', HDOCKOUT='" + Quote(obj.Hdockout) + "', HDOCKOUTT='" + Quote(obj.Hdockoutt) + "' WHERE CRHCTRL='" + Quote(obj.Crhctrl) + "' AND PUHTRM='" + Quote(obj.Puhtrm) + "' AND PUHPUU='" + Quote(obj.Puhpuu) + "' AND PUHTRP='" + Quote(obj.Puhtrp) + "'";
            }
            return sql;
        }

        //2 CLARKEFORMS U
        public static string UpdateDetailSql(DockDetailObject obj)
        {
            // Empty date and time become "0" so these columns never receive ''. The change is made
            // on obj itself, so the caller sees it too.
            if (string.IsNullOrEmpty(obj.Crddate)) obj.Crddate = "0";
            if (string.IsNullOrEmpty(obj.Crdtime)) obj.Crdtime = "0";
            string sql;
            string user = obj.Crduser;
            // Crduser must not be null, since its Length is read before quoting. Longer names are
            // cut before Quote runs, so "ABCDEFGHIJKL" is stored as "ABCDEFGHIJ".
            if (user.Length > 10) { 
                user = user.Substring(0, 10);
            }
            // The row is matched on control, PRO number and PUHPUU. PUHTRP is not part of this
            // match, unlike in ExistDetailSql.
            sql = "UPDATE PRODCTLIBR.CROSSDOCKD SET CRDUSER='" + Quote(user) + "', CRDDATE='" + Quote(obj.Crddate) + "', CRDTIME='" + Quote(obj.Crdtime) + "', CRDEVICE='" + Quote(obj.Crdevice) + "' WHERE CRDCTRL='" + Quote(obj.Crdctrl) + "' AND PHPRO#='" + Quote(obj.PhproNo) + "' AND PUHPUU='" + Quote(obj.Puhpuu) + "'";
            return sql;
        }

        //3 CLARKEFORMS C
        public static string RemoveDetailSql(DockDetailObject obj)
        {
            string sql = "UPDATE PRODCTLIBR.CROSSDOCKD SET CRDUSER='', CRDDATE='0', CRDTIME='0', CRDEVICE='' WHERE CRDCTRL='" + Quote(obj.Crdctrl) + "' AND PHPRO#='" + Quote(obj.PhproNo) + "' AND PUHPUU='" + Quote(obj.Puhpuu) + "'";
            // By default the row is kept and its scan fields are cleared: blank user and device,
            // zero date and time. Only a detail whose Crdtype is exactly "L" (case-sensitive) is
            // deleted outright.
            if (obj.Crdtype == "L")
            {
                sql = "DELETE FROM PRODCTLIBR.CROSSDOCKD WHERE CRDCTRL='" + Quote(obj.Crdctrl) + "' AND PHPRO#='" + Quote(obj.PhproNo) + "' AND PUHPUU='" + Quote(obj.Puhpuu) + "'";
            }
            return sql;
        }

        //4 CLARKEFORMS P
        public static string UpdateNewDetailSql(DockDetailObject obj)
        {
            if (string.IsNullOrEmpty(obj.Crddate)) obj.Crddate = "0";
            if (string.IsNullOrEmpty(obj.Crdtime)) obj.Crdtime = "0";
            // Unlike UpdateDetailSql, the user name is written without the ten-character cut.
            string sql = "UPDATE PRODCTLIBR.CROSSDOCKD SET OPTNDR='" + Quote(obj.Optndr) + "', PHTPCS='" + Quote(obj.Phtpcs) + "', PHTWGT='" + Quote(obj.Phtwgt) + "', CRDTYPE='" + Quote(obj.Crdtype) + "', CRDUSER='" + Quote(obj.Crduser) + "', CRDDATE='" + Quote(obj.Crddate) + "', CRDTIME='" + Quote(obj.Crdtime) + "', CRDEVICE='" + Quote(obj.Crdevice) + "' WHERE CRDCTRL='" + Quote(obj.Crdctrl) + "' AND PHPRO#='" + Quote(obj.PhproNo) + "' AND PUHPUU='" + Quote(obj.Puhpuu) + "'";
            return sql;
        }

        //5 CLARKEFORMS E
        public static string GetNewExceptSql(DockExceptObject obj)
        {
            // Every value goes in as a quoted string literal, and null fields become ''.
            string sql = "INSERT INTO PRODCTLIBR.CROSSDOCKE (CDECRTL,CDEPRO,CDEUNIT,CDELOD,CDEXCOD,CDESKID,CDEPCS,CDEWGT,CDEUSER,CDEDATE,CDETIME,CDEVICE) VALUES ('" + Quote(obj.Cdecrtl) + "','" + Quote(obj.Cdepro) + "','" + Quote(obj.Cdeunit) + "','" + Quote(obj.Cdelod) + "','"  + Quote(obj.Cdexcod) + "','" + Quote(obj.Cdeskid) + "','" + Quote(obj.Cdepcs) + "','" + Quote(obj.Cdewgt) + "','" + Quote(obj.Cdeuser) + "','" + Quote(obj.Cdedate) + "','" + Quote(obj.Cdetime) + "','" + Quote(obj.Cdevice) + "')";
            return sql;
        }

        //6 CLARKEFORMS E
        public static string GetUpdateExceptSql(DockExceptObject obj)
        {
            // The key is only CDECRTL and CDEPRO, so every exception row sharing those two values
            // is overwritten with the same fields.
            string sql = "UPDATE PRODCTLIBR.CROSSDOCKE SET CDEUNIT='" + Quote(obj.Cdeunit) + "', CDELOD='" + Quote(obj.Cdelod) + "', CDEXCOD='" + Quote(obj.Cdexcod) + "', CDESKID='" + Quote(obj.Cdeskid) + "', CDEPCS='" + Quote(obj.Cdepcs) + "', CDEWGT='" + Quote(obj.Cdewgt) + "', CDEUSER='" + Quote(obj.Cdeuser) + "', CDEDATE='" + Quote(obj.Cdedate) + "', CDETIME='" + Quote(obj.Cdetime) + "', CDEVICE='" + Quote(obj.Cdevice) + "' WHERE CDECRTL='" + Quote(obj.Cdecrtl) + "' AND CDEPRO='" + Quote(obj.Cdepro) + "'";
            return sql;
        }

        //7 CLARKEFORMS E
        public static string GetRemoveExceptSql(DockExceptObject obj)
        {
            // Removes all exception rows for the control and PRO pair, not just one.
            string sql = "DELETE FROM PRODCTLIBR.CROSSDOCKE WHERE CDECRTL='" + Quote(obj.Cdecrtl) + "' AND CDEPRO='" + Quote(obj.Cdepro) + "'";
            return sql;
        }

        //7 CLARKEFORMS E
        public static string RemoveExceptionSql(DockDetailObject obj)
        {
            // Performs the same delete as GetRemoveExceptSql but takes its keys from a detail:
            // Crdctrl maps to CDECRTL and PhproNo to CDEPRO.
            string sql = "DELETE FROM PRODCTLIBR.CROSSDOCKE WHERE CDECRTL='" + Quote(obj.Crdctrl) + "' AND CDEPRO='" + Quote(obj.PhproNo) + "'";
            return sql;
        }

        //8 CLARKEFORMS A
        public static string AddDetailSql(DockDetailObject obj)
        {
            // Date and time get no defaults here, so an empty Crddate is inserted as '' rather
            // than the '0' the update builders write.
            string sql = "INSERT INTO PRODCTLIBR.CROSSDOCKD (CRDCTRL,PUHTRM,CDDTRM,PUHPUU,PUHTRP,PUHDAT,PHPRO#,OPTNDR,PHTPCS,PHTWGT,CRDTYPE,CRDUSER,CRDDATE,CRDTIME,CRDEVICE) VALUES ('" + Quote(obj.Crdctrl) + "','" + Quote(obj.Puhtrm) + "','" + Quote(obj.Cddtrm) + "','" + Quote(obj.Puhpuu) + "','" + Quote(obj.Puhtrp) + "','" + Quote(obj.Puhdat) + "','" + Quote(obj.PhproNo) + "','" + Quote(obj.Optndr) + "','" + Quote(obj.Phtpcs) + "','" + Quote(obj.Phtwgt) + "','" + Quote(obj.Crdtype) + "','" + Quote(obj.Crduser) + "','" + Quote(obj.Crddate) + "','" + Quote(obj.Crdtime) + "','" + Quote(obj.Crdevice) + "')";
            return sql;
        }

        //9 CLARKEFORMS G
        public string ExistDetailSql(DockDetailObject obj)
        {
            // Matches on PUHTRP as well as control, PRO number and PUHPUU, so this check is
            // narrower than the keys UpdateDetailSql and RemoveDetailSql use.
            string sql = "SELECT * FROM PRODCTLIBR.CROSSDOCKD WHERE CRDCTRL='" + Quote(obj.Crdctrl) + "' AND PHPRO#='" + Quote(obj.PhproNo) + "' AND PUHPUU='" + Quote(obj.Puhpuu) + "' AND PUHTRP='" + Quote(obj.Puhtrp) + "'";
            return sql;
        }

        //10 CLARKEFORMS H
        public string ExistExceptionSql(DockExceptObject obj)
        {
            // Uses the same two keys as the exception update and delete, so a row found here is
            // one those statements would touch.
            string sql = "SELECT * FROM PRODCTLIBR.CROSSDOCKE WHERE CDECRTL='" + Quote(obj.Cdecrtl) + "' AND CDEPRO='" + Quote(obj.Cdepro) + "'";
            return sql;
        }

        /// <summary>
        /// Doubles each single quote so a value stays inside its '...' literal: 5' SKID becomes 5''
        /// SKID. Null is returned as null, which the builders' concatenation turns into an empty
        /// literal.
        /// </summary>
        private static string Quote(string value)
        {
            if (value == null) return null;
            return value.Replace("'", "''");
        }
                                                                                                                                 

        //Database IO SET sql String
        public string SetData(string connString, string sql)
        {
            // TEST is false, so the statement runs on the AS400. Set true, no SQL would run and every
            // update would report "test", which the callers take as a failure.
            if (TEST) return "test";
            // Null means success; RemoveDetail relies on this to decide whether to run its second
            // statement.
            string iSet = null;
            using (OdbcConnection sqlconnection = new OdbcConnection(connString))
            {

                try
                {
                    sqlconnection.Open();
                }
                catch (Exception ex)
                {
                    // The driver's message is only kept in iSet. Both the log and the caller
                    // receive the fixed connection text.
                    iSet = ex.Message;
                    Log.WriteLog("AS400 Database Connection Error.");
                    return "AS400 Database Connection Error.";
                }



                // No transaction is opened, so under ODBC's default auto-commit each statement
                // stands on its own.
                using (OdbcCommand cmd = new OdbcCommand(sql, sqlconnection))
                {
                    try
                    {
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        // The full SQL text, literal values included, goes to the log, while the
                        // caller gets only a generic message.
                        Log.WriteLog("AS400 Database Set Operation Error.");
                        Log.WriteLog("SQL: ");
                        Log.WriteLog(sql);
                        Log.WriteLog("Error: ");
                        Log.WriteLog(ex.Message);
                        iSet = "Error for AS400 Database Set Data Operation.";
                    }
                }
            }
            return iSet;
        }
    }
}
