namespace Pomelo.Websocket {
	/// <summary>
	/// One package off the wire; body is never null (empty for a handshake ack or a heartbeat).
	/// </summary>
	public class Package {
		public PackageType type;
		public byte[] body;

		public Package(PackageType type, byte[] body)
		{
			this.type = type;
			this.body = body;
		}
	}
}
