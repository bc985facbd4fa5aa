using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace Call911.Example
{
	/// <summary>
	/// The player's side: frames at the engine's pace and the input commands of the start.
	/// </summary>
	public static class Play
	{
		public static TextWriter Out = Console.Out;

		static readonly Stopwatch clock = Stopwatch.StartNew();
		static double due;
		static GameObject lastClicked;
		static float lastClickTime;
		static int clicks;

		/// <summary>One frame, paced to real time, so the game's timeouts counted in game time keep
		/// step with the network.</summary>
		public static void Frame()
		{
			EngineHost.Frame();
			due = Math.Max(due + Time.FrameStep, clock.Elapsed.TotalSeconds - Time.FrameStep);
			double ahead = due - clock.Elapsed.TotalSeconds;
			if (ahead > 0)
				Thread.Sleep(TimeSpan.FromSeconds(ahead));
		}

		public static void Frames(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / Time.FrameStep));
			for (int i = 0; i < frames && !EngineHost.QuitRequested; i++)
				Frame();
		}

		/// <summary>Frames until the menu's loader is gone and no map download runs (at least half a
		/// second, at most maxSeconds of game time).</summary>
		public static void Settle(float maxSeconds = 30f)
		{
			for (int frame = 0; frame * Time.FrameStep < maxSeconds && !EngineHost.QuitRequested; frame++)
			{
				Frame();
				if (frame >= 15 && !Busy())
					return;
			}
		}

		static bool Busy()
		{
			TipManager tips = TipManager.instance;
			MapDownloader maps = MapDownloader.instance;
			return tips != null && (tips.loader.activeSelf || tips.loaderMobile.activeSelf) || maps != null && maps.isRunning;
		}

		/// <summary>Runs one input command, then a frame; false when the game should end.</summary>
		public static bool Execute(string line)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return true;
			string arg = words.Length > 1 ? words[1].Trim() : "";
			Out.WriteLine("> " + line.Trim());
			switch (words[0])
			{
				case "quit":
					return false;
				case "show":
					if (arg.Length == 0)
						foreach (GameObject root in EngineHost.RootObjects)
							Show(root, 0);
					else if (Find(arg) is GameObject shown)
						Show(shown, 0);
					break;
				case "click":
					if (Find(arg) is GameObject clicked)
					{
						// As the engine counts them: the same object again within the double-click time is one click more.
						clicks = clicked == lastClicked && Time.unscaledTime - lastClickTime < 0.3f ? clicks + 1 : 1;
						lastClicked = clicked;
						lastClickTime = Time.unscaledTime;
						if (!EngineHost.Click(clicked, clicks))
							Out.WriteLine("nothing to click at " + arg);
					}
					break;
				case "hover":
					if (Find(arg) is GameObject hovered)
						EngineHost.Hover(hovered);
					break;
				case "type":
					string[] typed = Word(arg);
					InputField field = Find(typed[0])?.GetComponent<InputField>();
					if (field != null)
						EngineHost.Type(field, typed.Length > 1 ? typed[1] : "");
					else
						Out.WriteLine("no input field at " + typed[0]);
					break;
				case "key":
					if (Enum.TryParse(arg, true, out KeyCode key))
					{
						EngineHost.PressKey(key);
						Frame(); // down this frame, up the next
					}
					else
						Out.WriteLine("unknown key " + arg);
					break;
				case "drag":
					string[] ends = Word(arg);
					if (ends[1].Length > 0 && Find(ends[0]) is GameObject from && Find(Word(ends[1])[0]) is GameObject to)
						EngineHost.Drag(from, to);
					break;
				case "wait":
					if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
						Frames(seconds);
					else
						Out.WriteLine("wait needs seconds");
					break;
				case "location":
					string[] at = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
					if (at.Length == 2 && float.TryParse(at[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float lat) && float.TryParse(at[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float lon))
						EngineHost.SetLocation(true, lat, lon);
					else
						EngineHost.SetLocation(false);
					break;
				default:
					Out.WriteLine("unknown command " + words[0] + " (click, hover, type, key, drag, wait, location, show, quit)");
					return true;
			}
			Frame();
			return !EngineHost.QuitRequested;
		}

		/// <summary>The first word of s (a path in double quotes may hold spaces) and the rest.</summary>
		static string[] Word(string s)
		{
			bool quoted = s.StartsWith('"');
			int end = quoted ? s.IndexOf('"', 1) : s.IndexOf(' ');
			return end < 0 ? new[] { s.Trim('"'), "" } : new[] { s.Substring(quoted ? 1 : 0, end - (quoted ? 1 : 0)), s.Substring(end + 1).Trim() };
		}

		/// <summary>As GameObject.Find takes it; a part "Name#n" is the n-th active object of that name there.</summary>
		static GameObject Find(string path)
		{
			GameObject go = GameObject.Find(path);
			if (path.Contains('#'))
			{
				IEnumerable<Transform> level = EngineHost.RootObjects.Select(r => r.transform);
				foreach (string part in path.Split('/'))
				{
					string[] nth = part.Split('#');
					go = level.Where(t => t.gameObject.activeInHierarchy && t.gameObject.name == nth[0])
						.Skip(nth.Length > 1 ? int.Parse(nth[1]) - 1 : 0).FirstOrDefault()?.gameObject;
					if (go == null)
						break;
					level = go.transform.Cast<Transform>();
				}
			}
			if (go == null)
				Out.WriteLine("no active object " + path);
			return go;
		}

		/// <summary>The active tree: each Text's text, Image sprite, Button interactable, Toggle isOn, Animator
		/// state, camera size, tab open or closed, where a unit, report or station stands.</summary>
		public static void Show(GameObject go, int depth)
		{
			if (!go.activeInHierarchy)
				return;
			StringBuilder line = new StringBuilder(new string(' ', depth * 2)).Append(go.name);
			if (go.GetComponent<Text>() is Text text)
				line.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
			if (go.GetComponent<Image>() is Image image && image.sprite != null)
				line.Append(" [sprite ").Append(string.IsNullOrEmpty(image.sprite.name) ? "(no name)" : image.sprite.name).Append(']');
			if (go.GetComponent<Button>() is Button button)
				line.Append(button.interactable ? " [button" : " [button, not interactable")
					.Append(button.colors.normalColor == Color.white ? "]" : ", colour " + button.colors.normalColor + "]");
			if (go.GetComponent<ScrollRect>() is ScrollRect scroll)
				line.Append(" [scroll ").Append(scroll.normalizedPosition).Append(", content at ").Append(scroll.content?.anchoredPosition).Append(']');
			if (go.GetComponent<Toggle>() is Toggle toggle)
				line.Append(toggle.isOn ? " [toggle on]" : " [toggle off]");
			if (go.GetComponent<InputField>() is InputField field)
				line.Append(" [input \"").Append(field.text).Append("\"]");
			if (go.GetComponent<Animator>()?.currentState is string state)
				line.Append(" [animator ").Append(state).Append(']');
			if (go.GetComponent<Camera>() is Camera camera)
				line.Append(" [size ").Append(camera.orthographicSize).Append(']');
			if (go.GetComponent<TabScrollController>() is TabScrollController tab)
				line.Append(tab.hidden ? " [closed]" : " [open]");
			if (go.GetComponent<Call911.General.BaseLivingThing>() != null || go.GetComponent<ObjectBase>() != null)
				line.Append(" at ").Append(go.transform.position);
			Out.WriteLine(line);
			foreach (Transform child in go.transform)
				Show(child.gameObject, depth + 1);
		}
	}
}
