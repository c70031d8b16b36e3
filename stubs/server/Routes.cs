// Stand-in for the game's server: the route and push event names it shares with the game's Config.
namespace Server {
	static class Routes {
		public const string LOGIN_FB = "connector.entryHandler.loginFacebook";
		public const string LOGIN_GUEST = "connector.entryHandler.loginGuest";
		public const string LOGIN_TOKEN = "connector.entryHandler.loginToken";
		public const string ASSIGN_FB = "connector.entryHandler.assignFacebook";
		public const string LOGOUT_GAME = "connector.entryHandler.logout";

		public const string GET_USERINFO = "lobby.userHandler.getUserInfo";
		public const string RCV_SETNICKNAME = "lobby.userHandler.setNickName";
		public const string RCV_SETLIKE = "lobby.userHandler.setLike";
		public const string RCV_REQFRIEND = "lobby.userHandler.reqFriend";
		public const string GET_FRIENDS = "lobby.userHandler.getFriends";
		public const string RCV_CHIPS = "lobby.userHandler.sendChips";
		public const string GET_MESSAGE = "lobby.userHandler.getMessage";
		public const string RCV_MESSAGE = "lobby.userHandler.rcvMessage";
		public const string RCV_ALLMESSAGE = "lobby.userHandler.rcvAllMessage";
		public const string RCV_PROMOCODE = "lobby.userHandler.promoCode";
		public const string RCV_DAILYMISSION2 = "lobby.userHandler.dailyMission";
		public const string GET_SPINREWARD = "lobby.userHandler.spin";
		public const string GET_VIPRECORD = "lobby.userHandler.getVipRecord";
		public const string GET_IAPLIST = "lobby.storeHandler.getIapList";
		public const string RCV_PURCHASE = "lobby.storeHandler.purchase";

		public const string GET_GROUPLIST = "lobby.lobbyHandler.getGroupList";
		public const string RCV_ROOMLIST = "lobby.lobbyHandler.getRoomList";
		public const string RCV_SCOREBOARD = "lobby.lobbyHandler.getScoreboard";
		public const string GET_NOTICE = "lobby.lobbyHandler.getNotice";
		public const string GET_LEADERS = "lobby.lobbyHandler.getLeaders";
		public const string GET_CITYLEADERS = "lobby.lobbyHandler.getCityLeaders";
		public const string GET_TOURNAMENTS = "lobby.tournamentHandler.getTournaments";
		public const string GET_TOURNAMENTLEADERS = "lobby.tournamentHandler.getLeaders";
		public const string RCV_TOURNAMENTBUYIN = "lobby.tournamentHandler.buyIn";

		public const string RCV_JOINROOM = "game.tableHandler.joinRoom";
		public const string RCV_LEAVEROOM = "game.tableHandler.leaveRoom";
		public const string GET_ROOMINFO = "game.tableHandler.getRoomInfo";
		public const string RCV_ONJOINED = "game.tableHandler.onJoined";
		public const string RCV_PING = "game.tableHandler.ping";
		public const string RCV_ONBETTING = "game.tableHandler.betting";
		public const string RCV_ONCHAT = "game.tableHandler.chat";
		public const string RCV_ONUNCOVER = "game.tableHandler.uncover";
		public const string RCV_ONUNCOVERFINISH = "game.tableHandler.uncoverFinish";
		public const string RCV_ONROTATE = "game.tableHandler.rotate";
		public const string RCV_SENDGIFT = "game.tableHandler.sendGift";
		public const string GET_JACKPOTINFO = "game.tableHandler.getJackpotInfo";
		public const string RCV_MINIGAME = "game.tableHandler.miniGame";

		public const string EVT_ON_BROADCAST = "onBroadcast";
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
	}
}
