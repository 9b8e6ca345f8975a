/*
 * Sends one text message through a bulk SMS XML API using two HTTP calls. A login request returns
 * XML from which a session id is read, then a form-encoded POST of a batchsingle document goes to
 * a send URL built from that id. SendSMS keeps no state between calls, so each call logs in again,
 * and every outcome, including exceptions, is returned as a string instead of being thrown.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Net;
using System.IO;
using System.Security;

namespace GarreVel
{
    public class GarreVel
    {
        public string SendSMS(string phoneNo, string SMS, string ProcessId)
        {
            string results = string.Empty;
            StreamReader MyStreamReader = null;
            try
            {
                StreamWriter MyStreamWriter = null;

                HttpWebRequest LoginRequest = (HttpWebRequest)WebRequest.Create("http://app.mobivatebulksms.com/bulksms/xmlapi/login/YOUR_USERNAME/YOUR_PASSWORD");
                LoginRequest.UserAgent = ".NET Framework Test Client";

                HttpWebResponse LoginResponse = (HttpWebResponse)LoginRequest.GetResponse();
                MyStreamReader = new StreamReader(LoginResponse.GetResponseStream());

                results = MyStreamReader.ReadToEnd();
                XmlDocument xaresponse = new XmlDocument();
                xaresponse.LoadXml(results);
                XmlNodeList elemList = xaresponse.SelectNodes("/xaresponse");
                string sessionId = "";
                // Only the first xaresponse node is read; if it has no session child,
                // node["session"] is null and the resulting exception is caught below and returned
                // as its message.
                foreach (XmlNode node in elemList)
                {
                    sessionId = node["session"].InnerText;
                    break;
                }
                if (!string.IsNullOrEmpty(sessionId))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("xml=<batchsingle>  ");
                    sb.Append("<originator>61400000000</originator>  ");
                    // The text is XML-escaped first so characters such as & or < cannot break the
                    // document, then URL-encoded because the whole document is sent as the value
                    // of the xml form field.
                    sb.Append("<body>" + WebUtility.UrlEncode(SecurityElement.Escape(SMS)) + "</body> ");
                    sb.Append("<routeId>YOUR_ROUTE_ID</routeId>");
                    sb.Append("<allowduplicates>false</allowduplicates>  ");
                    sb.Append("<recipients>  ");
                    sb.Append("<recipient>  ");
                    sb.Append("<type>MSISDN</type>  ");
                    sb.Append("<recipient>" + WebUtility.UrlEncode(SecurityElement.Escape(phoneNo)) + "</recipient>  ");
                    sb.Append("</recipient>  ");
                    sb.Append("</recipients>  ");
                    sb.Append("</batchsingle>  ");

                    HttpWebRequest MyHttpWebRequest = (HttpWebRequest)WebRequest.Create("http://app.mobivatebulksms.com/bulksms/xmlapi/" + sessionId + "/send/sms/batch");
                    MyHttpWebRequest.Method = "POST";
                    MyHttpWebRequest.UserAgent = ".NET Framework Test Client";
                    // ContentLength has to be set before GetRequestStream is called. It counts
                    // UTF-8 bytes without a BOM, which matches StreamWriter's default encoding.
                    MyHttpWebRequest.ContentLength = new UTF8Encoding(false).GetByteCount(sb.ToString());
                    MyHttpWebRequest.ContentType = "application/x-www-form-urlencoded";
                    MyStreamWriter = new StreamWriter(MyHttpWebRequest.GetRequestStream());
                    MyStreamWriter.Write(sb.ToString());
                    // Closing the writer completes the request body before GetResponse reads the
                    // reply.
                    MyStreamWriter.Close();
                    HttpWebResponse MyHttpWebResponse = (HttpWebResponse)MyHttpWebRequest.GetResponse();
                    MyStreamReader = new StreamReader(MyHttpWebResponse.GetResponseStream());
                    results = MyStreamReader.ReadToEnd();
                }
                else
                    results = "Session Id null or Invalid";
            }
            catch (Exception exc)
            {
                // Network failures, HTTP error statuses and malformed XML all end up here, so
                // callers see only a message string and must inspect its content.
                results = exc.Message;
            }
            finally
            {
                if (MyStreamReader != null)
                    MyStreamReader.Close();
            }
            return results;
        }
    }
}
