/*
 * Checks the Pomelo framing byte by byte: PackageProtocol's header, MessageProtocol encoding
 * requests and notifies and decoding responses and pushes, and HeartBeatService's timeout. A live
 * guest session kept open by one-second heartbeats is also checked. Protocol builds a
 * MessageProtocol whose route dictionary holds at most one route, and Bytes lays out expected
 * buffers as head bytes plus UTF-8 text.
 */
using System;
using System.Text;
using BestHTTP.WebSocket;
using Pomelo.Websocket;
using SimpleJson;
using Xunit;

public class PomeloProtocolTests {
	private static MessageProtocol Protocol(string route, long code)
	{
		JsonObject dict = new JsonObject();
		if (route != null) {
			dict.Add(route, code);
		}
		return new MessageProtocol(dict, new JsonObject(), new JsonObject());
	}

	// head bytes followed by the UTF-8 text
	private static byte[] Bytes(string text, params byte[] head)
	{
		byte[] tail = Encoding.UTF8.GetBytes(text);
		byte[] buf = new byte[head.Length + tail.Length];
		head.CopyTo(buf, 0);
		tail.CopyTo(buf, head.Length);
		return buf;
	}

	[Fact]
	public void PackageHeaderIsTypeAndBigEndianLength()
	{
		// A package header is a type byte plus a three-byte big-endian body length. A heartbeat is
		// type 3 with length 0, and a 0x10203-byte data body gives 4, 1, 2, 3.
		Assert.Equal(new byte[] { 3, 0, 0, 0 }, PackageProtocol.encode(PackageType.PKG_HEARTBEAT));

		byte[] buf = PackageProtocol.encode(PackageType.PKG_DATA, new byte[0x10203]);
		Assert.Equal(new byte[] { 4, 1, 2, 3 }, buf[..4]);

		Package package = PackageProtocol.decode(buf);
		Assert.Equal(PackageType.PKG_DATA, package.type);
		Assert.Equal(0x10203, package.body.Length);
	}

	[Fact]
	public void RequestIdPast127TakesMoreBytes()
	{
		MessageProtocol protocol = Protocol(null, 0);
		// Flag 0x00 is a request with a plain route, and the id is a base-128 varint, low group
		// first. 127 fits in one byte; for 300, the low seven bits 0x2C with 0x80 make 0xAC, then
		// 300 >> 7 = 2. A route length and the route text follow.
		Assert.Equal(Bytes("x{}", 0x00, 0x7F, 1), protocol.encode("x", 127, new JsonObject()));
		Assert.Equal(Bytes("x{}", 0x00, 0xAC, 0x02, 1), protocol.encode("x", 300, new JsonObject()));
	}

	[Fact]
	public void RouteIsCompressedOnlyWhenTheDictionaryHasIt()
	{
		MessageProtocol protocol = Protocol("a.b", 0x0102);
		// A dictionary route sets flag bit 0x01 and is sent as its two-byte code 0x01 0x02. Route
		// "x" on a notify (flag 0x02, no id) is sent as length and text.
		Assert.Equal(Bytes("{}", 0x01, 2, 0x01, 0x02), protocol.encode("a.b", 2, new JsonObject()));

		JsonObject msg = new JsonObject();
		msg.Add("a", 1);
		Assert.Equal(Bytes("x{\"a\":1}", 0x02, 1), protocol.encode("x", 0, msg));
	}

	[Fact]
	public void ResponseCarriesIdAndRawBody()
	{
		// Flag 0x04 is a response: a varint id, no route, and the body left as the raw JSON
		// string.
		Message msg = Protocol(null, 0).decode(Bytes("{\"result\":true}", 0x04, 0xAC, 0x02));
		Assert.Equal(MessageType.MSG_RESPONSE, msg.type);
		Assert.Equal(300u, msg.id);
		Assert.Null(msg.route);
		Assert.Equal("{\"result\":true}", msg.data);
	}

	[Fact]
	public void PushCarriesPlainOrCompressedRoute()
	{
		MessageProtocol protocol = Protocol("onChat", 5);
		// Flag 0x06 is a push with a plain route; 0x07 carries a two-byte route code, and code 6,
		// absent from the dictionary, makes decode return null.
		Message plain = protocol.decode(Bytes("onChat[]", 0x06, 6));
		Assert.Equal(MessageType.MSG_PUSH, plain.type);
		Assert.Equal("onChat", plain.route);
		Assert.Equal("[]", plain.data);

		Assert.Equal("onChat", protocol.decode(Bytes("{}", 0x07, 0, 5)).route);
		Assert.Null(protocol.decode(Bytes("{}", 0x07, 0, 6)));
	}

	[Fact]
	public void ANewHeartbeatOrNoneAskedForDoesNotTimeOut()
	{
		bool timedOut = false;
		foreach (int interval in new[] { 10, 0 }) {
			// The socket is never opened; only the timeout callback matters, and it must stay
			// silent for interval 10 and for interval 0.
			HeartBeatService beat = new HeartBeatService(interval, new WebSocket(new Uri("ws://127.0.0.1:9")), () => timedOut = true);
			beat.sendHeartBeat();
			beat.stop();
		}
		Assert.False(timedOut);
	}

	[Fact]
	public void HeartbeatsKeepAnIdleConnectionOpen()
	{
		// HeartbeatSeconds is static, so finally sets it back to 10 for the tests that follow.
		Server.GameServer.HeartbeatSeconds = 1;
		try {
			using (GameFixture game = new GameFixture()) {
				game.LoginAsGuest();
				Assert.False(game.RunUntil(GameFixture.Shown<PopupReconnecting>, 5f), "the connection dropped");

				bool answered = false;
				// A request after five idle seconds must still be answered, so the connection is
				// shown to be live, not only free of the popup.
				WbcManager.socket.Request(Config.ROUTE_RCV_PING, null, (obj) => answered = true);
				Assert.True(game.RunUntil(() => answered));
			}
		} finally {
			Server.GameServer.HeartbeatSeconds = 10;
		}
	}
}
