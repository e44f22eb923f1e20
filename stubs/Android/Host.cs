// Stand-in for the phone itself (Xamarin.Android cannot run here): the main loop and the Host that shows the screen and takes taps, typing and back.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Xamarin.Essentials;

namespace StandIn
{
	class Looper : SynchronizationContext
	{
		readonly BlockingCollection<(SendOrPostCallback d, object s)> q = new();
		int ops;
		public override void Post(SendOrPostCallback d, object state) => q.Add((d, state));
		public override void Send(SendOrPostCallback d, object state) => d(state);
		public override void OperationStarted() => Interlocked.Increment(ref ops);
		public override SynchronizationContext CreateCopy() => this;

		public override void OperationCompleted()
		{
			Interlocked.Decrement(ref ops);
			q.Add((_ => { }, null));
		}

		internal void Pump()
		{
			var end = DateTime.UtcNow.AddSeconds(120);
			// The loop returns only when no posted work and no pending async void call is left, so
			// each tap, typing or back finishes all its async work before the next screen, where
			// Android would show the screen while awaiting. After 120 s it throws instead.
			while (q.Count > 0 || Volatile.Read(ref ops) > 0)
			{
				if (!q.TryTake(out var w, Math.Max(0, (int)(end - DateTime.UtcNow).TotalMilliseconds)))
					throw new TimeoutException("the app is still busy after 120 s");
				w.d(w.s);
			}
		}
	}

	public class Host
	{
		internal static Host Current;
		internal string root;
		internal Assembly app;
		internal Location loc;
		internal readonly Dictionary<int, string> layouts = new(), idNames = new();
		internal readonly Dictionary<string, int> ids = new();
		internal readonly List<AlertDialog> dialogs = new();
		readonly List<Activity> stack = new();
		readonly Looper loop = new();
		List<(Action tap, Action<string> type)> targets;
		StringBuilder sb;
		int seen;
		bool mute;

		public List<string> Toasts { get; } = new();
		public Activity Top => stack.LastOrDefault();
		public bool Finished => stack.Count == 0;

		public static Host Start(Type launcherActivity, string dataRoot)
		{
			var h = Current = new Host { root = Path.GetFullPath(dataRoot), app = launcherActivity.Assembly };
			Directory.CreateDirectory(h.root);
			var r = h.app.GetTypes().First(t => t.Name == "Resource");
			foreach (var f in r.GetNestedType("Layout").GetFields()) h.layouts[(int)f.GetValue(null)] = f.Name;
			foreach (var f in r.GetNestedType("Id").GetFields())
			{
				h.ids[f.Name] = (int)f.GetValue(null);
				h.idNames.TryAdd((int)f.GetValue(null), f.Name);
			}
			Application.Context = new Application();
			h.Do(() => h.Launch(new Intent(Application.Context, launcherActivity)));
			return h;
		}

		internal static void Post(Action a) => Current.loop.Post(_ => a(), null);

		internal void Launch(Intent i)
		{
			var a = (Activity)Activator.CreateInstance(i.cls);
			a.Intent = i;
			stack.Add(a);
			a.Create();
		}

		internal void Close(Activity a)
		{
			var top = a == Top;
			if (!stack.Remove(a)) return;
			dialogs.RemoveAll(d => d.owner == a);
			if (top && Top != null) Top.Resume();
		}

		void Do(Action a)
		{
			var old = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(loop);
			try
			{
				a();
				loop.Pump();
			}
			finally
			{
				SynchronizationContext.SetSynchronizationContext(old);
			}
		}

		/// <summary>Turns the phone: the system re-creates the top activity and its fragments, then hands it the saved state.</summary>
		public void Rotate() => Do(() =>
		{
			var old = (AndroidX.Fragment.App.FragmentActivity)Top;
			var a = (AndroidX.Fragment.App.FragmentActivity)Activator.CreateInstance(old.GetType());
			a.Intent = old.Intent;
			a.SupportFragmentManager.Restore(old.SupportFragmentManager);
			dialogs.RemoveAll(d => d.owner == old);
			stack[^1] = a;
			a.Create(new Android.OS.Bundle());
		});

		public void Gps(double lat, double lng) => loc = new Location(lat, lng);

		public void Tap(int n) => Do(Target(n).tap ?? throw new InvalidOperationException(n + " cannot be tapped"));

		public void Type(int n, string text)
		{
			var y = Target(n).type ?? throw new InvalidOperationException(n + " cannot be typed into");
			Do(() => y(text));
		}

		public void Back() => Do(() =>
		{
			if (dialogs.Count == 0) Top?.OnBackPressed();
			else if (dialogs[^1].cancelable) dialogs[^1].Dismiss();
		});

		(Action tap, Action<string> type) Target(int n)
		{
			if (targets == null) Screen();
			return n > 0 && n <= targets.Count ? targets[n - 1] : throw new ArgumentOutOfRangeException(nameof(n), "no [" + n + "] on the screen");
		}

		public string Screen()
		{
			sb = new();
			targets = new();
			if (Top != null)
			{
				Line(0, "Activity: " + Top.GetType().Name);
				// While a dialog is open, the activity's views are listed without numbers, so only
				// the dialog can be tapped or typed into.
				mute = dialogs.Count > 0;
				Walk(Top.root, 0);
				mute = false;
			}
			if (dialogs.Count > 0)
			{
				var d = dialogs[^1];
				Line(0, "== " + d.title + " ==");
				if (!string.IsNullOrEmpty(d.message)) Line(0, Flat(d.message));
				if (d.view != null) Walk(d.view, 1);
				for (int i = 0; i < 3; i++)
				{
					var (text, h) = d.buttons[i];
					var which = -1 - i;
					if (text != null) Line(0, "button" + Quote(text), () =>
					{
						h?.Invoke(d, new DialogClickEventArgs(which));
						d.Dismiss();
					});
				}
			}
			while (seen < Toasts.Count) Line(0, "Toast: " + Toasts[seen++]);
			return sb.ToString();
		}

		static string Flat(string s) => s.Replace("\r", "").Replace('\n', ' ');
		static string Quote(string s) => string.IsNullOrEmpty(s) ? "" : " \"" + Flat(s) + "\"";

		void Line(int depth, string s, Action tap = null, Action<string> type = null)
		{
			sb.Append(' ', depth * 2);
			if (!mute && (tap != null || type != null))
			{
				targets.Add((tap, type));
				sb.Append('[').Append(targets.Count).Append("] ");
			}
			sb.Append(s).Append('\n');
		}

		static IEnumerable<View> All(View v) => v.Visibility != ViewStates.Visible ? Enumerable.Empty<View>()
			: (v is ViewGroup g ? g.kids.SelectMany(All) : Enumerable.Empty<View>()).Prepend(v);

		static string Texts(View v) => string.Join(" | ", All(v).OfType<TextView>().Select(t => Flat(t.Text)).Where(t => t != ""));
		static Action Clicker(View v)
		{
			var k = All(v).FirstOrDefault(k => k.Clickable && k.Enabled);
			return k == null ? null : k.DoClick;
		}

		void Walk(View v, int d)
		{
			if (v.Visibility != ViewStates.Visible) return;
			var tap = v.Enabled && (v is Button || v is CheckedTextView || v.Clickable);
			var type = v.Enabled && (v is EditText || v is TimePicker || v is DatePicker);
			var s = v.kind ?? v.GetType().Name;
			if (idNames.TryGetValue(v.Id, out var n)) s += " #" + n;
			s += Quote(v is TextView t ? t.Text : v is TimePicker tp ? $"{tp.Hour:00}:{tp.Minute:00}" : v is DatePicker dp ? dp.DateTime.ToString("yyyy-MM-dd") : null);
			if (v is CheckedTextView c) s += c.Checked ? " [x]" : " [ ]";
			if (!v.Enabled) s += " (disabled)";
			if (v.GetType() != typeof(ViewGroup) && v.GetType() != typeof(View) || v.Id != 0 || tap)
				Line(d++, s, tap ? v.DoClick : null, type ? x => Enter(v, x) : null);
			if (v is ExpandableListView e)
			{
				for (int g = 0; e.x != null && g < e.x.GroupCount; g++)
				{
					var gp = g;
					var open = e.IsGroupExpanded(g);
					Line(d, "group: " + Texts(e.x.GetGroupView(g, open, null, e)), () =>
					{
						if (e.IsGroupExpanded(gp)) e.CollapseGroup(gp); else e.ExpandGroup(gp);
					});
					for (int k = 0, m = open ? e.x.GetChildrenCount(g) : 0; k < m; k++)
					{
						var cv = e.x.GetChildView(g, k, k == m - 1, null, e);
						Line(d + 1, "child: " + Texts(cv), Clicker(cv) ?? (() => { }));
					}
				}
			}
			else if (v is AdapterView l)
			{
				for (int i = 0; l.a != null && i < l.a.Count; i++)
				{
					var row = l.a.GetView(i, null, l);
					var p = i;
					if (l is Spinner sp) Line(d, (sp.SelectedItemPosition == i ? "* " : "") + "row: " + Texts(row), () => sp.Select(p));
					else Line(d, "row: " + Texts(row), Clicker(row) ?? (() => l.Clicked(row, p)));
				}
			}
			else if (v is ViewGroup vg) foreach (var k in vg.kids.ToList()) Walk(k, d);
		}

		static void Enter(View v, string s)
		{
			if (v is TimePicker t)
			{
				var p = s.Split(':');
				t.Hour = int.Parse(p[0]);
				t.Minute = int.Parse(p[1]);
			}
			else if (v is DatePicker d) d.DateTime = DateTime.ParseExact(s, "yyyy-MM-dd", CultureInfo.InvariantCulture);
			else ((TextView)v).Text = s;
		}

		public static void Run(Type launcherActivity, string dataRoot, TextReader input, TextWriter output)
		{
			Host h;
			try
			{
				h = Start(launcherActivity, dataRoot);
			}
			catch (Exception e)
			{
				output.WriteLine("Erreur: " + e.GetBaseException().Message);
				return;
			}
			while (!h.Finished)
			{
				output.Write(h.Screen() + "> ");
				output.Flush();
				var line = input.ReadLine();
				if (line == null) break;
				var a = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
				try
				{
					switch (a.FirstOrDefault())
					{
						case "quit": return;
						case "back": h.Back(); break;
						case "tap": h.Tap(int.Parse(a[1])); break;
						case "type": h.Type(int.Parse(a[1]), a.Length > 2 ? a[2] : ""); break;
						case "gps": h.Gps(double.Parse(a[1], CultureInfo.InvariantCulture), double.Parse(a[2], CultureInfo.InvariantCulture)); break;
						default: output.WriteLine("Commandes: tap N | type N TEXTE | back | gps LAT LNG | quit"); break;
					}
				}
				catch (Exception e)
				{
					output.WriteLine("Erreur: " + e.GetBaseException().GetType().Name + ": " + e.GetBaseException().Message);
				}
			}
		}
	}
}
