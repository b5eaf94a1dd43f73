// The console in place of screen and touch: runs the commands tap, click, back, wait, show, answer and quit,
// and prints each scene load and each label text that changes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class GameConsole
{
	readonly TextWriter output;
	readonly Dictionary<UILabel, string> labels = new Dictionary<UILabel, string>();
	readonly Dictionary<Component, UIPanel> panels = new Dictionary<Component, UIPanel>();

	public GameConsole(TextWriter output)
	{
		this.output = output;
		Engine.SceneLoaded += name => { labels.Clear(); panels.Clear(); output.WriteLine("== scene " + name); };
	}

	/// <summary>Registers the scene and prefab tables and loads the first scene, as the engine does at launch.</summary>
	public void Start()
	{
		SceneTable.Register();
		Engine.LoadScene("SplashSetup");
		Frames(1);
	}

	/// <summary>Runs one command; false when the game is over (quit). A mistyped one (a value its enum lacks, an unknown field, a
	/// missing or malformed number) is reported and skipped.</summary>
	public bool Execute(string line)
	{
		try { return Command(line); }
		catch (Exception e) when (e is ArgumentException || e is FormatException || e is OverflowException || e is IndexOutOfRangeException)
		{
			output.WriteLine("?? " + e.Message);
			return true;
		}
	}

	bool Command(string line)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		switch (words[0])
		{
		case "tap":
			Input.SetMouse(true, words.Length > 1 ? ScreenPointOf(words) : new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
			Frames(1);
			Input.SetMouse(false, Input.mousePosition);
			Frames(1);
			break;
		case "press":
			Press(words);
			break;
		case "drag":
			Drag(words.Skip(1).Select(w => float.Parse(w, System.Globalization.CultureInfo.InvariantCulture)).ToArray());
			break;
		case "click":
			Click(words);
			break;
		case "back":
			Input.SetKey(KeyCode.Escape, true);
			Frames(1);
			Input.SetKey(KeyCode.Escape, false);
			Frames(1);
			break;
		case "wait":
			Frames((int)Math.Round(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture) / Engine.FixedStep));
			break;
		case "show":
			Show();
			break;
		case "answer":
			Answer(string.Join(" ", words.Skip(1)));
			break;
		case "quit":
			return false;
		default:
			output.WriteLine("?? unknown command " + words[0]);
			break;
		}
		return !Engine.QuitRequested;
	}

	void Frames(int count)
	{
		for (int i = 0; i < count && !Engine.QuitRequested; i++)
		{
			Engine.Frame();
			ReportLabels();
		}
		if (Engine.QuitRequested) output.WriteLine("== quit");
	}

	/// <summary>A touch held from (x1, y1) and moved to (x2, y2) over ten frames, then released.</summary>
	void Drag(float[] p)
	{
		for (int i = 0; i <= 10; i++)
		{
			Input.SetMouse(true, Vector3.Lerp(new Vector3(p[0], p[1], 0), new Vector3(p[2], p[3], 0), i / 10f));
			Frames(1);
		}
		Input.SetMouse(false, Input.mousePosition);
		Frames(1);
	}

	/// <summary>The scene's object of that type whose fields have those values (an object's value is its name; `name` is the
	/// object's), shown or hidden: one a touch reaches first, then one on screen.</summary>
	Component Find(Type type, List<string[]> fields) =>
		Resources.FindObjectsOfTypeAll(type).Cast<Component>().OrderBy(c => UICamera.CanClick(c.gameObject) ? 0 : 1).ThenBy(c => OnScreen(c) ? 0 : 1)
			.FirstOrDefault(c => fields.All(f => f[0] == "name" ? c.name == f[1] : Equals(Value(FieldOf(type, f[0]).GetValue(c)), Parse(FieldOf(type, f[0]).FieldType, f[1]))));

	static object Value(object v) => v is UnityEngine.Object o && o ? o.name : v;

	/// <summary>Where the object of that type is on the screen, for a touch on it (world map fortresses, battle units).</summary>
	Vector3 ScreenPointOf(string[] words)
	{
		var target = Find(FindType(words[1]), words.Skip(2).Select(w => w.Split('=', 2)).ToList());
		if (target == null) { output.WriteLine("?? no " + words[1] + " to tap"); return new Vector3(-1, -1, 0); }
		return Camera.main.WorldToScreenPoint(target.transform.position);
	}

	/// <summary>NGUI's press on the object of that type: held for a second, then released.</summary>
	void Press(string[] words)
	{
		var target = Find(FindType(words[1]), words.Skip(2).Select(w => w.Split('=', 2)).ToList());
		if (target == null) { output.WriteLine("?? no " + words[1] + " to press"); return; }
		if (!UICamera.CanClick(target.gameObject)) { output.WriteLine("-- " + words[1] + " does not take the press"); return; }
		target.SendMessage("OnPress", true);
		Frames(30);
		target.SendMessage("OnPress", false);
		Frames(1);
	}

	/// <summary>NGUI's click on the button of that type in the scene; none is made where the scene holds none.</summary>
	void Click(string[] words)
	{
		Type type = FindType(words[1]);
		if (type == null) { output.WriteLine("?? no type " + words[1]); return; }
		var button = Find(type, words.Skip(2).Select(w => w.Split('=', 2)).ToList());
		if (button == null) output.WriteLine("-- no " + string.Join(" ", words.Skip(1)) + " here");
		else if (!UICamera.CanClick(button.gameObject)) output.WriteLine("-- " + words[1] + " does not take the click");
		else
		{
			button.SendMessage("OnClick");
			Frames(1);
		}
	}

	static FieldInfo FieldOf(Type type, string name) =>
		type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
		?? throw new ArgumentException(type.Name + " has no field " + name);

	static object Parse(Type type, string text) =>
		typeof(UnityEngine.Object).IsAssignableFrom(type) ? text : type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);

	static Type FindType(string name) =>
		new[] { typeof(SplashMenuController).Assembly, typeof(UILabel).Assembly }.Select(a => a.GetType(name)).FirstOrDefault(t => t != null);

	void Answer(string choice)
	{
		if (AndroidDialog.Pending != null && Enum.TryParse(choice, true, out AndroidDialogResult result))
			AndroidDialog.Answer(result);
		else if (!TouchScreenKeyboard.Answer(choice))
			output.WriteLine("-- nothing to answer");
		Frames(1);
	}

	void Show()
	{
		if (AndroidDialog.Pending != null) output.WriteLine("dialog: " + AndroidDialog.Pending.Title + ": " + AndroidDialog.Pending.Message);
		foreach (var panel in UnityEngine.Object.FindObjectsOfType<UIPanel>())
			if (panel.alpha > 0 && UICamera.InView(panel.transform)) output.WriteLine("panel " + Name(panel));
		foreach (var label in UnityEngine.Object.FindObjectsOfType<UILabel>().Where(l => !string.IsNullOrEmpty(l.text) && OnScreen(l)))
			output.WriteLine("  " + Name(label) + ": " + label.text);
		foreach (var text in UnityEngine.Object.FindObjectsOfType<tk2dTextMesh>().Where(t => !string.IsNullOrEmpty(t.text)))
			output.WriteLine("  " + Name(text) + ": " + text.text);
	}

	/// <summary>Shown: not faded out, and its panel shown; a widget laid outside the panels belongs to the panel of its screen's root.</summary>
	bool OnScreen(Component c)
	{
		if (!panels.TryGetValue(c, out UIPanel panel))
		{
			for (var t = c.transform; t != null && panel == null; t = t.parent) panel = t.GetComponent<UIPanel>();
			panels[c] = panel ??= c.transform.root.GetComponentsInChildren<UIPanel>().FirstOrDefault();
		}
		return (!(c is UIRect r) || r.finalAlpha > 0) && UICamera.InView(c.transform) && (panel == null || (panel.gameObject.activeInHierarchy && panel.alpha > 0));
	}

	static string Name(Component c) => c.transform.parent != null ? c.transform.parent.name + "." + c.name : c.name;

	void ReportLabels()
	{
		foreach (var label in UnityEngine.Object.FindObjectsOfType<UILabel>())
		{
			labels.TryGetValue(label, out string last);
			if (label.text == last || (last == null && string.IsNullOrEmpty(label.text)) || !OnScreen(label)) continue;
			labels[label] = label.text;
			output.WriteLine(Name(label) + ": " + label.text);
		}
	}

}
