// Stand-in for the game's web services: `dotnet run --project stubs/Backend -- --port 5080 --data <folder>`; serves until killed.
namespace Backend
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = 5080;
			string data = null;
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--port") port = int.Parse(args[++i]);
				else if (args[i] == "--data") data = args[++i];
			}
			data ??= Directory.Exists("player/data/backend") ? "player/data/backend" : Path.Combine(AppContext.BaseDirectory, "data", "backend");
			var server = new BackendServer(port, data);
			server.Start();
			Console.WriteLine("[backend] listening on http://127.0.0.1:" + server.Port + "/ with data " + Path.GetFullPath(data));
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
