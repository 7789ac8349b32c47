/*
 * Checks that GetConfigData returns "OK" and fills the mobile, Brims and AS400 connection strings
 * with the values from the config file beside the library.
 */
using Xunit;

namespace DockLibrary.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void ConfigFileBesideTheLibraryGivesTheConnectionStrings()
        {
            Assert.Equal("OK", ConfigData.GetConfigData());
            Assert.Equal("Driver={SQL Server};Server=dbhost.example;Database=MinovioMobile;UID=sa;PWD=<password>", ConfigData.MOBIL_CON);
            Assert.Equal("Driver={SQL Server};Server=frims-data.example;Database=Brims;UID=sa;PWD=<password>", ConfigData.FRIMS_CON);
            Assert.Equal("DSN=AS400;UID=ASUSER;PWD=<as400-password>", ConfigData.AS400_CON);
        }
    }
}
