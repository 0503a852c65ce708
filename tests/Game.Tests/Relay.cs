using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;

// Runs the Photon relay stand-in on a free local port for one test, with PHOTON_SERVER pointing at it.
public sealed class Relay : IDisposable
{
	readonly Process process;
	readonly int port;

	public Relay()
	{
		process = Webservice.Start("PhotonServer", "0", out string banner); // a port the system chooses
		port = int.Parse(banner.Substring(banner.LastIndexOf(':') + 1));
		Environment.SetEnvironmentVariable("PHOTON_SERVER", "127.0.0.1:" + port);
	}

	// Another player, driven through the relay's own messages (see stubs/PhotonServer/Program.cs).
	public Peer Join(string name)
	{
		return new Peer(port, name);
	}

	public void Dispose()
	{
		process.Kill();
		process.WaitForExit();
	}

	public sealed class Peer : IDisposable
	{
		readonly TcpClient client;
		readonly StreamWriter writer;
		readonly BlockingCollection<string[]> received = new BlockingCollection<string[]>();

		public Peer(int port, string name)
		{
			client = new TcpClient("127.0.0.1", port);
			writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
			StreamReader reader = new StreamReader(client.GetStream());
			new Thread(() => { try { string line; while ((line = reader.ReadLine()) != null) received.Add(PhotonRelay.Words(line)); } catch (Exception) { } }) { IsBackground = true }.Start();
			Send("HELLO", name);
			Expect("WELCOME");
		}

		public void Send(params string[] words)
		{
			writer.Write(PhotonRelay.Line(words));
		}

		// Waits until the relay has passed on all this player sent.
		public void Flush()
		{
			Send("SYNC");
			Expect("SYNC");
		}

		// Whether a message of that kind came (while the test runs this process's frames).
		public bool Has(string kind)
		{
			return received.Any(words => words[0] == kind);
		}

		// Reads the relay's messages up to the next one of that kind, and returns its words.
		public string[] Expect(string kind)
		{
			string[] words;
			while (received.TryTake(out words, 5000))
				if (words[0] == kind)
					return words;
			throw new TimeoutException("no " + kind + " from the relay");
		}

		public void Dispose()
		{
			client.Close();
		}
	}
}
