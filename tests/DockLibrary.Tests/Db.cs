using System;
using System.Data;
using System.Data.Odbc;

namespace DockLibrary.Tests
{
    /// <summary>
    /// Reaches the stand-in databases as the library does, over ODBC, with parameters.
    /// </summary>
    static class Db
    {
        public const string Brims = "Driver={SQL Server};Server=frims-data.example;Database=Brims;UID=sa;PWD=<password>;";
        public const string Mobile = "Driver={SQL Server};Server=dbhost.example;Database=MinovioMobile;UID=sa;PWD=<password>";
        public const string As400 = "DSN=AS400;UID=ASUSER;PWD=<as400-password>";

        private static readonly Random random = new Random();

        /// <summary>A number of the given length that no other test run uses.</summary>
        public static string Unique(int digits)
        {
            lock (random)
            {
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
            string id = Unique(8);
            Exec(Brims, "INSERT INTO dbo.Customer (Cust_ID, Cust_As_Cstr) VALUES (?, ?)", id, connString);
            Exec(Brims, "INSERT INTO dbo.Department (Dept_ID, Cust_ID) VALUES (?, ?)", id, id);
            Exec(Brims, "INSERT INTO dbo.Asset (Asset_ID, Dept_ID, Asset_AppName, Asset_Phone, Asset_Pin) VALUES (?, ?, ?, ?, ?)",
                id, id, "Dock", phone, id);
            return id;
        }
    }
}
