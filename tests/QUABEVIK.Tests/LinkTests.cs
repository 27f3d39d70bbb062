/*
 * Drives the Link base class through a minimal TestLink subclass, against a StandIn device read
 * from a temporary script. It checks that values sent in one exchange come back in the next, that
 * a device error fails the exchange it arrives in, and that a port that cannot be opened gives a
 * connection error. Open must succeed before Exchange is called.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Communication.Core;
using Xunit;

namespace QUABEVIK.Tests
{
    public class LinkTests
    {
        private class TestLink : Link
        {
            public TestLink() : base("TEST", new DeviceVersion[0]) { }
            /// <summary>
            /// CreateStatus turns a device error code into the Status of a CommResult; returning
            /// text here lets the test compare "status 18".
            /// </summary>
            protected override object CreateStatus(int errorCode) { return "status " + errorCode; }
        }

        private static StandIn Device()
        {
            string file = Path.GetTempFileName();
            // The numbers 18 and 7 in this script come back below as the ErrorCode of the failing
            // sale exchanges.
            File.WriteAllText(file, "plucheck sale 18\ninvalid 7\nanswer statusget\ni5\ti1\n");
            return new StandIn(file);
        }

        [Fact]
        public void PacketSentIsReadBack()
        {
            using (StandIn device = Device())
            using (var link = new TestLink())
            {
                Assert.True(link.Open(device.Options, Encoding.GetEncoding("iso-8859-2")).IsSuccess);
                // The packet mixes a string with a tab, a newline and Polish letters (encoded as
                // iso-8859-2) with an int, a double, a bool and a null. The hdrget answer must
                // equal it value by value.
                var packet = new List<IList<object>> { new List<object> { "Zażółć\tgęślą\njaźń", 12, 2.5, true, null } };
                List<IList<object>> answer;
                Assert.True(link.Exchange("hdrset", packet, out answer).IsSuccess);
                CommResult result = link.Exchange("hdrget", new List<IList<object>>(), out answer);
                Assert.True(result.IsSuccess);
                // One Exchange call is counted as two exchanges, both here and on the device error
                // below.
                Assert.Equal(2, result.Exchanges);
                Assert.Equal(packet, answer);
            }
        }

        [Fact]
        public void DeviceErrorFailsTheExchangeItCameIn()
        {
            using (StandIn device = Device())
            using (var link = new TestLink())
            {
                link.Open(device.Options, Encoding.UTF8);
                List<IList<object>> answer;
                Assert.True(link.Exchange("sale", new List<IList<object>> { new List<object> { "Mleko", 23.0 } }, out answer).IsSuccess);
                // The same sale succeeds with 23.0 but fails with 8.0, giving
                // PrinterOrDrawerError, code 18 and status "status 18"; an empty name gives code 7
                // instead.
                CommResult result = link.Exchange("sale", new List<IList<object>> { new List<object> { "Mleko", 8.0 } }, out answer);
                Assert.False(result.IsSuccess);
                Assert.Equal(CommResultEnum.PrinterOrDrawerError, result.Result);
                Assert.Equal(18, result.ErrorCode);
                Assert.Equal("status 18", result.Status);
                Assert.Equal(2, result.Exchanges);
                Assert.Equal(7, link.Exchange("sale", new List<IList<object>> { new List<object> { "", 8.0 } }, out answer).ErrorCode);
            }
        }

        [Fact]
        public void ClosedPortGivesConnectionError()
        {
            using (var link = new TestLink())
            {
                // A path that cannot be opened must make Open return ConnectionError rather than
                // throw.
                CommResult result = link.Open(new CommOptions { PortName = "/nonexistent/tty" }, Encoding.UTF8);
                Assert.Equal(CommResultEnum.ConnectionError, result.Result);
            }
        }
    }
}
