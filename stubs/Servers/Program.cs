// Starts the server stand-ins (SmartFoxServer 2X and the web backend) on loopback until the process is killed.
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

public static class Program
{
	public static int Main()
	{
		int sfsPort = Setting("SFS_PORT", 9933);
		int webPort = Setting("WEB_PORT", 8080);
		string skins = Environment.GetEnvironmentVariable("WEB_SKINS") ?? Path.Combine(AppContext.BaseDirectory, "skins");

		SmartFoxServer sfs = new SmartFoxServer(IPAddress.Loopback, sfsPort);
		sfs.Start();
		Console.WriteLine("SmartFox stand-in listening on 127.0.0.1:" + sfs.Port);

		Task web = WebBackend.Run(webPort, skins);
		if (web.IsFaulted)
		{
			Console.WriteLine("Web backend stand-in failed: " + web.Exception.InnerException.Message);
			return 1;
		}
		Console.WriteLine("Web backend stand-in listening on 127.0.0.1:" + webPort + " (skins from " + skins + ")");
		try
		{
			web.Wait();
		}
		catch (AggregateException e)
		{
			Console.WriteLine("Web backend stand-in stopped: " + e.InnerException.Message);
			return 1;
		}
		Thread.Sleep(Timeout.Infinite);
		return 0;
	}

	static int Setting(string name, int fallback)
	{
		int value;
		return int.TryParse(Environment.GetEnvironmentVariable(name), out value) ? value : fallback;
	}
}
