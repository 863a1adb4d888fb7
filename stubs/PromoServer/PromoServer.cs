// Stand-in for the promo server, an ad service that is not rebuilt here: a small HttpListener on this machine.
// POST /promo/PromoWL answers the ad list FOLDER/<PackageName>.xml; GET /NAME serves the file FOLDER/NAME.
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public class PromoServer
{
    public static void Main(string[] args)
    {
        Start(args[0], args.Length > 1 ? args[1] : "http://localhost:8090/");
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(string folder, string prefix)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        Console.WriteLine("Promo server on " + prefix + ", lists and images from " + folder);
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                Answer(listener.GetContext(), folder);
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    private static void Answer(HttpListenerContext context, string folder)
    {
        HttpListenerRequest request = context.Request;
        string name = request.Url.AbsolutePath.TrimStart('/');
        byte[] body = new byte[0];
        if (request.HttpMethod == "POST" && name == "promo/PromoWL")
        {
            string package = LitJson.JsonMapper.ToObject(new StreamReader(request.InputStream).ReadToEnd())["PackageName"].ToString();
            string list = Path.Combine(folder, package + ".xml");
            Hashtable reply = new Hashtable();
            reply["rc"] = File.Exists(list) ? 0 : 1;
            reply["msg"] = File.Exists(list) ? "ok" : "no ad list for " + package;
            if (File.Exists(list))
            {
                reply["data"] = File.ReadAllText(list);
            }
            body = Encoding.UTF8.GetBytes(LitJson.JsonMapper.ToJson(reply));
        }
        else if (File.Exists(Path.Combine(folder, name)))
        {
            body = File.ReadAllBytes(Path.Combine(folder, name));
        }
        else
        {
            context.Response.StatusCode = 404;
        }
        Console.WriteLine(request.HttpMethod + " /" + name + " " + context.Response.StatusCode);
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }
}
