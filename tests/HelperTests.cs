/*
 * Checks the small helpers that need no database or network: the code constants in ApplictionRef,
 * the two ID makers, LogModel's one-line text, ObjectCopy, the string extensions and UsageConvert.
 * Only the null-copy test touches shared state, reading the log file through TestLog.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace IL.Common.Tests
{
    public class HelperTests
    {
        public class Patient
        {
            public string Name { get; set; }
            public int Age { get; set; }
            /// <summary>
            /// Read-only and computed, so a copy can show Li/40 only if Name and Age were copied.
            /// </summary>
            public string Label { get { return Name + "/" + Age; } }
        }

        [Fact]
        public void Codes()
        {
            Assert.Equal(new[] { "O", "E", "I" }, new[] { ApplictionRef.门诊, ApplictionRef.急诊, ApplictionRef.住院 });
            Assert.Equal(new[] { "01", "04", "05" }, new[] { ApplictionRef.SI_门诊, ApplictionRef.SI_急诊, ApplictionRef.SI_住院 });
            Assert.Equal(new[] { "1", "2", "" }, new[] { ApplictionRef.Sex_男, ApplictionRef.Sex_女, ApplictionRef.Sex_未知 });
        }

        [Fact]
        public void NewIDs()
        {
            string guid = GUIDHelper.NewGUID();
            Assert.Matches("^[0-9a-f]{32}$", guid);
            Assert.NotEqual(guid, GUIDHelper.NewGUID());
            Assert.Matches(@"^\d{19}$", GUIDHelper.GetRandomID());
        }

        [Fact]
        public void LogModelLine()
        {
            var model = new LogModel { MessageID = "M1", Message = "sent" };
            // With ErrorMsg unset the result reads True and the line ends with a space after the
            // message; setting ErrorMsg turns it to False and appends the reason.
            Assert.Equal("ID:M1 操作结果:True 消息:sent ", model.ToString());
            model.ErrorMsg = "timeout";
            Assert.Equal("ID:M1 操作结果:False 消息:sent 失败原因:timeout", model.ToString());
        }

        [Fact]
        public void ObjectCopyCopiesPropertiesIntoANewObject()
        {
            var source = new Patient { Name = "Li", Age = 40 };
            var copy = (Patient)source.Copy();
            Assert.NotSame(source, copy);
            Assert.Equal("Li", copy.Name);
            Assert.Equal(40, copy.Age);
            Assert.Equal("Li/40", copy.Label);
            // A value with no settable properties, such as 7, still comes back equal.
            Assert.Equal(7, ObjectCopy.Copy(7));
        }

        [Fact]
        public void ObjectCopyOfNullLogsTheErrorAndGivesNull()
        {
            // A null source gives null instead of throwing, and the NullReferenceException it
            // caught is logged.
            Assert.Null(ObjectCopy.Copy(null));
            Assert.Contains("NullReferenceException", TestLog.Read());
        }

        [Fact]
        public void StringHelpers()
        {
            Assert.Equal("", StrHelepr.ObjToStr(DBNull.Value));
            Assert.Equal("", StrHelepr.ObjToStr(null));
            Assert.Equal("a b", StrHelepr.Obj2StrTrim(" a b "));
            Assert.Equal("12", StrHelepr.ObjToStrTrim(12));
            // SubLastLength keeps the last n characters and returns a shorter string whole.
            // SubLength(6, 1, 2) takes two characters from index 1 only when the string has at
            // least 6, so abcde comes back unchanged.
            Assert.Equal("def", "abcdef".SubLastLength(3));
            Assert.Equal("ab", "ab".SubLastLength(3));
            Assert.Equal("bc", "abcdef".SubLength(6, 1, 2));
            Assert.Equal("abcde", "abcde".SubLength(6, 1, 2));
            // KeyWordReplace drops spaces, CR, LF and tabs; StrReplaceStrToEmpty removes each
            // piece of its pipe-separated list, and null gives an empty string.
            Assert.Equal("abc", "a b\r\n\tc".KeyWordReplace());
            Assert.Equal("abc", "a-b_c".StrReplaceStrToEmpty("-|_"));
            Assert.Equal("", ((string)null).StrReplaceStrToEmpty("-"));
        }

        [Fact]
        public void UsageTimePoints()
        {
            // Each 1 in the flag string yields one time point followed by a space, so 1001 gives
            // two; a string with no 1 gives an empty string.
            Assert.Equal("00:05 00:20 ", UsageConvert.ConvertUsageTimePoint("1001"));
            Assert.Equal("", UsageConvert.ConvertUsageTimePoint("000"));
        }
    }
}
