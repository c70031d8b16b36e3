// Stands in for the Facebook SDK for Unity's FB: logging in signs in to a local stand-in account made from the
// device id setting (user "fb-<device id>", token "fbtoken-<device id>", name "FB <device id>"); callbacks run
// on the game loop thread.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity {
	public static class FB {
		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn {
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(Action onInitComplete = null) {
			IsInitialized = true;
			if (onInitComplete != null)
				Engine.Post(onInitComplete);
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback) {
			string deviceId = SystemInfo.deviceUniqueIdentifier;
			AccessToken token = new AccessToken("fbtoken-" + deviceId, "fb-" + deviceId);
			AccessToken.CurrentAccessToken = token;
			Dictionary<string, object> result = new Dictionary<string, object>();
			result.Add("access_token", token.TokenString);
			result.Add("user_id", token.UserId);
			Engine.Post(() => callback(new FBResult(result)));
		}

		public static void LogOut() {
			AccessToken.CurrentAccessToken = null;
		}

		// Answers the signed-in account's profile with the fields the query asks for ("id" always).
		public static void API(string query, HttpMethod method, Action<IGraphResult> callback) {
			AccessToken token = AccessToken.CurrentAccessToken;
			Dictionary<string, object> result = new Dictionary<string, object>();
			if (token == null) {
				result.Add("error", "An active access token must be used to query information about the current user.");
			}
			else {
				string name = "FB " + token.UserId.Substring(3);
				result.Add("id", token.UserId);
				int start = query.IndexOf("fields=");
				foreach (string field in start < 0 ? new[] { "name" } : query.Substring(start + 7).Split(',')) {
					if (field == "name" || field == "first_name")
						result[field] = name;
					else if (field == "friends")
						result[field] = new Dictionary<string, object> { { "data", new List<object>() } };
				}
			}
			Engine.Post(() => callback(new FBResult(result)));
		}
	}
}
