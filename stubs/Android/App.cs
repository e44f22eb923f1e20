// Stand-in for Android.App of Mono.Android (Xamarin.Android cannot run here): only the members the app calls.
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using StandIn;

namespace Android.App
{
	public enum Result { Canceled = 0, Ok = -1 }

	public class Application : Context
	{
		public static Context Context { get; internal set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
		public string Theme { get; set; }
	}

	public class Activity : Context
	{
		internal readonly ViewGroup root = new();
		public Activity() => root.Context = this;
		public Intent Intent { get; set; }
		protected virtual void OnCreate(Bundle savedInstanceState) { }
		protected virtual void OnResume() { }
		public virtual void OnBackPressed() => Finish();
		public virtual void OnWindowFocusChanged(bool hasFocus) { }
		/// <summary>
		/// Removes the activity at once; Android finishes asynchronously and calls onPause and
		/// onDestroy.
		/// </summary>
		public void Finish() => Host.Current.Close(this);
		public T FindViewById<T>(int id) where T : View => root.FindViewById<T>(id);

		public void SetContentView(int layoutResID)
		{
			root.RemoveAllViews();
			LayoutInflater.From(this).Inflate(layoutResID, root, true);
		}

		internal void Create(Bundle savedInstanceState = null)
		{
			OnCreate(savedInstanceState);
			Created();
			// Only OnCreate and, for the top activity, OnResume run here; no OnStart, OnPause or
			// OnStop is ever called, so a covered activity is never paused.
			if (Host.Current.Top == this) Resume();
		}

		internal virtual void Created() { }

		internal void Resume()
		{
			OnResume();
			OnWindowFocusChanged(true);
		}
	}

	public class AlertDialog : Java.Lang.Object
	{
		internal string title, message;
		internal View view;
		internal bool cancelable = true;
		internal Context owner;
		internal (string text, EventHandler<DialogClickEventArgs> h)[] buttons = new (string, EventHandler<DialogClickEventArgs>)[3];

		public void Dismiss()
		{
			if (Host.Current.dialogs.Remove(this) && Host.Current.dialogs.Count == 0) Host.Current.Top?.OnWindowFocusChanged(true);
		}

		public class Builder : Java.Lang.Object
		{
			readonly AlertDialog d = new();
			public Builder(Context context) => d.owner = context;

			Builder B(Action a)
			{
				a();
				return this;
			}

			public Builder SetTitle(string title) => B(() => d.title = title);
			public Builder SetMessage(string message) => B(() => d.message = message);
			public Builder SetCancelable(bool cancelable) => B(() => d.cancelable = cancelable);
			public Builder SetView(View view) => B(() => d.view = view);
			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => B(() => d.buttons[0] = (text, handler));
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => B(() => d.buttons[1] = (text, handler));
			public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => B(() => d.buttons[2] = (text, handler));

			public AlertDialog Show()
			{
				var n = (AlertDialog)d.MemberwiseClone();
				n.buttons = n.buttons[..];
				Host.Current.dialogs.Add(n);
				return n;
			}
		}
	}
}
