// Stands in for the scene files: builds a scene's root objects and fills the public fields the editor had wired.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

public static class SceneBuilder
{
	static readonly Assembly game = typeof(GameManager).Assembly;

	// Each scene's root objects, each named after its script (the table's emoticon and keyboard panels, which no
	// field names, too).
	static readonly Dictionary<string, string[]> roots = new Dictionary<string, string[]> {
		{ "Scene0_Loading", new[] { "WbcManager", "SoundsManager" } },
		{ "Scene1_Lobby", new[] { "LobbyManager", "WbcManager" } },
		{ "Scene2_GameTable", new[] { "GameManager", "WbcManager", "PopupEmoticon", "PopupKeyboardInput" } }
	};

	// Popup* scripts that are panels on screen, sliding in and out by tweens; every other popup starts hidden.
	static readonly string[] panels = { "PopupSidePopup", "PopupSpin", "PopupBlinds", "PopupDimmedChecker", "PopupEmoticon", "PopupKeyboardInput", "PopupCustomRaiseBarScript" };

	// Array sizes the scenes had, by a word in the field's name; seats, daily lists and rings have 7.
	static readonly (string word, int size)[] sizes = { ("Card", 3), ("Network", 4), ("Notice", 4), ("Language", 5), ("Chip", 5), ("Spot", 5), ("Group", 6), ("objList", 8) };

	// Array elements whose names the code reads.
	static readonly Dictionary<string, string[]> elementNames = new Dictionary<string, string[]> {
		{ "MiniGameManager.objChipList", new[] { "SpriteChip100", "SpriteChip1k", "SpriteChip10k", "SpriteChip100k", "SpriteChip1m" } },
		{ "PopupNotice.textureNoticeList", new[] { "TextureNotice1", "TextureNotice2", "TextureNotice3", "TextureNotice4" } }
	};

	// Single objects whose names the code reads: PopupChooseTable's stake tabs.
	static readonly Dictionary<string, string> objectNames = new Dictionary<string, string> {
		{ "PopupChooseTable.tab100", "Tab0" }, { "PopupChooseTable.tab1K", "Tab1" }, { "PopupChooseTable.tab10K", "Tab2" },
		{ "PopupChooseTable.tab100K", "Tab3" }, { "PopupChooseTable.tab1M", "Tab4" }, { "PopupChooseTable.tab10M", "Tab5" }
	};

	// Parts that start hidden: check marks that start unticked, groups and marks that show on cue, a friend row's
	// paging groups.
	static readonly string[] hidden = { "objCheckBtn", "objAutoBetCheck", "objGroupWordAndEmoticon", "objGroupChat", "objEmoticon", "spriteDealtCheck", "objBettingInfo_Group", "groupLoadMore", "groupLoadPrev", "miniScoreboard" };

	// Parts inside another part of their owner, by "Owner.field" pattern: the preset words in their group, a seat's
	// total, chat and emoticon in their groups, the table's mini scoreboard outside its popup (null: a root of the
	// scene) with its labels and grid, the carousel's tiles in its scroll view, the two pages of the VIP popup.
	static readonly (string fields, string parent)[] parents = {
		("GameManager.objWord[12]", "objGroupWordAndEmoticon"), ("PrefabUserScript.labelBettingChips", "objBettingInfo_Group"),
		("PrefabUserScript.(labelChat.*|spriteChatBox)", "objGroupChat"), ("PrefabUserScript.spriteEmoticon", "objEmoticon"),
		("PopupScoreboard.miniScoreboard", null), ("LobbyTableManager.gridTable", "scrollViewTable"), ("PopupScoreboard.(labelMini.*|gridMiniScoreboard)", "miniScoreboard"),
		("PopupVipRewards.(sprite.*Lv|progressVip|label(Vip|Progress).*)", "panelOverview"), ("PopupVipRewards.label(Chart.*|.*Point)", "panelBenefits")
	};

	// A tab's panelChild is its owner's board of the same name: tabDaily's gridDaily, tab1K's gridTable1K, tabOverview's
	// panelOverview.
	static readonly string[] boards = { "grid", "gridTable", "panel" };

	// Placeholder sprite names of art the code only shows and hides: the network bars.
	static readonly Dictionary<string, string> spriteNames = new Dictionary<string, string> { { "GameManager.spriteNetworkStatueList", "icon_network" } };

	// Labels whose text the scene set through a Localization key: the preset chat words.
	static readonly Dictionary<string, string> localized = new Dictionary<string, string> { { "GameManager.objWord1", "Text_Word_1" }, { "GameManager.objWord2", "Text_Word_2" } };

	static readonly HashSet<GameObject> templates = new HashSet<GameObject>();
	static readonly Dictionary<string, (Type owner, Array array)> arrays = new Dictionary<string, (Type, Array)>();

	// Engine.SceneBuilder: every root first, so the fields of each can join the others.
	public static void Build(string scene) {
		templates.RemoveWhere(t => t == null);
		arrays.Clear();
		List<Component> built = new List<Component>();
		foreach (string name in roots[scene]) {
			// One kept by DontDestroyOnLoad stays the only one.
			if (GameObject.Find(name) == null) built.Add(new GameObject(name).AddComponent(game.GetType(name)));
		}
		foreach (Component c in built) Fill(c);
	}

	// Prefabs are no part of the scene: they are detached and inactive, and only NGUITools.AddChild uses them.
	public static bool IsTemplate(GameObject go) {
		return templates.Contains(go.transform.root.gameObject);
	}

	// The n-th live component of type (hidden ones too, prefabs left out), in creation order; null when none.
	public static Component Live(Type type, int n) {
		foreach (GameObject go in Engine.AllObjects()) {
			if (IsTemplate(go)) continue;
			foreach (Component c in go.GetComponents()) {
				if (type.IsInstanceOfType(c) && n-- == 0) return c;
			}
		}
		return null;
	}

	// Fills each unset public field the game declares. Single fields of the game's scripts come last, so the
	// owner's own parts (GameManager's seats) are made before the scripts that share them. Then the parts are laid
	// out as the tables above say.
	static void Fill(Component owner) {
		FieldInfo[] fields = owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
		foreach (FieldInfo f in fields.OrderBy(f => IsScript(f.FieldType))) {
			if (f.DeclaringType.Assembly != game || f.GetValue(owner) != null) continue;
			Type t = f.FieldType;
			if (t.IsArray && IsPart(t.GetElementType())) f.SetValue(owner, MakeArray(owner, f));
			else if (IsPart(t)) f.SetValue(owner, Part(owner, objectNames.GetValueOrDefault(owner.GetType().Name + "." + f.Name, f.Name), t));
		}
		foreach (FieldInfo f in fields) {
			string key = owner.GetType().Name + "." + f.Name, s;
			foreach (GameObject go in Objects(f.GetValue(owner))) {
				foreach ((string fields, string parent) p in parents.Where(p => Regex.IsMatch(key, "^" + p.fields + "$"))) {
					go.transform.SetParent(p.parent == null ? null : Objects(owner.GetType().GetField(p.parent).GetValue(owner)).First().transform);
				}
				if (spriteNames.TryGetValue(key, out s)) go.GetComponent<UISprite>().spriteName = s;
				if (localized.TryGetValue(key, out s)) go.AddComponent<UILocalize>().key = s;
			}
			CommonTabScript tab = f.GetValue(owner) as CommonTabScript;
			object board = tab == null ? null : boards.Select(b => owner.GetType().GetField(b + f.Name.Substring(3))?.GetValue(owner)).FirstOrDefault(b => b != null);
			if (board != null) {
				UnityEngine.Object.Destroy(tab.panelChild);
				tab.panelChild = Objects(board).First();
			}
		}
	}

	// The objects of a field's value: a part, or each part of an array.
	static IEnumerable<GameObject> Objects(object value) {
		if (value is Array) return ((Array)value).Cast<object>().SelectMany(Objects);
		GameObject go = value as GameObject ?? (value as Component)?.gameObject;
		return go != null ? new[] { go } : new GameObject[0];
	}

	static bool IsPart(Type t) {
		return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract;
	}

	static bool IsScript(Type t) {
		return t.Assembly == game && typeof(MonoBehaviour).IsAssignableFrom(t);
	}

	static object Part(Component owner, string name, Type type) {
		if (Regex.IsMatch(name, "pr[ae]fab", RegexOptions.IgnoreCase)) return Template(name, type);
		// Managers and popups are one a scene; other scripts (tabs, list items) are parts of their owner.
		if (IsScript(type) && (type.Name.EndsWith("Manager") || type.Name.StartsWith("Popup"))) {
			Component live = Live(type, 0);
			// A scene's root script belongs to its own scene.
			if (live != null || roots.Values.Any(r => r.Contains(type.Name))) return live;
		}
		return New(owner, name, type);
	}

	// A new object named after the field, under its owner; a popup is a hidden object of its own.
	static object New(Component owner, string name, Type type) {
		GameObject go = new GameObject(name);
		if (Hidden(type)) go.SetActive(false);
		else go.transform.SetParent(owner.transform);
		// Besides the hidden parts, the tournament result shows one of its panels.
		if (hidden.Contains(name) || owner is PopupTournamentResult && name.StartsWith("objGroup")) go.SetActive(false);
		if (type == typeof(GameObject)) return go;
		Component c = Add(go, type);
		UIProgressBar bar = c as UIProgressBar;
		// A slider has its foreground sprite, and its onChange calls the owner's OnChange… method.
		if (bar != null) {
			new GameObject("Foreground").AddComponent<UISprite>().transform.SetParent(go.transform);
			MethodInfo m = owner.GetType().GetMethods().FirstOrDefault(x => x.Name.StartsWith("OnChange") && x.GetParameters().Length == 0);
			if (m != null) bar.onChange.Add(new EventDelegate((EventDelegate.Callback)Delegate.CreateDelegate(typeof(EventDelegate.Callback), owner, m)));
			// The tournament buy-in slider has a notch for each ring choice and starts at one ring.
			if (name == "sliderBuyIn") {
				bar.numberOfSteps = 5;
				bar.value = 0.25f;
			}
		}
		return c;
	}

	static bool Hidden(Type type) {
		return IsScript(type) && type.Name.StartsWith("Popup") && !panels.Contains(type.Name);
	}

	static Component Add(GameObject go, Type type) {
		Component c = go.AddComponent(type);
		if (Hidden(type)) Fill(go.AddComponent<CommonPopupScript>());
		if (IsScript(type)) Fill(c);
		return c;
	}

	// A prefab in a GameObject field carries the script its name tells: bigRoadPrefab a BigRoadItem, prefabLogItem
	// a PrefabLogScript; one that tells none (prefabBurningCard) is a blank object.
	static object Template(string name, Type type) {
		GameObject go = new GameObject(name);
		go.SetActive(false);
		templates.Add(go);
		if (type != typeof(GameObject)) return Add(go, type);
		string s = Regex.Replace(name, "pr[ae]fab|Item$", "", RegexOptions.IgnoreCase);
		s = char.ToUpper(s[0]) + s.Substring(1);
		Type carried = game.GetType(s + "Item") ?? game.GetType("Prefab" + s + "Script");
		if (carried != null) Add(go, carried);
		return go;
	}

	// An array field with the same name and type in another script is the same array (the seats of
	// GameManager and PotChipManager).
	static Array MakeArray(Component owner, FieldInfo f) {
		(Type owner, Array array) had;
		string key = f.Name + " " + f.FieldType;
		if (arrays.TryGetValue(key, out had) && had.owner != owner.GetType()) return had.array;
		string[] names;
		elementNames.TryGetValue(owner.GetType().Name + "." + f.Name, out names);
		int n = names != null ? names.Length : sizes.Where(s => f.Name.Contains(s.word)).Select(s => s.size).DefaultIfEmpty(7).First();
		Type type = f.FieldType.GetElementType();
		Array a = Array.CreateInstance(type, n);
		for (int i = 0; i < n; i++) {
			object e = New(owner, names != null ? names[i] : f.Name + i, type);
			a.SetValue(e, i);
			// The table's card slots carry their card script, named for the slot it plays: P1, P2, PT, B1, B2, BT.
			if (owner is CardManager) {
				PrefabTableCardScript card = (PrefabTableCardScript)Add((GameObject)e, typeof(PrefabTableCardScript));
				card.thisCard = (f.Name.Contains("Player") ? "P" : "B") + (i < 2 ? (i + 1).ToString() : "T");
				card.spriteCard.width = 80;
				card.spriteCard.height = 114;
			}
		}
		arrays[key] = (owner.GetType(), a);
		return a;
	}
}
