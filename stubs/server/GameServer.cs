// Stand-in for the game's server: hosts the Pomelo websocket on 127.0.0.1 and routes each request to its handler.
using System;
using System.Globalization;
using System.Net;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server {
	public class GameServer {
		// timings in seconds; tests set them short
		public static double BettingSeconds = 15;
		public static double SqueezeSeconds = 10;
		public static double ThirdCardSqueezeSeconds = 7;
		public static double DealSeconds = 3;
		// the client burns its cards about 4 s after the cut card shows, one off its count each
		public static double BurnSeconds = 6;
		public static double ResultSeconds = 4;
		public static double ClearSeconds = 2;
		public static double TournamentStepSeconds = 2;
		public static int HeartbeatSeconds = 10;

		public static string MinVersion = "1.0.0";
		public static string ClientVersion = "1.0.0";
		public static long StartChips = 1000000;

		internal readonly object Gate = new object();
		internal readonly CancellationTokenSource Stopping = new CancellationTokenSource();
		internal readonly World World;
		internal readonly int Port;
		readonly HttpListener listener = new HttpListener();

		GameServer(int port, string[] promoCodes)
		{
			Port = port;
			World = new World(this, promoCodes);
		}

		/// <summary>Listens on http://127.0.0.1:port/; promo codes are "CODE" or "CODE=amount".</summary>
		public static GameServer Start(int port, string[] promoCodes)
		{
			GameServer server = new GameServer(port, promoCodes ?? new string[0]);
			server.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			server.listener.Start();
			_ = server.Accept();
			return server;
		}

		public void Stop()
		{
			Stopping.Cancel();
			try {
				listener.Close();
			}
			catch (ObjectDisposedException) {
				// on Linux, closing may still write to a websocket's connection that is already gone
			}
		}

		async Task Accept()
		{
			while (!Stopping.IsCancellationRequested) {
				HttpListenerContext context;
				try {
					context = await listener.GetContextAsync();
				}
				catch (Exception) {
					return;
				}
				_ = Serve(context);
			}
		}

		async Task Serve(HttpListenerContext context)
		{
			try {
				if (context.Request.IsWebSocketRequest) {
					HttpListenerWebSocketContext ws = await context.AcceptWebSocketAsync(null);
					await new Session(this, ws.WebSocket).Run(Stopping.Token);
					return;
				}
				context.Response.StatusCode = 404;
				context.Response.Close();
			}
			catch (Exception e) {
				Console.WriteLine("server: " + e.Message);
			}
		}

		internal void Dispatch(Session s, int type, uint id, string route, string json)
		{
			JObject req;
			try {
				req = JToken.Parse(json) as JObject ?? new JObject();
			}
			catch (JsonException) {
				req = new JObject();
			}
			object reply;
			try {
				lock (Gate) {
					World.RollDay();
					reply = Handle(s, route, req);
				}
			}
			catch (Exception e) {
				Console.WriteLine("server: " + route + ": " + e);
				reply = null;
			}
			if (type == PomeloCodec.Request)
				s.Reply(id, Json(reply ?? "{}"));
		}

		object Handle(Session s, string route, JObject req)
		{
			World w = World;
			switch (route) {
				case Routes.LOGIN_GUEST:
				case Routes.LOGIN_FB:
				case Routes.LOGIN_TOKEN: return w.Login(s, route, req);
				case Routes.RCV_PING: return "{}";
				case Routes.GET_GROUPLIST: return w.Groups();
				case Routes.GET_NOTICE: return w.Notice();
				case Routes.GET_VIPRECORD: return w.VipRecords();
			}
			User u = s.User;
			if (u == null)
				return new { result = false, errorCode = "100" };
			Room room = u.Room;
			switch (route) {
				case Routes.ASSIGN_FB: return w.AssignFacebook(s, req);
				case Routes.LOGOUT_GAME: return w.Logout(s);
				case Routes.GET_USERINFO: return w.GetUserInfo(u, req);
				case Routes.RCV_SETNICKNAME: return w.SetNickName(u, req);
				case Routes.RCV_SETLIKE: return w.SetLike(u, req);
				case Routes.RCV_REQFRIEND: return w.RequestFriend(u, req);
				case Routes.GET_FRIENDS: return w.GetFriends(u);
				case Routes.RCV_CHIPS: return w.SendChips(u, req);
				case Routes.GET_MESSAGE: return w.GetMessages(u);
				case Routes.RCV_MESSAGE: return w.ReceiveMessage(u, req);
				case Routes.RCV_ALLMESSAGE: return w.ReceiveAllMessages(u, req);
				case Routes.RCV_PROMOCODE: return w.PromoCode(u, req);
				case Routes.RCV_DAILYMISSION2: return w.CollectMission(u, req);
				case Routes.GET_SPINREWARD: return w.Spin(u);
				case Routes.GET_IAPLIST: return w.IapList(u);
				case Routes.RCV_PURCHASE: return w.Purchase(u, req);
				case Routes.RCV_ROOMLIST: return w.RoomList(req);
				case Routes.RCV_SCOREBOARD: return w.Scoreboard(req);
				case Routes.GET_LEADERS: return w.Leaders();
				case Routes.GET_CITYLEADERS: return w.CityLeaders(u, req);
				case Routes.GET_JACKPOTINFO: return w.JackpotInfo(req);
				case Routes.GET_TOURNAMENTS: return w.Tournaments(u);
				case Routes.GET_TOURNAMENTLEADERS: return w.TournamentLeaders(req);
				case Routes.RCV_TOURNAMENTBUYIN: return w.TournamentBuyIn(u, req);
				case Routes.RCV_MINIGAME: return w.MiniGame(u, req);
				case Routes.RCV_JOINROOM:
					if (u.Session != s)
						w.Attach(s, u);
					return w.JoinRoom(u, req);
				case Routes.RCV_LEAVEROOM:
					if (room != null)
						room.Leave(u);
					return new { result = true };
			}
			if (room == null)
				return new { result = false };
			switch (route) {
				case Routes.GET_ROOMINFO: room.SendTableInfo(u); break;
				case Routes.RCV_ONJOINED: room.Joined(u); break;
				case Routes.RCV_ONBETTING: return room.Bet(u, req);
				case Routes.RCV_ONCHAT: room.Chat(u, req); break;
				case Routes.RCV_ONUNCOVER: room.Relay(u, req, Routes.EVT_ON_UNCOVER, "progress"); break;
				case Routes.RCV_ONROTATE: room.Relay(u, req, Routes.EVT_ON_ROTATE, "rotate"); break;
				case Routes.RCV_ONUNCOVERFINISH: room.UncoverFinish(u, req); break;
				case Routes.RCV_SENDGIFT: return room.SendGift(u, req);
				default: Console.WriteLine("server: unknown route " + route); break;
			}
			return null;
		}

		internal void Closed(Session s)
		{
			lock (Gate) {
				World.Detach(s);
			}
		}

		internal Task Delay(double seconds)
		{
			return Task.Delay(TimeSpan.FromSeconds(seconds), Stopping.Token);
		}

		/// <summary>Returns once done() holds (checked under the lock) or the time is up.</summary>
		internal async Task WaitFor(Func<bool> done, double seconds)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(Math.Min(seconds, 1e7));
			while (DateTime.UtcNow < end) {
				lock (Gate) {
					if (done())
						return;
				}
				await Task.Delay(20, Stopping.Token);
			}
		}

		internal static string Json(object o)
		{
			return o as string ?? JsonConvert.SerializeObject(o);
		}

		internal static string Str(JObject o, string key)
		{
			JValue v = o[key] as JValue;
			return v == null || v.Value == null ? null : Convert.ToString(v.Value, CultureInfo.InvariantCulture);
		}

		internal static long Num(JObject o, string key)
		{
			long n;
			return long.TryParse(Str(o, key), NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : 0;
		}

		internal static int Ms(double seconds)
		{
			return (int)(seconds * 1000);
		}
	}
}
