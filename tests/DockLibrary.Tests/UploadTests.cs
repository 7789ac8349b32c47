/*
 * Tests for the update jobs on `process`, each checked by reading back the AS400 rows it changes.
 * The `Details` and `Exceptions` helpers read the detail and exception rows keyed by the test's
 * control number and its own pro number. `Detail` builds a complete detail request that each test
 * adjusts before serializing it. Further tests cover a non-numeric pro number, a user whose AS400
 * connection cannot be reached, and malformed JSON sent to each job.
 */
using System.Data;
using System.Threading;
using Xunit;

namespace DockLibrary.Tests
{
    /// <summary>
    /// The update jobs, checked on the rows that they change in the stand-in AS400.
    /// </summary>
    public class UploadTests : JobTest
    {
        /// <summary>
        /// A new class instance per test gives each test its own pro number.
        /// </summary>
        private readonly string pro = Db.Unique(9);

        private DataTable Details()
        {
            return Db.Rows(Db.As400, "SELECT * FROM PRODCTLIBR.CROSSDOCKD WHERE CRDCTRL = ? AND PHPRO# = ?", ctrl, pro);
        }

        private DataTable Exceptions()
        {
            return Db.Rows(Db.As400, "SELECT * FROM PRODCTLIBR.CROSSDOCKE WHERE CDECRTL = ? AND CDEPRO = ?", ctrl, pro);
        }

        private DockDetailObject Detail(string type)
        {
            // The two terminal fields get different values so that a test can tell which one ends
            // up stored in `CDDTRM`.
            return new DockDetailObject { Crdctrl = ctrl, Puhtrm = "T01", Cddtrm = "T02", Puhpuu = unit, Puhtrp = "5", Puhdat = "20261201",
                PhproNo = pro, Phtpcs = "4", Crdtype = type, Crduser = "DOCK", Crddate = "20261214", Crdtime = "0815", Crdevice = "HH01" };
        }

        /// <summary>
        /// A successful update answers with title "OK" and a single detail line "OK".
        /// </summary>
        private static void AssertOk(Result r)
        {
            Assert.Equal("OK", r.Title);
            Assert.Equal(new[] { "OK" }, r.Detail);
        }

        [Fact]
        public void HeaderUploadDocksInOrOut()
        {
            Db.AddHeader(ctrl, "T01", unit, "5", "L");
            DockHeaderObject h = new DockHeaderObject { Crhctrl = ctrl, Puhtrm = "T01", Puhpuu = unit, Puhtrp = "5",
                Hdockin = "20261214", Hdocktm = "0700", Chkcomp = "Y", Hdockout = "20261215", Hdockoutt = "1700" };

            // With a dock-in date present, only the dock-in date and time are written;
            // check-complete and the dock-out fields keep the values the header was seeded with.
            AssertOk(process.UploadHeader(phone, json.Serialize(h)));
            string sql = "SELECT HDOCKIN, HDOCKTM, CHKCOMP, HDOCKOUT, HDOCKOUTT FROM PRODCTLIBR.CROSSDOCKH WHERE CRHCTRL = ?";
            Assert.Equal(new object[] { "20261214", "0700", "N", "20261202", "1130" }, Db.Rows(Db.As400, sql, ctrl).Rows[0].ItemArray);

            h.Hdockin = "";
            // An empty dock-in date turns the same upload into a dock-out, which writes
            // check-complete and the dock-out date and time.
            AssertOk(process.UploadHeader(phone, json.Serialize(h)));
            Assert.Equal(new object[] { "20261214", "0700", "Y", "20261215", "1700" }, Db.Rows(Db.As400, sql, ctrl).Rows[0].ItemArray);
        }

        [Fact]
        public void ScanSetsTheDetailsUserDateTimeAndDevice()
        {
            Db.AddDetail(ctrl, "T01", unit, "5", pro, "U", "20261201");
            DockDetailObject d = Detail("U");
            // This user name has twelve characters; the row is expected to keep only the first
            // ten, "DOCKUSER01".
            d.Crduser = "DOCKUSER0123";

            AssertOk(process.UpLoadDetail(phone, json.Serialize(d)));

            DataRow row = Details().Rows[0];
            Assert.Equal(new object[] { "DOCKUSER01", "20261214", "0815", "HH01" },
                new[] { row["CRDUSER"], row["CRDDATE"], row["CRDTIME"], row["CRDEVICE"] });
        }

        [Fact]
        public void AddDetailInsertsThenUpdates()
        {
            DockDetailObject d = Detail("L");
            // The first call finds no row for this control and pro number, so it inserts one with
            // 4 pieces.
            AssertOk(process.AddDetail(phone, json.Serialize(d)));
            Assert.Equal("4", Details().Rows[0]["PHTPCS"]);

            d.Phtpcs = "6";
            // A second call with the same keys updates that row in place: one row, now 6 pieces,
            // with type and destination terminal unchanged.
            AssertOk(process.AddDetail(phone, json.Serialize(d)));
            DataTable rows = Details();
            Assert.Equal(1, rows.Rows.Count);
            Assert.Equal(new object[] { "6", "L", "T02" }, new[] { rows.Rows[0]["PHTPCS"], rows.Rows[0]["CRDTYPE"], rows.Rows[0]["CDDTRM"] });
        }

        [Fact]
        public void CancelDeletesALoadRowClearsAnyOtherAndDeletesTheException()
        {
            Db.AddDetail(ctrl, "T01", unit, "5", pro, "L", "20261201");
            Db.AddException(ctrl, pro, "DMG");
            // Cancelling a load-type detail deletes the row and its exception.
            AssertOk(process.RemoveDetail(phone, json.Serialize(Detail("L"))));
            Assert.Equal(0, Details().Rows.Count);
            Assert.Equal(0, Exceptions().Rows.Count);

            Db.AddDetail(ctrl, "T01", unit, "5", pro, "U", "20261201");
            // The scan fields are filled in first so that the cancel can be seen to clear them.
            Db.Exec(Db.As400, "UPDATE PRODCTLIBR.CROSSDOCKD SET CRDUSER = ?, CRDDATE = ? WHERE CRDCTRL = ?", "DOCK", "20261214", ctrl);
            Db.AddException(ctrl, pro, "DMG");
            AssertOk(process.RemoveDetail(phone, json.Serialize(Detail("U"))));
            DataRow row = Details().Rows[0];
            // An unload row is kept, but its user and device become empty and its date and time
            // become zero.
            Assert.Equal(new object[] { "", "0", "0", "" }, new[] { row["CRDUSER"], row["CRDDATE"], row["CRDTIME"], row["CRDEVICE"] });
            Assert.Equal(0, Exceptions().Rows.Count);
        }

        [Fact]
        public void ExceptionUploadInsertsUpdatesOrDeletesByCode()
        {
            DockExceptObject e = new DockExceptObject { Cdecrtl = ctrl, Cdepro = pro, Cdeunit = unit, Cdelod = "L", Cdexcod = "DMG", Cdepcs = "1" };
            // No exception row exists yet, so the first upload inserts one.
            AssertOk(process.UploadException(phone, json.Serialize(e)));
            Assert.Equal("DMG", Exceptions().Rows[0]["CDEXCOD"]);

            e.Cdexcod = "SHT";
            e.Cdepcs = "2";
            // Uploading with a different code updates the existing row, so the count stays at one
            // with the new code and pieces.
            AssertOk(process.UploadException(phone, json.Serialize(e)));
            DataTable rows = Exceptions();
            Assert.Equal(1, rows.Rows.Count);
            Assert.Equal(new object[] { "SHT", "2" }, new[] { rows.Rows[0]["CDEXCOD"], rows.Rows[0]["CDEPCS"] });

            e.Cdexcod = "SH";
            // Code "SH" deletes the exception row instead of storing it.
            AssertOk(process.UploadException(phone, json.Serialize(e)));
            Assert.Equal(0, Exceptions().Rows.Count);
        }

        [Fact]
        public void RemoveExceptionDeletesIt()
        {
            Db.AddException(ctrl, pro, "DMG");
            // The control and pro number alone are enough to find the row to delete.
            AssertOk(process.RemoveException(phone, json.Serialize(new DockExceptObject { Cdecrtl = ctrl, Cdepro = pro })));
            Assert.Equal(0, Exceptions().Rows.Count);
        }

        [Fact]
        public void ProNumberMustBeANumber()
        {
            DockDetailObject d = Detail("U");
            d.PhproNo = "12A45";
            // "12A45" contains a letter, so the job rejects it before any update.
            Result r = process.UpLoadDetail(phone, json.Serialize(d));
            Assert.Equal("Error", r.Title);
            Assert.Equal(new[] { "The Pro# is not correct." }, r.Detail);
        }

        [Fact]
        public void UnreachableAs400ParksTheRequestAndAnswersOk()
        {
            string other = Db.Unique(10);
            // This second user and phone point at a connection that cannot be reached.
            string cust = Db.AddUser(other, "DSN=NOSUCHAS400");
            string data = json.Serialize(Detail("U"));

            // The job still answers OK although the AS400 is unreachable.
            AssertOk(process.UpLoadDetail(other, data));

            DataTable parked = Db.Rows(Db.Mobile, "SELECT Customer, CtrlNo, ProNo, Method, Data FROM dbo.SaveDockMulti WHERE TelNo = ?", other);
            // The parked row holds the customer of the user just added, the keys, the method name
            // and the request JSON exactly as sent.
            Assert.Equal(new object[] { cust, ctrl, pro, "UpLoadDetail", data }, parked.Rows[0].ItemArray);
        }

        [Fact]
        public void BadJsonGivesTheJobsMessageAndASavedError()
        {
            // Each job answers unparseable JSON with its own message.
            Assert.Equal("Error for updating detail info.", process.UpLoadDetail(phone, "{bad").Detail[0]);
            Assert.Equal("Error for removing detail info.", process.RemoveDetail(phone, "{bad").Detail[0]);
            Assert.Equal("Error for adding detail into system.", process.AddDetail(phone, "{bad").Detail[0]);
            Assert.Equal("Error for updating exception info.", process.UploadException(phone, "{bad").Detail[0]);
            Assert.Equal("Error for removing exception info.", process.RemoveException(phone, "{bad").Detail[0]);

            // DockSaveError writes on a thread of its own.
            DataTable saved = null;
            // Polls up to 100 times at 100 ms, about ten seconds, until all five error rows
            // appear.
            for (int i = 0; i < 100 && (saved == null || saved.Rows.Count < 5); i++, Thread.Sleep(100))
                saved = Db.Rows(Db.Mobile, "SELECT DataType FROM dbo.SaveDockErr WHERE TelNo = ? ORDER BY DataType", phone);
            // Five failed jobs give five rows; sorted by type they read A, D, E, E, R, so two of
            // the jobs share type E.
            Assert.Equal(new[] { "A", "D", "E", "E", "R" }, new[] { saved.Rows[0][0], saved.Rows[1][0], saved.Rows[2][0], saved.Rows[3][0], saved.Rows[4][0] });
        }
    }
}
