/*
 * Checks that each job, given empty or null data, answers "Input Data is null or empty." before it
 * looks up the phone.
 */
using DockLibrary;
using Xunit;

// The library keeps its connection strings in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DockLibrary.Tests
{
    public class InputTests
    {
        [Fact]
        public void EmptyDataIsRefusedBeforeTheUserCheck()
        {
            Process p = new Process();
            Result[] results =
            {
                p.GetLoadHeader("5550001111", ""),
                p.GetLoadHeaderByUd("5550001111", null),
                p.GetUnloadHeader("5550001111", ""),
                p.GetLoadDetail("5550001111", ""),
                p.GetUnloadDetail("5550001111", ""),
                p.GetLoadDetailByProNo("5550001111", ""),
                p.UploadHeader("5550001111", ""),
                p.UpLoadDetail("5550001111", ""),
                p.AddDetail("5550001111", ""),
                p.RemoveDetail("5550001111", ""),
                p.UploadException("5550001111", ""),
                p.RemoveException("5550001111", ""),
                p.GetExceptionInfo("5550001111", "", "123"),
                p.GetExceptionInfo("5550001111", "C1", null),
            };
            // 5550001111 cannot equal a phone from Db.Unique, which always starts with 9. A
            // "Permission Denied." reply here would therefore mean the user check ran first.
            foreach (Result r in results)
            {
                Assert.Equal("Error", r.Title);
                Assert.Equal(new[] { "Input Data is null or empty." }, r.Detail);
            }
        }
    }
}
