/*
 * Checks UploadDocImage. A valid upload adds a row to Brims' DocCapture and writes the picture as
 * a JPEG under the document capture path. A repeated note is stored with a number added. A wrong
 * type, a wrong last key field, an unknown pin, or bytes that are not an image are refused.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Encryption.Keys;
using Xunit;

namespace DockLibrary.Tests
{
    /// <summary>
    /// The asset's pin is the customer id that Db.AddUser gives it.
    /// </summary>
    public class DocImageTests : JobTest
    {
        private readonly string image;
        private readonly string pin;

        public DocImageTests()
        {
            pin = customer;
            // A blank 16 by 8 PNG sent as Base64; the first test checks that the stored file is a
            // JPEG 16 pixels wide.
            using (Bitmap bitmap = new Bitmap(16, 8))
            using (MemoryStream png = new MemoryStream())
            {
                bitmap.Save(png, ImageFormat.Png);
                image = Convert.ToBase64String(png.ToArray());
            }
        }

        private static string Key(string plain)
        {
            // Key derives its AES key from the size, so only decryption with size 256 reads this
            // text.
            return new Key().Encryption(256, plain);
        }

        [Fact]
        public void UploadSavesAJpegAndNumbersARepeatedNote()
        {
            Assert.Equal("OK", process.UploadDocImage(Key(pin + ",123,U"), "6", unit + ";dented", image).Title);
            // The second identical upload is stored with the note "dented 2", which ORDER BY puts
            // after "dented".
            Assert.Equal("OK", process.UploadDocImage(Key(pin + ",123,U"), "6", unit + ";dented", image).Title);

            DataTable rows = Db.Rows(Db.Brims, "SELECT DC_Type, DC_Unit, DC_Note, DC_Url FROM dbo.DocCapture WHERE Asset_ID = ? ORDER BY DC_Note", pin);
            // Type 6 is stored as DC_Type "23".
            Assert.Equal(new object[] { "23", unit, "dented" }, new[] { rows.Rows[0][0], rows.Rows[0][1], rows.Rows[0][2] });
            Assert.Equal("dented 2", rows.Rows[1][2]);

            DateTime now = DateTime.Now;
            string url = (string)rows.Rows[0][3];
            // The folder parts are the unpadded year, month and day, and the file name starts with
            // the pin and '_'.
            Assert.StartsWith(SysInfo.instance.GetDocumentCapturePath() + "\\" + now.Year + "\\" + now.Month + "\\" + now.Day + "\\" + pin + "_", url);
            Assert.EndsWith(".jpg", url);
            using (Stream file = File.OpenRead(url))
            using (Image saved = Image.FromStream(file))
            {
                Assert.Equal(ImageFormat.Jpeg, saved.RawFormat);
                Assert.Equal(16, saved.Width);
            }
        }

        [Fact]
        public void BadDataUnknownPinOrNoImageAreRefused()
        {
            Assert.Equal(new[] { "Error", "The data is not correct!" }, Lines(process.UploadDocImage(Key(pin + ",123,U"), "7", unit, image)));
            Assert.Equal(new[] { "Error", "The data is not correct!" }, Lines(process.UploadDocImage(Key(pin + ",123,X"), "6", unit, image)));
            Assert.Equal(new[] { "Error", "Pin is not existing!" }, Lines(process.UploadDocImage(Key(Db.Unique(8) + ",123,L"), "6", unit, image)));
            // Three bytes decode from Base64 but are not an image, so the save fails.
            Assert.Equal(new[] { "Error", "Save data error!" }, Lines(process.UploadDocImage(Key(pin + ",123,L"), "6", unit, Convert.ToBase64String(new byte[] { 1, 2, 3 }))));
        }
    }
}
