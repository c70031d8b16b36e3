/*
 * Builds the handshake package, sends it over the BestHTTP websocket and keeps the reply callback;
 * ack sends the follow-up package. request must run before invokeCallback, because it stores the
 * callback that invokeCallback runs; without a request, invokeCallback does nothing.
 */
using System;
using System.Text;
using SimpleJson;

namespace Pomelo.Websocket {
	/// <summary>
	/// Sends the handshake and its ack; PomeloSocket reads the server's reply and then calls
	/// invokeCallback.
	/// </summary>
	public class HandShakeService {
		public const string HANDSHAKE_SYS_TYPE = "unity-socket";
		public const string HANDSHAKE_SYS_VERSION = "0.3.0";

		private BestHTTP.WebSocket.WebSocket websocket;
		private Action<JsonObject> callback;

		public HandShakeService(BestHTTP.WebSocket.WebSocket websocket)
		{
			this.websocket = websocket;
		}

		public void request(JsonObject user, Action<JsonObject> callback)
		{
			this.callback = callback;

			JsonObject sys = new JsonObject();
			sys.Add("type", HANDSHAKE_SYS_TYPE);
			sys.Add("version", HANDSHAKE_SYS_VERSION);

			JsonObject msg = new JsonObject();
			msg.Add("sys", sys);
			// A null user still sends an empty object, so the user field is always present.
			msg.Add("user", user == null ? new JsonObject() : user);

			websocket.Send(PackageProtocol.encode(PackageType.PKG_HANDSHAKE, Encoding.UTF8.GetBytes(msg.ToString())));
		}

		public void ack()
		{
			// The ack is a package with an empty body.
			websocket.Send(PackageProtocol.encode(PackageType.PKG_HANDSHAKE_ACK));
		}

		public void invokeCallback(JsonObject data)
		{
			if (callback != null) {
				callback(data);
			}
		}
	}
}
