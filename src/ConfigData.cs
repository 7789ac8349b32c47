using System;
using System.Linq;
using System.Text;
using System.Configuration;

namespace DockLibrary
{
    /// <summary>
    /// Builds the three connection strings from the library's config file. Each one is a connection
    /// string, a user and a password, joined with ";".
    /// </summary>
    public class ConfigData
    {
        /// <summary>
        /// Returns "OK" or the error message, such as that of Config for a missing entry.
        /// </summary>
        public static string GetConfigData()
        {
            string result = "OK";

            try
            {
                Config c = new Config();
                Configuration cfg = c.GetConfiguration();

                string dm = c.GetConnectionStrings(cfg, "MINOVIO");
                string df = c.GetConnectionStrings(cfg, "FRIMS");
                string da = c.GetConnectionStrings(cfg, "AS402");

                string ucm = c.GetAppSettings(cfg, "CUSER");
                string pcm = c.GetAppSettings(cfg, "CPSWD");

                string uf = c.GetAppSettings(cfg, "FUSER");
                string pf = c.GetAppSettings(cfg, "FPSWD");

                string ua = c.GetAppSettings(cfg, "AUSER");
                string pa = c.GetAppSettings(cfg, "APSWD");

                Encryption dd = new Encryption();

                // The capacity is only a starting size; the buffer grows as needed.
                StringBuilder buf1 = new StringBuilder(6);
                buf1.Append(dd.DeMixData(dm)); buf1.Append(";"); buf1.Append(dd.Dedata(ucm)); buf1.Append(";"); buf1.Append(dd.Dedata(pcm));
                MOBIL_CON = buf1.ToString();

                StringBuilder buf2 = new StringBuilder(5);
                buf2.Append(dd.DeMixData(df)); buf2.Append(";"); buf2.Append(dd.Dedata(uf)); buf2.Append(";"); buf2.Append(dd.Dedata(pf));
                FRIMS_CON = buf2.ToString();

                StringBuilder buf3 = new StringBuilder(5);
                buf3.Append(dd.DeMixData(da)); buf3.Append(";"); buf3.Append(dd.Dedata(ua)); buf3.Append(";"); buf3.Append(dd.Dedata(pa));
                AS400_CON = buf3.ToString();
            }
            catch (Exception ex)
            {
                result = ex.Message;
            }

            return result;

        }

        /// <summary>
        /// Shared across all callers, but for AS400_CON: each thread keeps its own, which
        /// Process.CheckUser sets to the customer of the request that the thread serves.
        /// </summary>
        public static string MOBIL_CON = null;
        public static string FRIMS_CON = null;
        [ThreadStatic]
        public static string AS400_CON = null;
    }
}
