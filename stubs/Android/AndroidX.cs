// Stand-in for the AndroidX Fragment, AppCompat and Core bindings (Xamarin.Android cannot run here): only the members the app calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Views;
using StandIn;

namespace AndroidX.Fragment.App
{
	public class Fragment : Java.Lang.Object
	{
		public Bundle Arguments { get; set; }
		public FragmentActivity Activity { get; internal set; }
		public Context Context => Activity;
		public View View { get; internal set; }
		public bool IsHidden { get; internal set; }
		public virtual void OnCreate(Bundle savedInstanceState) { }
		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
		public virtual void OnHiddenChanged(bool hidden) { }
		public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) { }

		/// <summary>
		/// Unlike Android, intents other than image capture never send a result back; for image
		/// capture no camera runs: a fixed small image goes to the ExtraOutput file and
		/// OnActivityResult gets Ok with null data.
		/// </summary>
		public void StartActivityForResult(Intent intent, int requestCode)
		{
			if (intent.Action != MediaStore.ActionImageCapture)
			{
				Activity.StartActivity(intent);
				return;
			}
			System.IO.File.WriteAllBytes(((Android.Net.Uri)intent.x[MediaStore.ExtraOutput]).file, Convert.FromBase64String(
				"/9j/2wBDAAEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQH/wAALCAABAAEBAREA/8QAFAABAAAAAAAAAAAAAAAAAAAAAP/EABQQAQAAAAAAAAAAAAAAAAAAAAD/2gAIAQEAAD8AP//Z"));
			Host.Post(() => OnActivityResult(requestCode, (int)Result.Ok, null));
		}

		internal void SetHidden(bool hidden)
		{
			if (IsHidden == hidden) return;
			IsHidden = hidden;
			if (View != null) View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
			OnHiddenChanged(hidden);
		}
	}

	public class FragmentActivity : Activity
	{
		FragmentManager fm;
		public FragmentManager SupportFragmentManager => fm ??= new FragmentManager(this);
		internal override void Created() => fm?.AttachRestored();
	}

	public class FragmentManager : Java.Lang.Object
	{
		internal readonly FragmentActivity a;
		internal readonly List<(int container, Fragment fragment, string tag)> added = new();
		internal FragmentManager(FragmentActivity a) => this.a = a;
		public FragmentTransaction BeginTransaction() => new(this);
		public Fragment FindFragmentById(int id) => added.LastOrDefault(f => f.container == id).fragment;
		public Fragment FindFragmentByTag(string tag) => added.LastOrDefault(f => f.tag == tag).fragment;

		/// <summary>What the system does to the fragments of a re-created activity: each is made again through its constructor without arguments, and given back its arguments and hidden state.</summary>
		internal void Restore(FragmentManager old)
		{
			foreach (var (c, f, tag) in old.added)
			{
				var n = (Fragment)Activator.CreateInstance(f.GetType());
				n.Arguments = f.Arguments;
				n.IsHidden = f.IsHidden;
				added.Add((c, n, tag));
			}
		}

		internal void AttachRestored() => added.FindAll(f => f.fragment.Activity == null).ForEach(f => Attach(f.container, f.fragment));

		internal void Attach(int containerViewId, Fragment fragment)
		{
			var c = a.FindViewById<ViewGroup>(containerViewId);
			fragment.Activity = a;
			fragment.OnCreate(null);
			fragment.View = fragment.OnCreateView(LayoutInflater.From(a), c, null);
			if (fragment.View == null) return;
			c.AddView(fragment.View);
			if (fragment.IsHidden) fragment.View.Visibility = ViewStates.Gone;
		}
	}

	public class FragmentTransaction : Java.Lang.Object
	{
		readonly FragmentManager m;
		readonly List<Action> ops = new();
		internal FragmentTransaction(FragmentManager m) => this.m = m;

		FragmentTransaction Op(Action a)
		{
			ops.Add(a);
			return this;
		}

		public FragmentTransaction Hide(Fragment fragment) => Op(() => fragment.SetHidden(true));
		public FragmentTransaction Show(Fragment fragment) => Op(() => fragment.SetHidden(false));

		public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag = null) => Op(() =>
		{
			m.added.Add((containerViewId, fragment, tag));
			m.Attach(containerViewId, fragment);
		});

		/// <summary>
		/// Runs all queued steps at once, in order; Android commits asynchronously on the main
		/// thread.
		/// </summary>
		public int Commit()
		{
			m.AttachRestored();
			ops.ForEach(o => o());
			return 0;
		}
	}
}

namespace AndroidX.AppCompat.App
{
	public class AppCompatActivity : Fragment.App.FragmentActivity { }
}

namespace AndroidX.Core.Content
{
	public static class FileProvider
	{
		public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
		{
			XNamespace a = "http://schemas.android.com/apk/res/android";
			var m = XDocument.Load(Host.Current.app.GetManifestResourceStream("AndroidManifest.xml"));
			if (!m.Descendants("provider").Any(p => ((string)p.Attribute(a + "authorities") ?? "").Split(';').Contains(authority)))
				throw new Java.Lang.IllegalArgumentException("Couldn't find meta-data for provider with authority " + authority);
			// The path is always /files/ plus the file name, and the folder is not checked against
			// configured paths as a real FileProvider does.
			return new Android.Net.Uri("content://" + authority + "/files/" + file.Name) { file = file.AbsolutePath };
		}
	}
}
