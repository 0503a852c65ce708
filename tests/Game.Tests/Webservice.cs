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
		string config = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
		string dll = Path.Combine(EngineTest.Root, "stubs", "Webservice", "bin", config, "net10.0", "Webservice.dll");
		int port = new Random().Next(20000, 40000);
		process = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" " + port + (maintenance ? " --maintenance" : "") + " " + settings)
		{
			RedirectStandardOutput = true,
			UseShellExecute = false,
		});
		process.StandardOutput.ReadLine(); // "listening on ..."
		new System.Threading.Thread(() => process.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
		Environment.SetEnvironmentVariable("WEBSERVICE_URL", "http://127.0.0.1:" + port + "/");
	}

	public void Dispose()
	{
		process.Kill();
		process.WaitForExit();
	}
}
