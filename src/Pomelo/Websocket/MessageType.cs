/*
 * Message kinds, stored shifted one bit left in the flag byte.
 */
namespace Pomelo.Websocket {
	public enum MessageType {
		MSG_REQUEST = 0,
		MSG_NOTIFY = 1,
		MSG_RESPONSE = 2,
		MSG_PUSH = 3
	}
}
