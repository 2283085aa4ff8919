// Stand-in for the servers that the game talks to (not rebuilt): the version server, the time server, Xsolla's
// merchant API and the game server's pushed items, on 127.0.0.1 only. The root path answers the clock's Unix
// seconds; a path ending in /token makes a new token, refused without a Basic Authorization header; any other
// GET answers the JSON file of the folder named by the path's last part (virtual_currency -> virtual_currency.json).
using System.Net;
using System.Net.Sockets;
using System.Text;

public class StandInServer : IDisposable
{
	readonly HttpListener listener_ = new HttpListener();
	public string folder;

	public StandInServer(string folder, int port)
	{
		this.folder = folder;
		listener_.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener_.Start();
		Task.Run(Serve);
	}

	public static int FreePort()
	{
		var socket = new TcpListener(IPAddress.Loopback, 0);
		socket.Start();
		var port = ((IPEndPoint)socket.LocalEndpoint).Port;
		socket.Stop();
		return port;
	}

	async Task Serve()
	{
		while (listener_.IsListening)
		{
			HttpListenerContext context;
			try { context = await listener_.GetContextAsync(); }
			catch (Exception) { return; }
			var request = context.Request;
			var path = request.Url.AbsolutePath;
			var file = Path.Combine(folder, Path.GetFileNameWithoutExtension(path) + ".json");
			string body = string.Empty;
			if (path == "/")
				body = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
			else if (path.EndsWith("/token") && (request.Headers["Authorization"] ?? "").StartsWith("Basic "))
				body = "{\"token\":\"" + Guid.NewGuid().ToString("N") + "\"}";
			else if (path.EndsWith("/token"))
				context.Response.StatusCode = 401;
			else if (File.Exists(file))
				body = File.ReadAllText(file);
			else
				context.Response.StatusCode = 404;
			var bytes = Encoding.UTF8.GetBytes(body);
			context.Response.OutputStream.Write(bytes);
			context.Response.Close();
		}
	}

	public void Dispose() { listener_.Close(); }
}
