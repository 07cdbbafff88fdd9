using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// The game's TCP client. One message a line: the event name, a space, the data text.
/// </summary>
public class TCPsocketScript {

	public class DataReceivedEventArgs : EventArgs {
		public string Name { get; set; }
		public string Data { get; set; }
	}

	public class SocketClientObj {
		public event EventHandler<DataReceivedEventArgs> DataReceived;

		private TcpClient tcp = new TcpClient();
		private StreamWriter writer;
		private volatile bool closed;

		/// <summary>
		/// Connects and reads on a background thread; a failed or lost connection raises
		/// "TCPSocketErr" unless Close was called.
		/// </summary>
		public void Connect(string ip, int port) {
			Thread thread = new Thread(() => Read(ip, port));
			thread.IsBackground = true;
			thread.Start();
		}

		private void Read(string ip, int port) {
			try {
				tcp.Connect(ip, port);
				NetworkStream stream = tcp.GetStream();
				writer = new StreamWriter(stream, new UTF8Encoding(false));
				writer.AutoFlush = true;
				StreamReader reader = new StreamReader(stream, Encoding.UTF8);
				string line;
				while ((line = reader.ReadLine()) != null) {
					int space = line.IndexOf(' ');
					if (space < 0) {
						Raise(line, string.Empty);
					} else {
						Raise(line.Substring(0, space), line.Substring(space + 1));
					}
				}
				throw new IOException("Connection closed by the server");
			} catch (Exception e) {
				Raise("TCPSocketErr", e.Message);
			}
		}

		public void Send(string name, string data) {
			try {
				lock (this) {
					writer.WriteLine(name + " " + data);
				}
			} catch (Exception e) {
				Raise("TCPSocketErr", e.Message);
			}
		}

		/// <summary>
		/// Ends the connection without raising an error.
		/// </summary>
		public void Close() {
			closed = true;
			tcp.Close();
		}

		private void Raise(string name, string data) {
			EventHandler<DataReceivedEventArgs> handler = DataReceived;
			if (!closed && handler != null) {
				handler(this, new DataReceivedEventArgs { Name = name, Data = data });
			}
		}
	}
}
