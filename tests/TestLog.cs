/*
 * Reads back the log file named by the LogFile app setting and picks out single entries by a
 * marker, with test parallelization turned off.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IL.Common.Tests
{
    /// <summary>Reads back the log file that App.config names.</summary>
    static class TestLog
    {
        public static string Read()
        {
            // Path.Combine returns the setting unchanged if it is an absolute path.
            return File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["LogFile"]));
        }

        /// <summary>The last entry whose text holds marker.</summary>
        public static string Entry(string marker)
        {
            // With no entry holding marker, this is null and the assert fails the test.
            string entry = Read().Split(new[] { "----------------------------------------" }, StringSplitOptions.None).LastOrDefault(e => e.Contains(marker));
            Assert.NotNull(entry);
            return entry;
        }
    }
}
