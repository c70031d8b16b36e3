using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Pomelo.Websocket;
using SimpleJson;

/// <summary>
/// A second player at the table: a raw Pomelo client on its own device, framed by the game's own protocol
/// classes. It logs in as a guest, sits in a room and sends what a player's taps would send; pushes are kept.
/// </summary>
public sealed class TableBot : IDisposable
{
	readonly ClientWebSocket ws = new ClientWebSocket();
	readonly object sending = new object();
	readonly ConcurrentDictionary<uint, TaskCompletionSource<string>> replies = new ConcurrentDictionary<uint, TaskCompletionSource<string>>();
	readonly List<KeyValuePair<string, object>> pushes = new List<KeyValuePair<string, object>>();
	readonly MessageProtocol protocol;
	uint reqId;
	public readonly string UserId, Nick;

	public TableBot(string roomId, string deviceId = null)
	{
		ws.ConnectAsync(new Uri(Config.SERVER_URL), CancellationToken.None).Wait();
		Send(PackageProtocol.encode(PackageType.PKG_HANDSHAKE, Encoding.UTF8.GetBytes("{\"sys\":{\"type\":\"bot\",\"version\":\"0.3.0\"},\"user\":{}}")));
		JsonObject sys = (JsonObject)Parse(Encoding.UTF8.GetString(Receive().body))["sys"];
		JsonObject protos = (JsonObject)sys["protos"];
		protocol = new MessageProtocol((JsonObject)sys["dict"], (JsonObject)protos["server"], (JsonObject)protos["client"]);
		Send(PackageProtocol.encode(PackageType.PKG_HANDSHAKE_ACK));
		Task.Run(Read);

		JsonObject user = Parse(Request(Config.ROUTE_LOGIN_GUEST, "platform", Config.CLIENT_PLATFORM, "appVersion", Config.CLIENT_VERSION, "deviceId", deviceId ?? "bot-" + Guid.NewGuid().ToString("N")));
		UserId = user["userId"].ToString();
		Nick = user["nickName"].ToString();
		if (roomId != null) {
			Request(Config.ROUTE_RCV_JOINROOM, "roomId", roomId);
			Notify(Config.ROUTE_GET_ROOMINFO);
			Notify(Config.ROUTE_RCV_ONJOINED);
		}
	}

	static JsonObject Parse(string json)
	{
		return SimpleJson.SimpleJson.DeserializeObject(json) as JsonObject;
	}

	static JsonObject Body(object[] pairs)
	{
		JsonObject msg = new JsonObject();
		for (int i = 0; i + 1 < pairs.Length; i += 2)
			msg.Add((string)pairs[i], pairs[i + 1]);
		return msg;
	}

	/// <summary>A request with its body as key, value, key, value…; returns the reply's JSON.</summary>
	public string Request(string route, params object[] pairs)
	{
		TaskCompletionSource<string> reply = new TaskCompletionSource<string>();
		uint id = Interlocked.Increment(ref reqId);
		replies[id] = reply;
		Send(PackageProtocol.encode(PackageType.PKG_DATA, protocol.encode(route, id, Body(pairs))));
		if (!reply.Task.Wait(5000))
			throw new TimeoutException("no reply to " + route);
		return reply.Task.Result;
	}

	public void Notify(string route, params object[] pairs)
	{
		Send(PackageProtocol.encode(PackageType.PKG_DATA, protocol.encode(route, 0, Body(pairs))));
	}

	public string Bet(string where, string amt)
	{
		return Request(Config.ROUTE_RCV_ONBETTING, "userId", UserId, "where", where, "amt", amt);
	}

	/// <summary>The bodies of the pushes of one event so far (objects as JsonObject, arrays as lists).</summary>
	public List<object> Pushes(string route)
	{
		lock (pushes) {
			return pushes.Where(p => p.Key == route).Select(p => p.Value).ToList();
		}
	}

	/// <summary>The last push of the event whose key holds that value, or null.</summary>
	public JsonObject Pushed(string route, string key = null, string value = null)
	{
		return Pushes(route).OfType<JsonObject>().LastOrDefault(o => key == null || o.ContainsKey(key) && Convert.ToString(o[key], System.Globalization.CultureInfo.InvariantCulture) == value);
	}

	void Send(byte[] package)
	{
		lock (sending) {
			ws.SendAsync(new ArraySegment<byte>(package), WebSocketMessageType.Binary, true, CancellationToken.None).Wait();
		}
	}

	Package Receive()
	{
		byte[] buf = new byte[65536];
		List<byte> message = new List<byte>();
		WebSocketReceiveResult r;
		do {
			r = ws.ReceiveAsync(new ArraySegment<byte>(buf), CancellationToken.None).Result;
			if (r.MessageType == WebSocketMessageType.Close)
				return null;
			message.AddRange(buf.Take(r.Count));
		} while (!r.EndOfMessage);
		return PackageProtocol.decode(message.ToArray());
	}

	void Read()
	{
		try {
			for (Package p = Receive(); p != null; p = Receive()) {
				if (p.type == PackageType.PKG_HEARTBEAT) {
					Send(PackageProtocol.encode(PackageType.PKG_HEARTBEAT));
					continue;
				}
				Message m = p.type == PackageType.PKG_DATA ? protocol.decode(p.body) : null;
				TaskCompletionSource<string> reply;
				if (m == null)
					continue;
				if (m.type == MessageType.MSG_RESPONSE && replies.TryRemove(m.id, out reply))
					reply.SetResult(m.data);
				else if (m.type == MessageType.MSG_PUSH) {
					lock (pushes) {
						pushes.Add(new KeyValuePair<string, object>(m.route, SimpleJson.SimpleJson.DeserializeObject(m.data)));
					}
				}
			}
		}
		catch (Exception) {
			// the server stopped or the bot left
		}
	}

	public void Dispose()
	{
		ws.Abort();
		ws.Dispose();
	}
}
