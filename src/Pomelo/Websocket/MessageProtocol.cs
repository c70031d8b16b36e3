using System;
using System.Collections.Generic;
using System.Text;
using SimpleJson;
using UnityEngine;

namespace Pomelo.Websocket {
	/// <summary>
	/// Message framing inside a data package: a flag byte (type &lt;&lt; 1, bit 0 = route compressed), the id
	/// as a base-128 varint (requests and responses), the route (requests, notifies and pushes) as a
	/// 1-byte length and UTF-8 text or, when the handshake dictionary has it, its 2-byte big-endian code,
	/// then the body as UTF-8 JSON. Protobuf protos are not supported: bodies stay JSON.
	/// </summary>
	public class MessageProtocol {
		private Dictionary<string, ushort> dict = new Dictionary<string, ushort>();
		private Dictionary<ushort, string> abbrs = new Dictionary<ushort, string>();

		public MessageProtocol(JsonObject dict, JsonObject serverProtos, JsonObject clientProtos)
		{
			foreach (KeyValuePair<string, object> pair in dict) {
				ushort code = Convert.ToUInt16(pair.Value);
				this.dict[pair.Key] = code;
				abbrs[code] = pair.Key;
			}

			if (serverProtos.Count > 0 || clientProtos.Count > 0) {
				Debug.Log("MessageProtocol: protos are not supported, messages stay JSON");
			}
		}

		/// <summary>
		/// id 0 makes a notify, any other id a request.
		/// </summary>
		public byte[] encode(string route, uint id, JsonObject msg)
		{
			MessageType type = id > 0 ? MessageType.MSG_REQUEST : MessageType.MSG_NOTIFY;
			ushort code;
			bool compressed = dict.TryGetValue(route, out code);

			List<byte> buf = new List<byte>();
			buf.Add((byte)(((int)type << 1) | (compressed ? 1 : 0)));
			while (id > 0) {
				byte b = (byte)(id & 0x7F);
				id >>= 7;
				buf.Add(id > 0 ? (byte)(b | 0x80) : b);
			}

			if (compressed) {
				buf.Add((byte)(code >> 8));
				buf.Add((byte)code);
			}
			else {
				byte[] routeBytes = Encoding.UTF8.GetBytes(route);
				if (routeBytes.Length > 255) {
					throw new ArgumentException("Route too long: " + route);
				}

				buf.Add((byte)routeBytes.Length);
				buf.AddRange(routeBytes);
			}

			buf.AddRange(Encoding.UTF8.GetBytes(msg == null ? "{}" : msg.ToString()));
			return buf.ToArray();
		}

		/// <summary>
		/// Only responses and pushes come from the server; anything else, or a push whose route code is
		/// unknown, gives null. data is the body's JSON text as sent.
		/// </summary>
		public Message decode(byte[] buf)
		{
			MessageType type = (MessageType)((buf[0] >> 1) & 0x7);
			int offset = 1;
			uint id = 0;
			string route = null;

			if (type == MessageType.MSG_RESPONSE) {
				int shift = 0;
				byte b;
				do {
					b = buf[offset++];
					id |= (uint)(b & 0x7F) << shift;
					shift += 7;
				} while ((b & 0x80) != 0);
			}
			else if (type == MessageType.MSG_PUSH) {
				if ((buf[0] & 1) == 1) {
					ushort code = (ushort)((buf[offset] << 8) | buf[offset + 1]);
					offset += 2;
					if (!abbrs.TryGetValue(code, out route)) {
						Debug.Log("MessageProtocol: unknown route code " + code);
						return null;
					}
				}
				else {
					int length = buf[offset++];
					route = Encoding.UTF8.GetString(buf, offset, length);
					offset += length;
				}
			}
			else {
				return null;
			}

			return new Message(type, id, route, Encoding.UTF8.GetString(buf, offset, buf.Length - offset));
		}
	}
}
