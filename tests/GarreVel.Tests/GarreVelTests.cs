/*
 * Runs the stub gateway as the process-wide default web proxy and checks that SendSMS returns the
 * gateway's reply, or the error text when the connection fails.
 */
using System.Linq;
using System.Net;
using Xunit;

namespace GarreVel.Tests
{
    public class GarreVelTests
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, and Urls then gives the address that was bound.
        /// </summary>
        static string gateway = Mobivate.Start("http://127.0.0.1:0").Urls.First();

        [Fact]
        public void SendSMSReturnsTheGatewaysReply()
        {
            WebRequest.DefaultWebProxy = new WebProxy(gateway);
            string reply = new GarreVel().SendSMS("61400000001", "Hello", "1");
            Assert.Contains("61400000001", reply);
            Assert.Contains("Hello", reply);
            // The +, & and < must reach the gateway intact, and its XML reply escapes & and <
            // again.
            reply = new GarreVel().SendSMS("+61400000001", "Fish & chips + tea < 5 pounds", "1");
            Assert.Contains("<recipient>+61400000001</recipient>", reply);
            Assert.Contains("<body>Fish &amp; chips + tea &lt; 5 pounds</body>", reply);
        }

        [Fact]
        public void SendSMSReturnsTheFailureMessage()
        {
            // Nothing listens on loopback port 1, so the connection is refused.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:1");
            Assert.Contains("refused", new GarreVel().SendSMS("61400000001", "Hello", "1"));
        }
    }
}
