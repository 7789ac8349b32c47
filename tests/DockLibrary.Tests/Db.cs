/*
 * Test helpers. Db runs SQL with parameters over ODBC and inserts rows into the Brims tables and
 * the AS400's CROSSDOCK tables. JobTest gives each test a fresh phone, ctrl and unit, with an
 * asset whose customer uses Db.As400.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Web.Script.Serialization;
using Xunit;

namespace DockLibrary.Tests
{
    /// <summary>
    /// Reaches the stand-in databases as the library does, over ODBC, with parameters.
    /// </summary>
    static class Db
    {
        /// <summary>
        /// It points where ConfigData.FRIMS_CON points, but it has a trailing ';', so the two
        /// strings are not equal.
        /// </summary>
        public const string Brims = "Driver={SQL Server};Server=frims-data.example;Database=Brims;UID=sa;PWD=<password>;";
        public const string Mobile = "Driver={SQL Server};Server=dbhost.example;Database=MinovioMobile;UID=sa;PWD=<password>";
        public const string As400 = "DSN=AS400;UID=ASUSER;PWD=<as400-password>";

        private static readonly Random random = new Random();

        /// <summary>A number of the given length that no other test run uses.</summary>
        public static string Unique(int digits)
        {
            // Random is not thread-safe, so calls are serialised on it.
            lock (random)
            {
                // The leading 9 keeps the length fixed and the number from starting with 0.
                // Unique(4) gives 9 plus three random digits, such as 9407.
                string s = "9";
                while (s.Length < digits) s += random.Next(10);
                return s;
            }
        }

        public static void Exec(string conn, string sql, params object[] values)
        {
            using (OdbcConnection c = new OdbcConnection(conn))
            using (OdbcCommand cmd = new OdbcCommand(sql, c))
            {
                c.Open();
                // Values bind to the question marks in order. Null becomes DBNull so that a column
                // can be set to NULL, as AddUser does for a customer without an AS400.
                foreach (object v in values) cmd.Parameters.AddWithValue("?", v ?? DBNull.Value);
                cmd.ExecuteNonQuery();
            }
        }

        public static DataTable Rows(string conn, string sql, params object[] values)
        {
            using (OdbcConnection c = new OdbcConnection(conn))
            using (OdbcCommand cmd = new OdbcCommand(sql, c))
            {
                c.Open();
                // Unlike Exec, a null value is passed as it is.
                foreach (object v in values) cmd.Parameters.AddWithValue("?", v);
                DataTable dt = new DataTable();
                using (OdbcDataReader r = cmd.ExecuteReader()) dt.Load(r);
                return dt;
            }
        }

        /// <summary>
        /// An asset with this phone, in a department of a customer whose AS400 is reached by
        /// connString (null: the customer has none). Returns the customer's id.
        /// </summary>
        public static string AddUser(string phone, string connString)
        {
            // One id serves as the customer, department and asset id and as the asset pin, so a
            // test can use the returned customer id as the pin.
            string id = Unique(8);
            Exec(Brims, "INSERT INTO dbo.Customer (Cust_ID, Cust_As_Cstr) VALUES (?, ?)", id, connString);
            Exec(Brims, "INSERT INTO dbo.Department (Dept_ID, Cust_ID) VALUES (?, ?)", id, id);
            Exec(Brims, "INSERT INTO dbo.Asset (Asset_ID, Dept_ID, Asset_AppName, Asset_Phone, Asset_Pin) VALUES (?, ?, ?, ?, ?)",
                id, id, "Dock", phone, id);
            return id;
        }

        public static void AddDoor(string ctrl, string unit, string trm, string door, string dockOut)
        {
            // CRDES is always MTL and CRDOCKOUTT always 0; only the given keys vary.
            Exec(As400, "INSERT INTO PRODCTLIBR.CROSSDOCKR (CRCTRL, CRUNIT, CRDES, CRORG, CRDOOR, CRDOCKOUT, CRDOCKOUTT) VALUES (?, ?, ?, ?, ?, ?, ?)",
                ctrl, unit, "MTL", trm, door, dockOut, "0");
        }

        public static void AddHeader(string ctrl, string trm, string unit, string trip, string loadFlag)
        {
            // Besides the keys and LOADFLAG, every column gets the same fixed value, with CHKCOMP
            // set to N.
            Exec(As400, "INSERT INTO PRODCTLIBR.CROSSDOCKH (CRHCTRL, PUHTRM, PUHPUU, PUHTRP, PUHDAT, TOTPCS, LOADFLAG, CHKCOMP, HDOCKIN, HDOCKTM, HDOCKOUT, HDOCKOUTT) " +
                "VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)", ctrl, trm, unit, trip, "20261201", "10", loadFlag, "N", "20261201", "0810", "20261202", "1130");
        }

        public static void AddDetail(string ctrl, string trm, string unit, string trip, string pro, string type, string date)
        {
            // The given date goes into PUHDAT; CDDTRM is always T02 and PHTPCS always 4.
            Exec(As400, "INSERT INTO PRODCTLIBR.CROSSDOCKD (CRDCTRL, PUHTRM, CDDTRM, PUHPUU, PUHTRP, PUHDAT, PHPRO#, PHTPCS, CRDTYPE, CRDUSER, CRDDATE, CRDTIME, CRDEVICE) " +
                "VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)", ctrl, trm, "T02", unit, trip, date, pro, "4", type, "", "0", "0", "");
        }

        public static void AddException(string ctrl, string pro, string code)
        {
            Exec(As400, "INSERT INTO PRODCTLIBR.CROSSDOCKE (CDECRTL, CDEPRO, CDEUNIT, CDELOD, CDEXCOD, CDEPCS, CDEUSER) VALUES (?, ?, ?, ?, ?, ?, ?)",
                ctrl, pro, "U1", "L", code, "1", "DOCK");
        }
    }

    /// <summary>
    /// A test of the jobs, with a phone of its own whose customer reaches the stand-in AS400,
    /// and keys of its own.
    /// </summary>
    public abstract class JobTest
    {
        /// <summary>
        /// Field initialisers run before the constructor body, so phone is set by the time AddUser
        /// uses it.
        /// </summary>
        protected readonly Process process = new Process();
        protected readonly JavaScriptSerializer json = new JavaScriptSerializer();
        protected readonly string phone = Db.Unique(10);
        protected readonly string ctrl = Db.Unique(8);
        /// <summary>
        /// "U" plus six digits, seven characters in all.
        /// </summary>
        protected readonly string unit = "U" + Db.Unique(6);
        protected readonly string customer;

        protected JobTest()
        {
            Assert.Equal("OK", ConfigData.GetConfigData());
            customer = Db.AddUser(phone, Db.As400);
        }

        /// <summary>The Title and the one Detail line.</summary>
        protected static string[] Lines(Result r)
        {
            // Assert.Single fails the test unless Detail has exactly one line.
            return new[] { r.Title, Assert.Single(r.Detail) };
        }
    }
}
