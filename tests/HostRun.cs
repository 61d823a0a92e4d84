using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the start (host/) as a process of its own, the way a player runs it: commands on standard
/// input, what they show on standard output. One game a process, since the game keeps its state in
/// statics.
/// </summary>
public class HostRun
{
	public readonly string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	public string deviceId = "test-device";
	public string proxy = null;
	public string args = string.Empty;

	public HostRun()
	{
		Directory.CreateDirectory(folder);
	}

	public string Prefs
	{
		get { return Path.Combine(folder, "prefs.txt"); }
	}

	public string Run(string commands, int timeoutSeconds = 120)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\" " + args);
		info.RedirectStandardInput = true;
		info.RedirectStandardOutput = true;
		info.RedirectStandardError = true;
		info.WorkingDirectory = folder;
		info.Environment["GAME_PREFS_FILE"] = Prefs;
		info.Environment["GAME_DEVICE_ID"] = deviceId;
		info.Environment["GAME_DATA_PATH"] = Path.Combine(folder, "data");
		info.Environment["http_proxy"] = proxy ?? "http://127.0.0.1:9";
		using (Process process = Process.Start(info))
		{
			process.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
			process.StandardInput.Close();
			System.Threading.Tasks.Task<string> error = process.StandardError.ReadToEndAsync();
			string output = process.StandardOutput.ReadToEndAsync().Result;
			Assert.True(process.WaitForExit(timeoutSeconds * 1000), "the host did not stop");
			return output + error.Result;
		}
	}
}

/// <summary>
/// The servers program (stubs/Servers: SmartFox and web backend stand-ins) on free loopback ports,
/// until disposed.
/// </summary>
public class ServersRun : IDisposable
{
	public readonly int sfsPort = FreePort(), webPort = FreePort();
	readonly Process process;

	public ServersRun()
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Servers.dll") + "\"");
		info.RedirectStandardOutput = true;
		info.Environment["SFS_PORT"] = sfsPort.ToString();
		info.Environment["WEB_PORT"] = webPort.ToString();
		process = Process.Start(info);
		string line;
		while ((line = process.StandardOutput.ReadLine()) != null && !line.StartsWith("Web backend stand-in listening"))
		{
		}
		Assert.NotNull(line);
		Task.Run(() => process.StandardOutput.ReadToEnd());
	}

	public string Proxy
	{
		get { return "http://127.0.0.1:" + webPort; }
	}

	static int FreePort()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int free = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return free;
	}

	public void Dispose()
	{
		process.Kill();
		process.Dispose();
	}
}
