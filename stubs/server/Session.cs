// Stand-in for the game's server: one player's websocket connection (handshake, heartbeats, requests, pushes).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace Server {
	class Session {
		/// <summary>Routes sent as 2-byte codes, both ways.</summary>
		public static readonly Dictionary<string, ushort> Dict = new Dictionary<string, ushort> {
			{ Routes.RCV_PING, 1 }, { Routes.RCV_ONBETTING, 2 }, { Routes.RCV_ONUNCOVER, 3 },
			{ Routes.EVT_BETTED, 4 }, { Routes.EVT_ON_UNCOVER, 5 }, { Routes.EVT_ON_CHAT, 6 }
		};
		static readonly Dictionary<ushort, string> Codes = new Dictionary<ushort, string>();
		static readonly byte[] HeartbeatPackage = PomeloCodec.Package(PomeloCodec.Heartbeat, new byte[0]);

		static Session()
		{
			foreach (KeyValuePair<string, ushort> pair in Dict)
				Codes[pair.Value] = pair.Key;
		}

		readonly GameServer server;
		readonly WebSocket socket;
		readonly Channel<byte[]> outbox = Channel.CreateUnbounded<byte[]>();
		bool working;
		public User User;

		public Session(GameServer server, WebSocket socket)
		{
			this.server = server;
			this.socket = socket;
		}

		public async Task Run(CancellationToken token)
		{
			Task writing = Write(token);
			byte[] buf = new byte[8192];
			MemoryStream message = new MemoryStream();
			try {
				while (socket.State == WebSocketState.Open) {
					WebSocketReceiveResult r = await socket.ReceiveAsync(new ArraySegment<byte>(buf), token);
					if (r.MessageType == WebSocketMessageType.Close)
						break;
					message.Write(buf, 0, r.Count);
					if (!r.EndOfMessage)
						continue;
					byte[] data = message.ToArray();
					message.SetLength(0);
					if (r.MessageType == WebSocketMessageType.Binary)
						Receive(data, token);
				}
			}
			catch (Exception e) when (e is WebSocketException || e is OperationCanceledException) {
			}
			outbox.Writer.TryComplete();
			server.Closed(this);
			await writing;
			if (socket.State == WebSocketState.CloseReceived) {
				try {
					await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
				}
				catch (WebSocketException) {
				}
			}
			socket.Dispose();
		}

		void Receive(byte[] data, CancellationToken token)
		{
			for (int offset = 0; offset + 4 <= data.Length;) {
				int type = data[offset];
				int length = Math.Min(data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3], data.Length - offset - 4);
				byte[] body = new byte[length];
				Buffer.BlockCopy(data, offset + 4, body, 0, length);
				offset += 4 + length;

				if (type == PomeloCodec.Handshake) {
					string reply = "{\"code\":200,\"sys\":{\"heartbeat\":" + GameServer.HeartbeatSeconds + ",\"dict\":"
						+ GameServer.Json(Dict) + ",\"protos\":{\"server\":{},\"client\":{}}}}";
					Send(PomeloCodec.Package(PomeloCodec.Handshake, Encoding.UTF8.GetBytes(reply)));
				}
				else if (type == PomeloCodec.HandshakeAck && !working) {
					working = true;
					Send(HeartbeatPackage);
					_ = Beat(token);
				}
				else if (type == PomeloCodec.Heartbeat && working)
					Send(HeartbeatPackage);
				else if (type == PomeloCodec.Data && working) {
					int kind;
					uint id;
					string route, json;
					if (PomeloCodec.Decode(body, Codes, out kind, out id, out route, out json))
						server.Dispatch(this, kind, id, route, json);
				}
			}
		}

		async Task Beat(CancellationToken token)
		{
			try {
				while (socket.State == WebSocketState.Open) {
					await Task.Delay(GameServer.HeartbeatSeconds * 1000, token);
					Send(HeartbeatPackage);
				}
			}
			catch (OperationCanceledException) {
			}
		}

		async Task Write(CancellationToken token)
		{
			try {
				await foreach (byte[] package in outbox.Reader.ReadAllAsync(token))
					await socket.SendAsync(new ArraySegment<byte>(package), WebSocketMessageType.Binary, true, token);
			}
			catch (Exception e) when (e is WebSocketException || e is OperationCanceledException || e is ObjectDisposedException) {
			}
		}

		void Send(byte[] package)
		{
			outbox.Writer.TryWrite(package);
		}

		public void Reply(uint id, string json)
		{
			Send(PomeloCodec.Package(PomeloCodec.Data, PomeloCodec.Message(PomeloCodec.Response, id, null, json, Dict)));
		}

		public void Push(string route, object body)
		{
			Send(PomeloCodec.Package(PomeloCodec.Data, PomeloCodec.Message(PomeloCodec.Push, 0, route, GameServer.Json(body), Dict)));
		}
	}
}
