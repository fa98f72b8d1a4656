// Stand-in for the game's web services: one HTTP server for the newsletter/backer licence service (never grants) and the language-data server (static files).
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;

public class BackendServer : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	readonly string dataDir;

	public int Port { get; }

	public BackendServer(int port, string dataDir)
	{
		if (port == 0)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		Port = port;
		this.dataDir = Path.TrimEndingDirectorySeparator(Path.GetFullPath(dataDir));
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
	}

	public void Start()
	{
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Dispose()
	{
		listener.Close();
	}

	void Serve()
	{
		while (true)
		{
			HttpListenerContext ctx;
			try { ctx = listener.GetContext(); }
			catch (Exception) { return; }
			try { Handle(ctx); }
			catch (Exception e)
			{
				Console.Error.WriteLine("[backend] " + e.Message);
				ctx.Response.StatusCode = 500;
				ctx.Response.Close();
			}
		}
	}

	void Handle(HttpListenerContext ctx)
	{
		string path = ctx.Request.Url.AbsolutePath;
		if (path.EndsWith("/ABLService.php"))
		{
			var form = ReadForm(ctx.Request);
			string answer = Licence(form["ablform_type"], form["ablform_mail"]);
			Console.WriteLine("[backend] " + form["ablform_type"] + " " + form["ablform_mail"] + " -> " + answer);
			Send(ctx.Response, 200, "text/plain", Encoding.UTF8.GetBytes(answer));
			return;
		}
		string file = Path.GetFullPath(Path.Combine(dataDir, Uri.UnescapeDataString(path).TrimStart('/')));
		if (!File.Exists(file) && file.EndsWith(".mp3"))
			file = Path.ChangeExtension(file, ".wav"); // the voice clips are kept as WAV
		bool found = file.StartsWith(dataDir + Path.DirectorySeparatorChar) && File.Exists(file);
		Console.WriteLine("[backend] GET " + path + (found ? "" : " -> 404"));
		if (found)
			Send(ctx.Response, 200, file.EndsWith(".xml") ? "text/xml" : file.EndsWith(".wav") ? "audio/wav" : "application/octet-stream", File.ReadAllBytes(file));
		else
			Send(ctx.Response, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
	}

	// "check": a newsletter subscriber is known but no backer; anybody else is unknown ("0"). "activate" never succeeds.
	string Licence(string type, string mail)
	{
		if (type != "check" || string.IsNullOrEmpty(mail)) return "0";
		string list = Path.Combine(dataDir, "newsletter.txt");
		bool known = File.Exists(list) && File.ReadAllLines(list).Any(l => string.Equals(l.Trim(), mail.Trim(), StringComparison.OrdinalIgnoreCase));
		return known ? "{\"IS_BACKER\":\"0\",\"ACTIVATIONS\":\"0\"}" : "0";
	}

	static System.Collections.Specialized.NameValueCollection ReadForm(HttpListenerRequest req)
	{
		return HttpUtility.ParseQueryString(new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd());
	}

	static void Send(HttpListenerResponse res, int status, string type, byte[] body)
	{
		res.StatusCode = status;
		res.ContentType = type;
		res.ContentLength64 = body.Length;
		res.OutputStream.Write(body, 0, body.Length);
		res.Close();
	}
}
