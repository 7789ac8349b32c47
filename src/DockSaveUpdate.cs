/*
 * Records one upload in the mobile database's SaveDockData table without making the caller wait.
 * Save logs the phone, type and data and keeps the four values in the instance fields. It then
 * starts a thread whose SaveThread passes them to SaveDockData with ConfigData.MOBIL_CON.
 * SaveDockData opens the connection and inserts one row stamped with the local date and time. It
 * returns null on success or an error message, but on the thread that message is dropped, so only
 * the log shows a failure.
 */
using System;
using System.Threading;
using System.Data.Odbc;

namespace DockLibrary
{
    class DockSaveUpdate {

        public string cellno;
        public string batch;
        public string type;
        public string data;
        public void Save(string cellno, string batch, string type, string data) {

            this.cellno = cellno;
            this.batch = batch;
            this.type = type;
            this.data = data;
            // When DockUpdateAs.TEST is set, the values are kept but nothing is logged or written.
            if (DockUpdateAs.TEST) return;
            Log.WriteEmptyLine();
            Log.WriteDashedLine();
            Log.WriteLog("Save Upload Data intot MinovioMobile.dbo.SaveDockData.");
            Log.WriteLog("Phone: "+cellno);
            Log.WriteLog("Type: " + type);
            Log.WriteLog(data);
            Log.WriteDashedLine();
            Log.WriteEmptyLine();
            // The thread reads the fields set above, and Save returns as soon as it starts, before
            // the insert is done.
            Thread objthr1 = new Thread(SaveThread);
            objthr1.Start();
        }

        private void SaveThread() { 
            this.SaveDockData(ConfigData.MOBIL_CON);
        }

        //Database Save
        public string SaveDockData(string connString)
        {
            string iError = null;
            using (OdbcConnection sqlconnection = new OdbcConnection(connString))
            {

                try
                {
                    sqlconnection.Open();
                }
                catch (Exception ex)
                {
                    iError = ex.Message;
                    Log.WriteLog("FRIMS Database Connection Error.");
                    return "FRIMS Database Connection Error.";
                }



                // ODBC binds the question marks by position, so the parameters below must be added
                // in column order; their names are not used for matching.
                using (OdbcCommand cmd = new OdbcCommand("INSERT INTO MinovioMobile.dbo.SaveDockData (TelNo, Batch, DataType, Data, AddDate, AddTime) VALUES (?, ?, ?, ?, ?, ?)", sqlconnection))
                {
                    try
                    {
                        DateTime localtime = DateTime.Now;
                        // Both stamps are digits only, 8 for the date and 6 for the time, e.g.
                        // 140509 for 14:05:09, matching the NChar sizes below.
                        string recvdate = localtime.ToString("yyyyMMdd");
                        string recvtime = localtime.ToString("HHmmss");

                        cmd.Parameters.Add("@TelNo", OdbcType.NChar, 16).Value = cellno;
                        cmd.Parameters.Add("@Batch", OdbcType.NChar, 8).Value = batch;
                        cmd.Parameters.Add("@DataType", OdbcType.NChar, 1).Value = type;
                        cmd.Parameters.Add("@Data", OdbcType.NChar, 400).Value = data;
                        cmd.Parameters.Add("@AddDate", OdbcType.NChar, 8).Value = recvdate;
                        cmd.Parameters.Add("@AddTime", OdbcType.NChar, 6).Value = recvtime;

                        cmd.ExecuteNonQuery();

                    }
                    catch (Exception ex)
                    {
                        Log.WriteLog("Database Set Operation Error.");
                        Log.WriteLog("SQL: ");
                        Log.WriteLog("Error: ");
                        Log.WriteLog(ex.Message);
                        iError = "Error for FRIMS Database Set Data Operation.";
                    }
                }
            }
            return iError;
        }
    }
}
