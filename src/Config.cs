/*
 * Compile-time route and event names, plus static state that any code can read or replace. Route
 * strings are dotted server.handler.method paths, and event names are bare identifiers. Being
 * const, both are copied into each caller at compile time, so using them never runs the static
 * initializers. The static fields are set when Config is first initialized: SERVER_URL from the
 * GAME_SERVER environment variable when it is set, and SETTING from Setting.Load. The user and the
 * lists stay null until other code assigns them.
 */
using UnityEngine;

/// <summary>
/// Routes, push events and the values the whole game shares.
/// </summary>
public static class Config
{
	// routes
	public const string ROUTE_LOGIN_FB = "connector.entryHandler.loginFacebook";
	/// <summary>
	/// The first dotted segment names the server side; connector takes the login, guest, token,
	/// linking and logout calls.
	/// </summary>
	public const string ROUTE_LOGIN_GUEST = "connector.entryHandler.loginGuest";
	public const string ROUTE_LOGIN_TOKEN = "connector.entryHandler.loginToken";
	public const string ROUTE_ASSIGN_FB = "connector.entryHandler.assignFacebook";
	public const string ROUTE_LOGOUT_GAME = "connector.entryHandler.logout";

	/// <summary>
	/// Lobby user routes for profile, social actions, messages, rewards and records; the two
	/// storeHandler routes follow them.
	/// </summary>
	public const string ROUTE_GET_USERINFO = "lobby.userHandler.getUserInfo";
	public const string ROUTE_RCV_SETNICKNAME = "lobby.userHandler.setNickName";
	public const string ROUTE_RCV_SETLIKE = "lobby.userHandler.setLike";
	public const string ROUTE_RCV_REQFRIEND = "lobby.userHandler.reqFriend";
	public const string ROUTE_GET_FRIENDS = "lobby.userHandler.getFriends";
	public const string ROUTE_RCV_CHIPS = "lobby.userHandler.sendChips";
	public const string ROUTE_GET_MESSAGE = "lobby.userHandler.getMessage";
	public const string ROUTE_RCV_MESSAGE = "lobby.userHandler.rcvMessage";
	public const string ROUTE_RCV_ALLMESSAGE = "lobby.userHandler.rcvAllMessage";
	public const string ROUTE_RCV_PROMOCODE = "lobby.userHandler.promoCode";
	public const string ROUTE_RCV_DAILYMISSION2 = "lobby.userHandler.dailyMission";
	public const string ROUTE_GET_SPINREWARD = "lobby.userHandler.spin";
	public const string ROUTE_GET_VIPRECORD = "lobby.userHandler.getVipRecord";
	public const string ROUTE_GET_IAPLIST = "lobby.storeHandler.getIapList";
	public const string ROUTE_RCV_PURCHASE = "lobby.storeHandler.purchase";

	/// <summary>
	/// Lobby listing routes, followed by the tournament handler's list, leaders and buy-in.
	/// </summary>
	public const string ROUTE_GET_GROUPLIST = "lobby.lobbyHandler.getGroupList";
	public const string ROUTE_RCV_ROOMLIST = "lobby.lobbyHandler.getRoomList";
	public const string ROUTE_RCV_SCOREBOARD = "lobby.lobbyHandler.getScoreboard";
	public const string ROUTE_GET_NOTICE = "lobby.lobbyHandler.getNotice";
	public const string ROUTE_GET_LEADERS = "lobby.lobbyHandler.getLeaders";
	public const string ROUTE_GET_CITYLEADERS = "lobby.lobbyHandler.getCityLeaders";
	public const string ROUTE_GET_TOURNAMENTS = "lobby.tournamentHandler.getTournaments";
	public const string ROUTE_GET_TOURNAMENTLEADERS = "lobby.tournamentHandler.getLeaders";
	public const string ROUTE_RCV_TOURNAMENTBUYIN = "lobby.tournamentHandler.buyIn";

	/// <summary>
	/// Table routes, all under game.tableHandler.
	/// </summary>
	public const string ROUTE_RCV_JOINROOM = "game.tableHandler.joinRoom";
	public const string ROUTE_RCV_LEAVEROOM = "game.tableHandler.leaveRoom";
	public const string ROUTE_GET_ROOMINFO = "game.tableHandler.getRoomInfo";
	public const string ROUTE_RCV_ONJOINED = "game.tableHandler.onJoined";
	public const string ROUTE_RCV_PING = "game.tableHandler.ping";
	public const string ROUTE_RCV_ONBETTING = "game.tableHandler.betting";
	public const string ROUTE_RCV_ONCHAT = "game.tableHandler.chat";
	public const string ROUTE_RCV_ONUNCOVER = "game.tableHandler.uncover";
	public const string ROUTE_RCV_ONUNCOVERFINISH = "game.tableHandler.uncoverFinish";
	public const string ROUTE_RCV_ONROTATE = "game.tableHandler.rotate";
	public const string ROUTE_RCV_SENDGIFT = "game.tableHandler.sendGift";
	public const string ROUTE_GET_JACKPOTINFO = "game.tableHandler.getJackpotInfo";
	public const string ROUTE_RCV_MINIGAME = "game.tableHandler.miniGame";

	// push events
	public const string EVT_ON_BROADCAST = "onBroadcast";
	/// <summary>
	/// Names of events the server sends on its own; unlike routes, they carry no handler path.
	/// </summary>
	public const string EVT_ON_TABLEINFO = "onTableInfo";
	public const string EVT_ON_SCOREBOARD = "onScoreboard";
	public const string EVT_ON_MISSION = "onMission";
	public const string EVT_BETTED = "onBetted";
	public const string EVT_SETMARK = "onSetMark";
	public const string EVT_ON_CLEAR = "onClear";
	public const string EVT_ON_BURNCARD = "onBurnCard";
	public const string EVT_STARTBET = "onStartBet";
	public const string EVT_ON_DEALINGCARDS = "onDealingCards";
	public const string EVT_ON_THIRDCARD = "onThirdCard";
	public const string EVT_ON_UNCOVERCARD = "onUncoverCard";
	public const string EVT_ON_UNCOVERFINISH = "onUncoverFinish";
	public const string EVT_ON_UNCOVER = "onUncover";
	public const string EVT_ON_ROTATE = "onRotate";
	public const string EVT_ON_RESULT = "onResult";
	public const string EVT_USERLIST = "onUserList";
	public const string EVT_ON_GIFTITEM = "onGiftItem";
	public const string EVT_ON_LIKE = "onLike";
	public const string EVT_ON_LEVELUP = "onLevelUp";
	public const string EVT_ON_CHAT = "onChat";
	public const string EVT_ON_KICK = "onKick";
	public const string EVT_ON_JACKPOT = "onJackpot";
	public const string EVT_ON_TOURNAMENTWAITING = "onTournamentWaiting";
	public const string EVT_ON_TOURNAMENTRESULT = "onTournamentResult";

	/// <summary>
	/// Fixed client identity strings; as consts, any change reaches a caller only when that caller
	/// is recompiled.
	/// </summary>
	public const string CLIENT_PLATFORM = "android";
	public const string CLIENT_VERSION = "1.0.0";

	/// <summary>
	/// Resolved once at type initialization. Program.Main overwrites it with its first argument
	/// before loading the first scene, so code run from the scenes sees the override.
	/// </summary>
	public static string SERVER_URL = System.Environment.GetEnvironmentVariable("GAME_SERVER") ?? "ws://127.0.0.1:3010";

	/// <summary>
	/// Stays null until code elsewhere assigns it.
	/// </summary>
	public static JsonClass.UserInfo USER = null;
	/// <summary>
	/// Loaded during static initialization, so stored settings are read by the time a Config static
	/// field is first touched; LoadSetting later replaces the whole object.
	/// </summary>
	public static Setting SETTING = Setting.Load();
	/// <summary>
	/// These lists start null rather than empty, so a null check, not a length check, tells whether
	/// one was assigned.
	/// </summary>
	public static JsonClass.GroupInfo[] GROUP_LIST = null;
	public static JsonClass.IapInfo[] IAP_INFO_LIST = null;
	public static JsonClass.FriendItem[] MY_FRIENDS_LIST = null;
	// the table to go back to in the lobby, "-1" when none.
	public static string PREV_PLAYING_TABLE = "-1";

	// Reads the local settings again from EncryptPrefs.
	public static void LoadSetting()
	{
		// Replaces only the reference; code still holding the previous Setting object keeps its
		// old values.
		SETTING = Setting.Load();
	}
}
