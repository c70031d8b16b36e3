// Stand-in for the game's server: Pomelo package and message framing, as the server writes and reads it.
using System;
using System.Collections.Generic;
using System.Text;

namespace Server {
	static class PomeloCodec {
		public const int Handshake = 1, HandshakeAck = 2, Heartbeat = 3, Data = 4;
		public const int Request = 0, Notify = 1, Response = 2, Push = 3;

		/// <summary>1-byte type, 3-byte big-endian body length, body.</summary>
		public static byte[] Package(int type, byte[] body)
		{
			byte[] package = new byte[4 + body.Length];
			package[0] = (byte)type;
			package[1] = (byte)(body.Length >> 16);
			package[2] = (byte)(body.Length >> 8);
			package[3] = (byte)body.Length;
			Buffer.BlockCopy(body, 0, package, 4, body.Length);
			return package;
		}

		/// <summary>A response carries the request's id and no route; a push carries its route, by code when the dictionary has it.</summary>
		public static byte[] Message(int type, uint id, string route, string json, Dictionary<string, ushort> dict)
		{
			List<byte> buf = new List<byte>();
			ushort code = 0;
			bool compressed = route != null && dict.TryGetValue(route, out code);
			buf.Add((byte)(type << 1 | (compressed ? 1 : 0)));
			if (type == Request || type == Response) {
				do {
					byte b = (byte)(id & 0x7F);
					id >>= 7;
					buf.Add(id > 0 ? (byte)(b | 0x80) : b);
				} while (id > 0);
			}
			if (compressed) {
				buf.Add((byte)(code >> 8));
				buf.Add((byte)code);
			}
			else if (route != null) {
				byte[] r = Encoding.UTF8.GetBytes(route);
				buf.Add((byte)r.Length);
				buf.AddRange(r);
			}
			buf.AddRange(Encoding.UTF8.GetBytes(json));
			return buf.ToArray();
		}

		/// <summary>Reads a request or notify; false for anything else or an unknown route code.</summary>
		public static bool Decode(byte[] buf, Dictionary<ushort, string> codes, out int type, out uint id, out string route, out string json)
		{
			type = buf[0] >> 1 & 0x7;
			id = 0;
			route = null;
			json = null;
			int offset = 1;
			if (type == Request) {
				int shift = 0;
				byte b;
				do {
					b = buf[offset++];
					id |= (uint)(b & 0x7F) << shift;
					shift += 7;
				} while ((b & 0x80) != 0);
			}
			else if (type != Notify)
				return false;
			if ((buf[0] & 1) == 1) {
				if (!codes.TryGetValue((ushort)(buf[offset] << 8 | buf[offset + 1]), out route))
					return false;
				offset += 2;
			}
			else {
				int length = buf[offset++];
				route = Encoding.UTF8.GetString(buf, offset, length);
				offset += length;
			}
			json = Encoding.UTF8.GetString(buf, offset, buf.Length - offset);
			return true;
		}
	}
}
