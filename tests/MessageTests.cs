/*
 * Checks the MLLP frame and the HL7 ACK text built by MediII.Common, splitting the ACK at the CR
 * that ends each segment and splitting MSH at its pipes.
 */
using System.Linq;
using Xunit;

namespace IL.Common.Tests
{
    public class MessageTests
    {
        [Fact]
        public void MLLPFraming()
        {
            string framed = MLLPHelper.AddMLLP("MSH|1");
            Assert.Equal("\x0BMSH|1\x1C\r", framed);
            Assert.Equal("MSH|1", MLLPHelper.TrimMLLP(framed, true, true));
            // Each flag removes only its own end of the frame.
            Assert.Equal("MSH|1\x1C\r", MLLPHelper.TrimMLLP(framed, true, false));
            Assert.Equal("\x0BMSH|1", MLLPHelper.TrimMLLP(framed, false, true));
        }

        [Fact]
        public void AckAcceptsTheOldMessage()
        {
            string[] segments = MessageHelper.SetACK("ACK", "A01", "ACK", "IL", "HOSP", "HIS", "WARD", "MSG001").TrimEnd('\r').Split('\r');
            Assert.Equal(2, segments.Length);
            string[] msh = segments[0].Split('|');
            Assert.Equal(new[] { "MSH", "^~\\&", "IL", "HOSP", "HIS", "WARD" }, msh.Take(6));
            // This is field 8 because field 6 is the timestamp and field 7 is left empty. Field 9
            // is a new control ID on every call.
            Assert.Equal("ACK^A01^ACK", msh[8]);
            Assert.Matches("^[0-9a-f]{32}$", msh[9]);
            Assert.Equal("MSA|AA|MSG001", segments[1]);
        }

        [Fact]
        public void AckWithAnErrorIsAE()
        {
            string ack = MessageHelper.SetACK("ACK", "A01", "ACK", "IL", "HOSP", "HIS", "WARD", "MSG002", "bad PID");
            Assert.EndsWith("\rMSA|AE|MSG002|bad PID\r", ack);
        }
    }
}
