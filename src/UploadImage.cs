/*
 * Accepts an image upload for an asset. An encrypted key is decrypted and checked against a digit
 * checksum, and the asset is looked up by PIN. The Base64 image is then written as a JPEG under a
 * dated folder, and a DocCapture row pointing to the file is inserted. CheckData must run before
 * SaveDockData, because it fills the assetId, strPin, strBBID and type fields that the save path
 * reads. Methods report failure by returning a message string and success by returning null.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Drawing;
using System.IO;

namespace DockLibrary
{
    class UploadImage
    {
        public const string MSG_DATA_NO_CORRECT = "The data is not correct!";
        public const string MSG_DATA_CHECK_ERR  = "Check data error!";
        public const string MSG_DATA_NO_PIN     = "Pin is not existing!";
        public const string MSG_DATA_SAVE_ERR   = "Save data error!";

        private DataProMs mDataProMs;

        private String key;
        private String sum;
        private String note;
        private String imgIn;
        private String strPin;
        private String assetId;
        private String strBBID;
        /// <summary>
        /// Set to 23 or 24 by CheckData from the key's last part, and written as DC_Type.
        /// </summary>
        private int type;
        private String errmsg;

        public UploadImage(String key, String sum, String note, String imgIn)
        {
            this.mDataProMs = new DataProMs();
            this.key = key;
            this.sum = sum;
            this.note = note;
            this.imgIn = imgIn;
        }

        public String Upload()
        {
            Log.WriteLog("Image Upload Process start.");
            Log.WriteLog("Check Data start.");
            String retStr = CheckData();
            if (retStr != null) {
                Log.WriteLog("Check Data NG.");
                return retStr;
            }

            Log.WriteLog("Check Data OK.");

            retStr = SaveDockData(this.note, this.imgIn);
           
            Log.WriteLog("Image Upload Process end");

            return retStr;
        }

        private String CheckData()
        {
            global::Encryption.Keys.Key ekey = new global::Encryption.Keys.Key();

            // The decrypted key must read as three comma-separated parts: the PIN, a digit code
            // checked against sum, and a type letter, e.g. "P7,352,U".
            String str = ekey.Decryption(256, key);

            if (str.IndexOf(",") == -1)
            {
                return MSG_DATA_NO_CORRECT;
            }

            String[] arr = str.Split(',');
            if (arr.Length != 3)
            {
                return MSG_DATA_NO_CORRECT;
            }

            // For the example code "352" the digits add up to 10, so sum must be "10".
            if( !CheckSum(arr[1], sum) ) {
                return MSG_DATA_NO_CORRECT;
            }

            if (arr[2] == "U")
            {
                type = 23;
            }
            else if (arr[2] == "L")
            {
                type = 24;
            }
            else
            { 
                return MSG_DATA_NO_CORRECT;
            }

            strPin = arr[0];

            // check the data
            String sql = "SELECT * FROM Brims.dbo.Asset WHERE Asset_Pin='" + strPin.Replace("'", "''") + "'";

            DataTable dt;
            String strErr = mDataProMs.GetData(ConfigData.FRIMS_CON, sql, out dt);
            if (strErr != null)
            {
                return MSG_DATA_CHECK_ERR;
            }

            // The PIN must match exactly one asset; no match, several matches or a null table all
            // yield MSG_DATA_NO_PIN.
            if ((dt != null) && (dt.Rows.Count == 1))
            {
                assetId = dt.Rows[0]["Asset_ID"].ToString().TrimEnd();
                strBBID = dt.Rows[0]["Asset_BBID"].ToString().TrimEnd();
            }
            else
            {
                return MSG_DATA_NO_PIN;
            }

            // end check the data
            
            return null;
        }

        public String SaveDockData(String note, String ImgIn)
        {
            String errmsg = null;

            // find max sequence no
            int unitNo = 0;
            // Counts earlier DocCapture rows for this asset, type and note, so that a repeated
            // upload gets a numbered note.
            String checkSql = GetCheckUploadedDataSql(assetId, type, note);

            DataTable dt = null;
            Log.WriteLog("Check Uploaded Image info process start.");
            errmsg = mDataProMs.GetData(ConfigData.FRIMS_CON, checkSql, out dt);
            Log.WriteLog("Check Uploaded Image info process end.");
            if (errmsg != null) return errmsg;
            if ((dt != null) && (dt.Rows.Count > 0))
            {
                // With two earlier rows, unitNo becomes 3 and the note gets " 3"; with none it
                // stays 0 and no number is added, so the value 1 is never produced.
                unitNo = dt.Rows.Count + 1;
            }
            else
            {
                unitNo = 0;
            }
            // end find max sequence no

            // save img as file
            String strFN = "";
            // The file is written before the row is inserted, so a failed insert leaves the saved
            // image on disk with no DocCapture row.
            errmsg = SaveAsFile(ImgIn, out strFN);
            if (errmsg != null)
            {
                Log.WriteLog("Save Image into file process error.");
                return errmsg;
            }
            // end save img as file

            Log.WriteLog("Save Image info process start.");
            // save image path
            String insertSql = GetInsertImgAsFileSql(assetId, strFN, type, note, unitNo);
            errmsg = mDataProMs.SetData(ConfigData.FRIMS_CON, insertSql);
            Log.WriteLog("Save Image info process end.");
            // end save image path


            Log.WriteLog("Save Image info process redult." + errmsg);

            return errmsg;
        }

        private String GetInsertImgAsFileSql(String assetId, String strFn, int type, String note, int no)
        {
            
            // The note is split at its first semicolon into unit and note text: "A12;dented" gives
            // unit "A12" and text "dented", while a note with no semicolon becomes all unit.
            String[] arr = note.Split(new char[] { ';' }, 2);

            String noteText = "";
            String unit = "";

            if (arr.Length == 1)
            {
                noteText = "";
                unit = arr[0];
            }
            else if (arr.Length == 2)
            {
                noteText = arr[1];
                unit = arr[0];
            }

            // The sequence suffix is added before truncation, so a long note can lose its number.
            if (no > 0)
                noteText += " " + no;

            if (noteText.Length > 99)
                noteText = noteText.Substring(0, 99);

            if (unit.Length > 99)
                unit = unit.Substring(0, 99);

            // Quotes are doubled after truncation, so the stored text is at most 99 characters
            // once SQL unescapes it.
            noteText = noteText.Replace("'", "''");
            unit = unit.Replace("'", "''");


            StringBuilder sb = new StringBuilder(13);

            sb.Append("insert into brims.dbo.DocCapture (Asset_ID, DC_Date, DC_Type, DC_Url, DC_Note, DC_Unit) values ('");
            sb.Append(assetId);
            sb.Append("', '");
            // DC_Date is written in UTC, while the folder path in SaveAsFile uses local date
            // parts.
            sb.Append(DateTime.Now.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));
            sb.Append("', '");
            sb.Append(type);
            sb.Append("', '");
            sb.Append(strFn);
            sb.Append("', '");
            sb.Append(noteText);
            sb.Append("', '");
            sb.Append(unit);
            sb.Append("')");

            return sb.ToString();
        }

        private String SaveAsFile(String ImgIn, out String strFn)
        {
            Log.WriteLog("Save Image into file process start.");
            // The file is named by asset ID plus the UTC file-time tick count. The year, month and
            // day come from local time and are not zero-padded, so March becomes folder 3.
            String strDateTime = DateTime.Now.ToFileTimeUtc().ToString();
            int year = DateTime.Now.Year;
            int month = DateTime.Now.Month;
            int day = DateTime.Now.Day;

            strFn = null;

            try
            {
                String tmpPath = SysInfo.instance.GetDocumentCapturePath();
                // A null root aborts before any folder is made. Each level is created in turn, and
                // because CheckPath ignores its own errors, a missing folder only shows up when
                // File.Create throws.
                if (tmpPath == null) return MSG_DATA_SAVE_ERR;
                tmpPath += "\\" + year;
                CheckPath(tmpPath);

                tmpPath += "\\" + month;
                CheckPath(tmpPath);

                tmpPath += "\\" + day;
                CheckPath(tmpPath);

                strFn = tmpPath + "\\" + assetId + "_" + strDateTime + ".jpg";

                Log.WriteLog("Base64 Decode start.");
                // The Base64 text is decoded and loaded through GDI+, then re-encoded as JPEG, so
                // any readable input format is stored as JPEG. Invalid Base64 or image data lands
                // in the catch.
                byte[] bitmapData = Convert.FromBase64String(ImgIn);
                Log.WriteLog("Base64 Decode end");
                using (MemoryStream streamBitmap = new MemoryStream(bitmapData))
                using (Bitmap bitImage = (Bitmap)Image.FromStream(streamBitmap))
                using (FileStream file = File.Create(strFn)) bitImage.Save(file, System.Drawing.Imaging.ImageFormat.Jpeg);
            }
            catch (Exception e)
            {
                Log.WriteLog(e.Message);
                return MSG_DATA_SAVE_ERR;
            }

            Log.WriteLog("Save Image into file process end.");

            return null;
        }

        private void CheckPath(String mPath)
        {
            if (!Directory.Exists(mPath))
            {
                try
                {
                    Directory.CreateDirectory(mPath);
                }
                catch { }
            }
        }

        public Boolean CheckSum(String code, String sum)
        {
            // Each character of code is parsed as one digit and summed; a non-digit counts as 0
            // because getInteger returns 0 when parsing fails.
            int strCount = code.Length;
            int tmpCheck = 0;

            int checkSum = getInteger(sum);

            // A sum of zero, or one that is not a number, always fails the check, so an empty or
            // all-zero code can never pass.
            if (checkSum == 0)
                return false;

            for (int m = 0; m < strCount; m++)
            {
                String strM = code.Substring(m, 1);
                tmpCheck += getInteger(strM);
            }

            if (checkSum != tmpCheck)
                return false;

            return true;
        }

        private int getInteger(String str)
        {
            int ret = 0;
            try
            {
                // Convert.ToInt32 throws on non-numeric text and returns 0 for null, so both cases
                // end up as 0.
                ret = Convert.ToInt32(str);
            }
            catch (Exception e)
            {
                errmsg = e.Message;
            }

            return ret;
        }

        private String GetCheckUploadedDataSql(String assetId, int type, String note)
        {
            // Splits and limits the note exactly as GetInsertImgAsFileSql does, but without the
            // sequence suffix, so the query matches the base note text.
            String[] arr = note.Split(new char[] { ';' }, 2);

            String noteText = "";
            String unit = "";

            if (arr.Length == 1)
            {
                noteText = "";
                unit = arr[0];
            }
            else if (arr.Length == 2)
            {
                noteText = arr[1];
                unit = arr[0];
            }

            if (noteText.Length > 99)
                noteText = noteText.Substring(0, 99);

            if (unit.Length > 99)
                unit = unit.Substring(0, 99);

            noteText = noteText.Replace("'", "''");
            unit = unit.Replace("'", "''");


            StringBuilder sb = new StringBuilder(13);

            sb.Append("SELECT * FROM brims.dbo.DocCapture WHERE Asset_ID='");
            sb.Append(assetId);
            sb.Append("' AND DC_Type='");
            sb.Append(type);
            // LIKE with a trailing % also matches notes that begin with the same text, which
            // counts rows saved earlier with a " 2" or " 3" suffix.
            sb.Append("' AND DC_Note LIKE '");
            sb.Append(noteText);
            sb.Append("%' AND DC_Unit='");
            sb.Append(unit);
            sb.Append("'");

            return sb.ToString();
        }
    }
}
