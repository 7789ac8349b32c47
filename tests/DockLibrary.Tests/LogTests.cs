using System;
using System.IO;
using Xunit;

namespace DockLibrary.Tests
{
    public class LogTests
    {
        [Fact]
        public void WriteLogAppendsToTheHoursFileUnderTheDaysFolder()
        {
            string message = "log test " + Db.Unique(8);
            // Under Mono, Utilities.CreateDir reports each folder level that it had to create, so
            // a missing level costs one call.
            for (int i = 0; i < 10 && Log.WriteLog(message) != null; i++) { }

            string error = null;
            string file = Log.GetLogFileName(ref error);
            DateTime now = DateTime.Now;
            Assert.Null(error);
            Assert.Equal(Utilities.GetLogPath() + "\\" + now.Year + "\\" + now.Month + "\\" + now.Day + "\\" + now.ToString("yyyyMMdd_HH") + ".txt", file);
            Assert.EndsWith("\\cytanix\\service\\Dock\\log", Utilities.GetLogPath());
            Assert.Contains(" - " + message + Environment.NewLine, File.ReadAllText(file));
        }
    }
}
