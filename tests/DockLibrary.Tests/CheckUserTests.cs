/*
 * Checks CheckUser's lookup of a phone in Brims. A known phone gives its customer and sets
 * ConfigData.AS400_CON to that customer's connection, and the phone matches with or without a
 * leading 1. An unknown phone, a customer without an AS400 connection, or an unreachable Brims
 * each gives its own error.
 */
using System.Threading;
using Xunit;

namespace DockLibrary.Tests
{
    public class CheckUserTests
    {
        public CheckUserTests()
        {
            // xUnit builds a new instance for each test, so the config is loaded again before each
            // one.
            Assert.Equal("OK", ConfigData.GetConfigData());
        }

        [Fact]
        public void KnownPhoneSetsTheCustomersAs400Connection()
        {
            string phone = Db.Unique(10);
            string conn = "DSN=AS400;UID=ASUSER;PWD=" + phone;
            string cust = Db.AddUser(phone, conn);
            // Cleared first, so the assert below passes only if CheckUser set it.
            ConfigData.AS400_CON = null;

            BasicUserInfo user;
            Assert.Null(new Process().CheckUser(phone, out user));
            Assert.Equal(cust, user.Cust_ID);
            Assert.Equal(conn, ConfigData.AS400_CON);

            // A request for another customer, on a thread of its own, leaves this one's as it is.
            string other = Db.Unique(10);
            Db.AddUser(other, "DSN=AS400;UID=ASUSER;PWD=" + other);
            // Starts non-null, so the null assert proves the thread's CheckUser ran and succeeded.
            Result otherResult = new Result();
            Thread request = new Thread(() => { BasicUserInfo u; otherResult = new Process().CheckUser(other, out u); });
            request.Start();
            request.Join();
            Assert.Null(otherResult);
            // This stays the first customer's connection after the other thread's success only if
            // CheckUser sets AS400_CON for its own thread.
            Assert.Equal(conn, ConfigData.AS400_CON);
        }

        [Fact]
        public void PhoneIsFoundWithAndWithoutItsCountryDigit()
        {
            string ten = Db.Unique(10), eleven = "1" + Db.Unique(10);
            // For example, 9123456789 is stored as 19123456789 and must still be found by the ten
            // digits alone.
            Db.AddUser("1" + ten, Db.As400);
            Db.AddUser(eleven.Substring(1), Db.As400);

            BasicUserInfo user;
            Assert.Null(new Process().CheckUser(ten, out user));
            Assert.Equal("1" + ten, user.Asset_Phone);
            Assert.Null(new Process().CheckUser(eleven, out user));
            Assert.Equal(eleven.Substring(1), user.Asset_Phone);
        }

        [Fact]
        public void UnknownPhoneCustomerWithoutAs400OrUnreachableBrimsIsRefused()
        {
            string phone = Db.Unique(10);
            BasicUserInfo user;
            Result r = new Process().CheckUser(phone, out user);
            Assert.Equal("Error", r.Title);
            Assert.Equal(new[] { "Permission Denied." }, r.Detail);

            Db.AddUser(phone, null);
            r = new Process().CheckUser(phone, out user);
            Assert.Equal("Error", r.Title);
            Assert.Equal(new[] { "Invalid Customer." }, r.Detail);

            // The user is looked up where the config's Brims connection points.
            ConfigData.FRIMS_CON = "DSN=NOSUCHBRIMS";
            r = new Process().CheckUser(phone, out user);
            Assert.Equal(new[] { "FRIMS Database Connection Error." }, r.Detail);
        }
    }
}
