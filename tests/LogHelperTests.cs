/*
 * Checks IL.Common's LogHelper, whose category enum adds SQL to the MediII categories, by reading
 * its entries back from the log file through TestLog. A fresh GUID in each message lets
 * TestLog.Entry pick out this test's entry among those of all other tests.
 */
using System;
using Xunit;

namespace IL.Common.Tests
{
    public class LogHelperTests
    {
        [Fact]
        public void EveryCallLandsInTheLogFileUnderItsCategory()
        {
            string marker = GUIDHelper.NewGUID();
            LogHelper.LogInfo("info " + marker, LogCatagories.AdapterBiz);
            LogHelper.LogError("error " + marker, LogCatagories.Sock);
            LogHelper.LogDebug("debug " + marker, LogCatagories.General);

            string info = TestLog.Entry("info " + marker);
            Assert.Contains("Category: AdapterBiz", info);
            Assert.Contains("Severity: Information", info);
            string error = TestLog.Entry("error " + marker);
            Assert.Contains("Category: Sock", error);
            Assert.Contains("Severity: Error", error);
            Assert.Contains("Category: General", TestLog.Entry("debug " + marker));
        }

        [Fact]
        public void SqlCategoryGoesToTheVerboseSqlWriter()
        {
            string marker = GUIDHelper.NewGUID();
            // An SQL entry is written at Verbose severity whatever method was called, with ERROR
            // prefixed to the message.
            LogHelper.LogError(marker, LogCatagories.SQL);
            string entry = TestLog.Entry(marker);
            Assert.Contains("Category: SQL", entry);
            Assert.Contains("Severity: Verbose", entry);
            Assert.Contains("ERROR ", entry);
            // LTOMCatagories maps SQL, which MediII lacks, to General, and maps each other
            // category to the MediII one of the same name.
            Assert.Equal(MediII.Common.LogCatagories.General, LogHelper.LTOMCatagories(LogCatagories.SQL));
            Assert.Equal(MediII.Common.LogCatagories.MQAccess, LogHelper.LTOMCatagories(LogCatagories.MQAccess));
        }

        [Fact]
        public void LogErrorWritesTheInnerExceptionChain()
        {
            string marker = GUIDHelper.NewGUID();
            Exception error = null;
            try
            {
                try { throw new InvalidOperationException("inner " + marker); }
                catch (Exception inner) { throw new ApplicationException("outer " + marker, inner); }
            }
            catch (Exception outer) { error = outer; }

            LogHelper.LogError(error, LogCatagories.BizBehavior);
            // An exception is written as a numbered chain, 0 for the outer exception and 1 for its
            // inner one, each with its message and the method that threw it.
            string entry = TestLog.Entry("0:Message: outer " + marker);
            Assert.Contains("Category: BizBehavior", entry);
            Assert.Contains("Severity: Error", entry);
            Assert.Contains("1:Message: inner " + marker, entry);
            Assert.Contains("1:TargetSite: LogErrorWritesTheInnerExceptionChain", entry);
        }
    }
}
