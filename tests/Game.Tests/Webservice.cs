using System;
using System.Diagnostics;
using System.IO;

// Runs the web-service stand-in on a free local port for one test, with WEBSERVICE_URL pointing at it.
public sealed class Webservice : IDisposable
{
	readonly Process process;

	// settings: "key=value" values of the catalogue's server entry, such as "gameVersion=1.15"
	public Webservice(bool maintenance = false, string settings = "")
	{
		int port = new Random().Next(20000, 40000);
		process = Start("Webservice", port + (maintenance ? " --maintenance" : "") + " " + settings, out _);
		Environment.SetEnvironmentVariable("WEBSERVICE_URL", "http://127.0.0.1:" + port + "/");
	}

	// Starts a stand-in server of stubs/ and waits for its first line ("listening on ..."), given back.
	public static Process Start(string name, string arguments, out string banner)
	{
		string config = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
		string dll = Path.Combine(EngineTest.Root, "stubs", name, "bin", config, "net10.0", name + ".dll");
		Process process = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" " + arguments)
		{
			RedirectStandardOutput = true,
			UseShellExecute = false,
		});
		banner = process.StandardOutput.ReadLine();
		new System.Threading.Thread(() => process.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
		return process;
	}

	public void Dispose()
	{
		process.Kill();
		process.WaitForExit();
	}
}
