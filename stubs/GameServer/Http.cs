// Stand-in for the game's server: its resource (CDN) part over HTTP, as the client's
// ResourceUpdateMgr reads it. GET /sw/info.json gives the server state and the resource version;
// GET /sw_res/latest/Android/<file> gives a bundle of BundleDir, with VersionMD5.a made from the
// folder by Bundles.VersionMd5. Anything else is 404.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;

public partial class GameServer
{
    public const string InfoPath = "/sw/info.json";
    public const string BundlePath = "/sw_res/latest/Android/";

    private HttpListener m_http;
    private Thread m_httpThread;

    void StartHttp()
    {
        if (HttpPort == 0)
            HttpPort = FreePort();
        m_http = new HttpListener();
        m_http.Prefixes.Add("http://" + Host + ":" + HttpPort + "/");
        m_http.Start();
        HttpListener listener = m_http;
        m_httpThread = new Thread(() => HttpLoop(listener));
        m_httpThread.IsBackground = true;
        m_httpThread.Name = "GameServer http";
        m_httpThread.Start();
    }

    void StopHttp()
    {
        HttpListener listener = m_http;
        m_http = null;
        if (listener == null)
            return;
        try { listener.Close(); } catch (Exception) { }
    }

    void HttpLoop(HttpListener listener)
    {
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            try
            {
                ctx = listener.GetContext();
            }
            catch (Exception)
            {
                break; // closed
            }
            ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
        }
    }

    void Serve(HttpListenerContext ctx)
    {
        string path = ctx.Request.Url.AbsolutePath;
        int status = 200;
        byte[] body;
        try
        {
            body = HttpGet(ctx.Request.HttpMethod, path, out status);
        }
        catch (Exception e)
        {
            status = 500;
            body = Encoding.UTF8.GetBytes(e.Message);
        }
        Write("http {0} {1} -> {2} ({3} bytes)", ctx.Request.HttpMethod, path, status, body.Length);
        try
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = path.EndsWith(".json") ? "application/json" : status == 200 ? "application/octet-stream" : "text/plain";
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }
        catch (Exception e)
        {
            Write("http {0}: {1}", path, e.Message);
        }
    }

    /// <summary>The body of a request and its status; usable without a listener.</summary>
    public byte[] HttpGet(string method, string path, out int status)
    {
        status = 404;
        if (method != "GET")
        {
            status = 405;
            return Encoding.UTF8.GetBytes("method not allowed");
        }
        if (path == InfoPath)
        {
            status = 200;
            return Encoding.UTF8.GetBytes(InfoJson());
        }
        if (path.StartsWith(BundlePath))
        {
            string name = Uri.UnescapeDataString(path.Substring(BundlePath.Length));
            // Only plain names of files in the bundle folder.
            if (name.Length > 0 && name == Path.GetFileName(name) && !name.StartsWith("."))
            {
                if (name == Bundles.Md5FileName)
                {
                    status = 200;
                    return Encoding.UTF8.GetBytes(Bundles.VersionMd5(BundleDir));
                }
                string file = Path.Combine(BundleDir, name);
                if (File.Exists(file))
                {
                    status = 200;
                    return File.ReadAllBytes(file);
                }
            }
        }
        return Encoding.UTF8.GetBytes("not found");
    }

    /// <summary>info.json: {"Android":{"game_server_stat":S,"base_res_version":V,"game_server_maintain_timestamp":T}}.</summary>
    public string InfoJson()
    {
        JsonData android = new JsonData();
        android["game_server_stat"] = Stat;
        android["base_res_version"] = ResourceVersion();
        android["game_server_maintain_timestamp"] = MaintainTimestamp;
        JsonData info = new JsonData();
        info["Android"] = android;
        return info.ToJson();
    }

    /// <summary>ResourceVersion of WWWResourceCfg.a in the bundle folder; 0 without that file.</summary>
    public int ResourceVersion()
    {
        string file = Path.Combine(BundleDir, "WWWResourceCfg.a");
        if (!File.Exists(file))
            return 0;
        try
        {
            JsonData asset = JsonMapper.ToObject(File.ReadAllText(file));
            return AsInt(asset["fields"]["ResourceVersion"], 0);
        }
        catch (Exception e)
        {
            Write("WWWResourceCfg.a: {0}", e.Message);
            return 0;
        }
    }

    static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }
}
