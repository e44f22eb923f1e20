// Stand-in for Android.Views of Mono.Android (Xamarin.Android cannot run here): only the members the app calls; the inflater reads the app's embedded layout XML.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Widget;
using StandIn;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

	public class View : Java.Lang.Object
	{
		internal string kind;
		public int Id { get; set; }
		public ViewStates Visibility { get; set; }
		public bool Enabled { get; set; } = true;
		public Context Context { get; internal set; }
		public event EventHandler Click;
		internal bool Clickable => Click != null;
		internal void DoClick() { if (Enabled) Click?.Invoke(this, EventArgs.Empty); }
		public T FindViewById<T>(int id) where T : View => (T)Find(id);
		internal virtual View Find(int id) => Id == id ? this : null;
	}

	public class ViewGroup : View
	{
		internal readonly List<View> kids = new();
		public void RemoveAllViews() => kids.Clear();

		public void AddView(View child) => kids.Add(child);

		internal override View Find(int id) => base.Find(id) ?? kids.Select(k => k.Find(id)).FirstOrDefault(v => v != null);
	}

	public class LayoutInflater : Java.Lang.Object
	{
		static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
		readonly Context c;
		LayoutInflater(Context c) => this.c = c;
		public static LayoutInflater From(Context context) => new(context);
		public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			var h = Host.Current;
			var v = Build(XDocument.Load(h.app.GetManifestResourceStream("layout/" + h.layouts[resource] + ".xml")).Root);
			if (root == null || !attachToRoot) return v;
			root.AddView(v);
			return root;
		}

		View Build(XElement e)
		{
			var tag = e.Name.LocalName.Split('.')[^1];
			var t = typeof(View).Assembly.GetType("Android.Widget." + tag);
			// A tag with no matching class here becomes a plain ViewGroup, where Android's
			// inflater throws InflateException.
			var v = t != null && t.IsSubclassOf(typeof(View)) ? (View)Activator.CreateInstance(t) : tag == "View" ? new View() : new ViewGroup();
			v.kind = tag;
			v.Context = c;
			// Only the id, text and visibility attributes are read, and every other layout
			// attribute is ignored; an id name missing from Host.Current.ids gives 0.
			var id = (string)e.Attribute(A + "id");
			if (id != null) v.Id = Host.Current.ids.GetValueOrDefault(id[(id.IndexOf('/') + 1)..]);
			if (v is TextView tv) tv.Text = (string)e.Attribute(A + "text");
			var vis = (string)e.Attribute(A + "visibility");
			v.Visibility = vis == "gone" ? ViewStates.Gone : vis == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
			foreach (var k in e.Elements()) ((ViewGroup)v).AddView(Build(k));
			return v;
		}
	}
}
