/*
 * Holds one decoded Pomelo message: its kind, request id, route and data.
 */
namespace Pomelo.Websocket {
	public class Message  {
	public MessageType type;
	public string route;
	public uint id;
	public string data;

	public Message( MessageType type, uint id, string route, string data)
	{
		this.type = type;
		this.id = id;
		this.route = route;
		this.data = data;
	}}}
