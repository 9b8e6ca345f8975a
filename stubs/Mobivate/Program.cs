// Stand-in for the Mobivate bulk SMS XML API gateway, which can't be reached from here.
// It issues sessions on login and prints each SMS sent through a session it issued.
using System.Collections.Concurrent;
using System.Xml.Linq;

Mobivate.Start(args.Length > 0 ? args[0] : "http://127.0.0.1:8025").WaitForShutdown();

public static class Mobivate
{
    public static WebApplication Start(string url)
    {
        ConcurrentDictionary<string, bool> sessions = new ConcurrentDictionary<string, bool>();
        WebApplication app = WebApplication.Create();
        app.Urls.Add(url);
        app.MapGet("/bulksms/xmlapi/login/{user}/{password}", (string user, string password) =>
        {
            string session = Guid.NewGuid().ToString("N");
            sessions[session] = true;
            return Results.Content(new XElement("xaresponse", new XElement("session", session)).ToString(), "text/xml");
        });
        app.MapPost("/bulksms/xmlapi/{session}/send/sms/batch", async (string session, HttpRequest request) =>
        {
            if (!sessions.ContainsKey(session))
                return Results.Unauthorized();
            XElement batch = XElement.Parse((await request.ReadFormAsync())["xml"].ToString());
            string recipient = batch.Element("recipients").Element("recipient").Element("recipient").Value;
            string body = batch.Element("body").Value;
            Console.WriteLine("SMS to " + recipient + ": " + body);
            return Results.Content(new XElement("xaresponse", new XElement("recipient", recipient), new XElement("body", body)).ToString(), "text/xml");
        });
        app.Start();
        return app;
    }
}
