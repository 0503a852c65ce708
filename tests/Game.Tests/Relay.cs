using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;

// Runs the Photon relay stand-in on a free local port for one test, with PHOTON_SERVER pointing at it.
public sealed class Relay : IDisposable
{
	readonly Process process;
	readonly int port = new Random().Next(40001, 60000);

	public Relay()
	{
		process = Webservice.Start("PhotonServer", port.ToString());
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
		readonly StreamReader reader;
		readonly StreamWriter writer;

		public Peer(int port, string name)
		{
			client = new TcpClient("127.0.0.1", port) { ReceiveTimeout = 5000 };
			reader = new StreamReader(client.GetStream());
			writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
			Send("HELLO", name);
			Expect("WELCOME");
		}

		public void Send(params string[] words)
		{
			writer.Write(PhotonRelay.Line(words));
		}

		// Reads the relay's messages up to the next one of that kind, and returns its words.
		public string[] Expect(string kind)
		{
			while (true)
			{
				string[] words = PhotonRelay.Words(reader.ReadLine());
				if (words[0] == kind)
					return words;
			}
		}

		public void Dispose()
		{
			client.Close();
		}
	}
}
