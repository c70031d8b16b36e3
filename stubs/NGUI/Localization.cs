// Stands in for NGUI's Localization (texts from Localization.csv beside the game's assembly, one column a language)
// and UILocalize.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Localization
{
	static Dictionary<string, string[]> texts;
	static string[] languages;
	static int column;

	// Picks the column of that header name and sends OnLocalize to the active scripts, as NGUI's UIRoot.Broadcast
	// does; an unknown name keeps the current one.
	public static string language {
		get { Load(); return languages[column]; }
		set {
			Load();
			int i = Array.IndexOf(languages, value);
			if (i < 0) return;
			column = i;
			foreach (MonoBehaviour b in Engine.behaviours.ToArray()) {
				if (b.live) b.Send("OnLocalize");
			}
		}
	}

	// The text in the current language, else in the first, else the key itself.
	public static string Get(string key) {
		Load();
		string[] row;
		if (key == null || !texts.TryGetValue(key, out row)) return key;
		string s = column < row.Length ? row[column] : "";
		if (s == "" && row.Length > 0) s = row[0];
		return s == "" ? key : s;
	}

	static void Load() {
		if (texts != null) return;
		texts = new Dictionary<string, string[]>();
		string path = Path.Combine(AppContext.BaseDirectory, "Localization.csv");
		List<List<string>> rows = File.Exists(path) ? Parse(File.ReadAllText(path)) : new List<List<string>>();
		if (rows.Count == 0) Console.WriteLine("Warning: no " + path);
		languages = rows.Count > 0 ? rows[0].Skip(1).ToArray() : new[] { "English" };
		for (int i = 1; i < rows.Count; i++) {
			if (rows[i][0] != "") texts[rows[i][0]] = rows[i].Skip(1).Select(v => v.Replace("\\n", "\n")).ToArray();
		}
	}

	// CSV: fields in double quotes may hold commas, line breaks and doubled quotes.
	static List<List<string>> Parse(string text) {
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < text.Length; i++) {
			char c = text[i];
			if (quoted) {
				if (c != '"') field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') field.Append(text[++i]);
				else quoted = false;
			} else if (c == '"') {
				quoted = true;
			} else if (c == ',') {
				row.Add(field.ToString());
				field.Clear();
			} else if (c == '\n' || c == '\r') {
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
				row.Add(field.ToString());
				field.Clear();
				rows.Add(row);
				row = new List<string>();
			} else {
				field.Append(c);
			}
		}
		if (field.Length > 0 || row.Count > 0) {
			row.Add(field.ToString());
			rows.Add(row);
		}
		return rows;
	}
}

// Sets its label's text from its key when enabled, and again when the language changes.
public class UILocalize : MonoBehaviour
{
	public string key;

	void OnEnable() {
		OnLocalize();
	}

	void OnLocalize() {
		GetComponent<UILabel>().text = Localization.Get(key);
	}
}
