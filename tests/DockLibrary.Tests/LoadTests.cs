/*
 * Tests for the read jobs on `process`, each seeding its own door, header, detail and exception
 * rows and then checking the JSON lines in the returned `Result`. The tests also read back the
 * rows that each request logs in `dbo.DataDockMulti` under the test's phone number. Every test
 * gets a fresh terminal code from the `trm` field, so rows seeded by one test do not match another
 * test's request.
 */
using System.Data;
using Xunit;

namespace DockLibrary.Tests
{
    /// <summary>
    /// The read jobs, each on rows of its own in the stand-in AS400, for a phone of its own.
    /// </summary>
    public class LoadTests : JobTest
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test seeds and queries under
        /// its own terminal code.
        /// </summary>
        private readonly string trm = "T" + Db.Unique(4);

        /// <summary>
        /// Builds the header JSON that the detail jobs read. Trip "5" matches the trip of the
        /// detail rows seeded as wanted, so rows on any other trip must be left out.
        /// </summary>
        private string HeaderJson(string headerCtrl)
        {
            return "{\"Crhctrl\":\"" + headerCtrl + "\",\"Puhtrm\":\"" + trm + "\",\"Puhpuu\":\"" + unit + "\",\"Puhtrp\":\"5\"}";
        }

        [Fact]
        public void LoadHeaderByDoorIsTheOpenDoorsHeaderWithItsDockFields()
        {
            // The last argument "0" marks this door as open; the error-message test shows that a
            // non-zero value there makes the door lookup fail.
            Db.AddDoor(ctrl, unit, trm, "12", "0");
            Db.AddHeader(ctrl, trm, unit, "5", "L");
            string request = "{\"Trm\":\"" + trm + "\",\"Door\":\"12\"}";

            Result r = process.GetLoadHeader(phone, request);

            Assert.Equal("OK", r.Title);
            // `Assert.Single` also checks that exactly one header line comes back for the open
            // door.
            DockHeaderObject h = json.Deserialize<DockHeaderObject>(Assert.Single(r.Detail));
            Assert.Equal(ctrl, h.Crhctrl);
            Assert.Equal(unit, h.Puhpuu);
            Assert.Equal("10", h.Totpcs);
            Assert.Equal("MTL", h.Crdes);
            Assert.Equal("N", h.Chkcomp);
            // The dock-in and dock-out dates and times are read from the seeded rows, not from the
            // request.
            Assert.Equal(new[] { "20261201", "0810", "20261202", "1130" }, new[] { h.Hdockin, h.Hdocktm, h.Hdockout, h.Hdockoutt });

            // Exactly one log row is expected, holding the method name and the raw request JSON
            // unchanged.
            DataTable logged = Db.Rows(Db.Mobile, "SELECT Method, Data FROM dbo.DataDockMulti WHERE TelNo = ?", phone);
            Assert.Equal(1, logged.Rows.Count);
            Assert.Equal("GetLoadHeader", logged.Rows[0]["Method"].ToString());
            Assert.Equal(request, logged.Rows[0]["Data"].ToString());

            // The request log goes where the config's MinovioMobile connection points.
            ConfigData.MOBIL_CON = "DSN=NOSUCHMOBILE";
            // The job must still answer OK when its log connection points nowhere.
            Assert.Equal("OK", process.GetLoadHeader(phone, request).Title);
            // The count stays at one, so the second request was not logged to this database.
            Assert.Equal(1, Db.Rows(Db.Mobile, "SELECT Method FROM dbo.DataDockMulti WHERE TelNo = ?", phone).Rows.Count);
        }

        [Fact]
        public void LoadHeaderByUnitFindsTheDoorOfTheUnit()
        {
            Db.AddDoor(ctrl, unit, trm, "14", "0");
            Db.AddHeader(ctrl, trm, unit, "5", "L");

            Result r = process.GetLoadHeaderByUd(phone, "{\"Trm\":\"" + trm + "\",\"Unit\":\"" + unit + "\"}");

            Assert.Equal("OK", r.Title);
            DockHeaderObject h = json.Deserialize<DockHeaderObject>(Assert.Single(r.Detail));
            Assert.Equal(ctrl, h.Crhctrl);
            Assert.Equal("MTL", h.Crdes);
        }

        [Fact]
        public void UnloadHeaderIsTheNewestUnloadRow()
        {
            // Replacing every 9 with 1 keeps `older` from ever equalling the load row's all-nines
            // control number.
            string older = Db.Unique(8).Replace('9', '1'), load = "99999999";
            Db.AddHeader(older, trm, unit, "5", "U");
            Db.AddHeader(ctrl, trm, unit, "5", "U");
            Db.AddHeader(load, trm, unit, "5", "L");

            // Only the unload rows count, so the test expects `ctrl`'s row, and not `older`'s or
            // the load row's.
            Result r = process.GetUnloadHeader(phone, "{\"Trm\":\"" + trm + "\",\"Unit\":\"" + unit + "\",\"Trip\":\"5\"}");

            Assert.Equal("OK", r.Title);
            DockHeaderObject h = json.Deserialize<DockHeaderObject>(Assert.Single(r.Detail));
            Assert.Equal(ctrl, h.Crhctrl);
            Assert.Equal("U", h.Loadflag);
        }

        [Fact]
        public void DetailsComeOneLineEachWithTheirExceptionCode()
        {
            string pro1 = Db.Unique(9), pro2 = Db.Unique(9);
            Db.AddDetail(ctrl, trm, unit, "5", pro1, "L", "20261201");
            Db.AddDetail(ctrl, trm, unit, "5", pro2, "U", "20261201");
            Db.AddDetail(ctrl, trm, unit, "6", Db.Unique(9), "U", "20261201");
            Db.AddException(ctrl, pro2, "DMG");

            // Both jobs are expected to return the trip 5 rows of either type, two lines each,
            // while the trip 6 row stays out.
            foreach (Result r in new[] { process.GetLoadDetail(phone, HeaderJson(ctrl)), process.GetUnloadDetail(phone, HeaderJson(ctrl)) })
            {
                Assert.Equal("OK", r.Title);
                Assert.Equal(2, r.Detail.Count);
                DockDetailObject first = json.Deserialize<DockDetailObject>(r.Detail.Find(d => d.Contains(pro1)));
                DockDetailObject second = json.Deserialize<DockDetailObject>(r.Detail.Find(d => d.Contains(pro2)));
                // A line with no exception row has an empty exception code, and the piece count
                // comes back as "4".
                Assert.Equal(new[] { "L", "", "4" }, new[] { first.Crdtype, first.Cdexcod, first.Phtpcs });
                Assert.Equal(new[] { "U", "DMG" }, new[] { second.Crdtype, second.Cdexcod });
            }
            // Sorting by method gives the two log rows a fixed order, and `CtrlNo` must hold the
            // control number from the header JSON.
            DataTable logged = Db.Rows(Db.Mobile, "SELECT Method, CtrlNo FROM dbo.DataDockMulti WHERE TelNo = ? ORDER BY Method", phone);
            Assert.Equal(new[] { "GetLoadDetail", "GetUnloadDetail" }, new[] { logged.Rows[0][0].ToString(), logged.Rows[1][0].ToString() });
            Assert.Equal(ctrl, logged.Rows[0][1].ToString());
        }

        [Fact]
        public void ProNumberHistoryLeavesOutLoadRowsNewestFirst()
        {
            string pro = Db.Unique(9);
            Db.AddDetail(ctrl, trm, unit, "5", pro, "U", "20261201");
            Db.AddDetail(ctrl, trm, unit, "6", pro, "U", "20261203");
            Db.AddDetail(ctrl, trm, unit, "7", pro, "L", "20261205");

            // The lookup is by pro number alone, across all trips.
            Result r = process.GetLoadDetailByProNo(phone, pro);

            Assert.Equal("OK", r.Title);
            // The trip 7 load row is dropped, and the later unload row comes first.
            Assert.Equal(2, r.Detail.Count);
            Assert.Equal("20261203", json.Deserialize<DockDetailObject>(r.Detail[0]).Puhdat);
            Assert.Equal("20261201", json.Deserialize<DockDetailObject>(r.Detail[1]).Puhdat);
        }

        [Fact]
        public void ExceptionInfoIsTheExceptionRow()
        {
            string pro = Db.Unique(9);
            Db.AddException(ctrl, pro, "SHT");

            Result r = process.GetExceptionInfo(phone, ctrl, pro);

            Assert.Equal("OK", r.Title);
            DockExceptObject e = json.Deserialize<DockExceptObject>(Assert.Single(r.Detail));
            Assert.Equal(new[] { ctrl, pro, "SHT", "DOCK" }, new[] { e.Cdecrtl, e.Cdepro, e.Cdexcod, e.Cdeuser });
        }

        [Fact]
        public void MissingRowsGiveTheirMessages()
        {
            Db.AddDoor(ctrl, unit, trm, "16", "20261201");
            // Door 16 was seeded with a non-zero last field, so the open-door lookup finds
            // nothing.
            Assert.Equal(new[] { "Error", "Cannot find door info by door number." },
                Lines(process.GetLoadHeader(phone, "{\"Trm\":\"" + trm + "\",\"Door\":\"16\"}")));

            Db.AddDoor(ctrl, unit, trm, "18", "0");
            // Door 18 is open but has no header row yet, which gives a different message.
            Assert.Equal(new[] { "Error", "Unit # is not existing in system." },
                Lines(process.GetLoadHeader(phone, "{\"Trm\":\"" + trm + "\",\"Door\":\"18\"}")));

            Db.AddHeader(ctrl, trm, unit, "5", "L");
            // With a header and no details, the reply is still OK, carrying a message line instead
            // of detail lines.
            Assert.Equal(new[] { "OK", "No Detail Data for the Unit." }, Lines(process.GetLoadDetail(phone, HeaderJson(ctrl))));

            // A pro number with no exception row gives an error.
            Assert.Equal(new[] { "Error", "Cannot find exception info from system." },
                Lines(process.GetExceptionInfo(phone, ctrl, Db.Unique(9))));
        }
    }
}
