// Stand-in for Android.OS, Android.Content, Android.Net, Android.Provider and other small parts of Mono.Android (Xamarin.Android cannot run here): only the members the app calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using Android.Content.PM;
using Android.Views;
using Android.Telephony;
using StandIn;

namespace Android.OS
{
	public class Bundle : Java.Lang.Object
	{
		readonly Dictionary<string, object> d = new();
		public void PutInt(string key, int value) => d[key] = value;
		public void PutString(string key, string value) => d[key] = value;
		/// <summary>
		/// A value of another type throws InvalidCastException here, where Android logs a warning
		/// and returns the default.
		/// </summary>
		public int GetInt(string key, int defaultValue = 0) => d.TryGetValue(key, out var v) ? (int)v : defaultValue;
		public string GetString(string key) => d.TryGetValue(key, out var v) ? (string)v : null;
	}

	public enum BuildVersionCodes { O = 26, Q = 29 }

	public static class Build
	{
		public static string GetSerial() => throw new Java.Lang.SecurityException("getSerial: The user does not meet the requirements to access device identifiers.");

		public static class VERSION
		{
			/// <summary>
			/// Always API 29 in this stub.
			/// </summary>
			public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
		}
	}

	public static class Environment
	{
		public static string DirectoryPictures => "Pictures";
	}
}

namespace Android.Content
{
	public enum FileCreationMode { Private }

	[Flags]
	public enum ActivityFlags { NewTask = 0x10000000 }

	public class Context : Java.Lang.Object
	{
		public const string LayoutInflaterService = "layout_inflater", TelephonyService = "phone";

		static string Dir(string p)
		{
			var d = Path.Combine(Host.Current.root, p);
			Directory.CreateDirectory(d);
			return d;
		}

		public Java.IO.File FilesDir => new(Dir("files"));
		public Java.IO.File GetExternalFilesDir(string type) => new(Dir(Path.Combine("external", type ?? "")));
		public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => new Prefs(Path.Combine(Dir("shared_prefs"), name + ".json"));
		public ContentResolver ContentResolver => new();
		public PackageManager PackageManager => new();
		public Context ApplicationContext => Android.App.Application.Context;
		public void StartActivity(Intent intent) => Host.Current.Launch(intent);

		public Java.Lang.Object GetSystemService(string name) =>
			name == LayoutInflaterService ? LayoutInflater.From(this) : name == TelephonyService ? new TelephonyManager() : null;
	}

	public class ContentResolver : Java.Lang.Object { }

	public interface ISharedPreferences
	{
		bool Contains(string key);
		string GetString(string key, string defValue);
		bool GetBoolean(string key, bool defValue);
		int GetInt(string key, int defValue);
		ISharedPreferencesEditor Edit();
	}

	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutString(string key, string value);
		ISharedPreferencesEditor PutBoolean(string key, bool value);
		ISharedPreferencesEditor PutInt(string key, int value);
		bool Commit();
	}

	class Prefs : ISharedPreferences, ISharedPreferencesEditor
	{
		readonly string f;
		readonly Dictionary<string, string> d;

		public Prefs(string f)
		{
			this.f = f;
			d = File.Exists(f) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(f)) : new();
		}

		public bool Contains(string key) => d.ContainsKey(key);
		public string GetString(string key, string defValue) => d.GetValueOrDefault(key, defValue);
		public bool GetBoolean(string key, bool defValue) => d.TryGetValue(key, out var v) ? bool.Parse(v) : defValue;
		public int GetInt(string key, int defValue) => d.TryGetValue(key, out var v) ? int.Parse(v, CultureInfo.InvariantCulture) : defValue;
		/// <summary>
		/// Edit returns the same object, so Put calls change what Get calls see before Commit;
		/// Android keeps edits apart until commit or apply.
		/// </summary>
		public ISharedPreferencesEditor Edit() => this;

		public ISharedPreferencesEditor PutString(string key, string value)
		{
			if (value == null) d.Remove(key); else d[key] = value;
			return this;
		}

		public ISharedPreferencesEditor PutBoolean(string key, bool value) => PutString(key, value.ToString());
		public ISharedPreferencesEditor PutInt(string key, int value) => PutString(key, value.ToString(CultureInfo.InvariantCulture));

		public bool Commit()
		{
			File.WriteAllText(f, JsonSerializer.Serialize(d));
			return true;
		}
	}

	public class Intent : Java.Lang.Object
	{
		internal Type cls;
		internal readonly Dictionary<string, object> x = new();
		public Intent(string action) => Action = action;
		public Intent(Context packageContext, Type type) => cls = type;
		public string Action { get; set; }

		Intent P(string name, object value)
		{
			x[name] = value;
			return this;
		}

		public Intent PutExtra(string name, int value) => P(name, value);
		public Intent PutExtra(string name, double value) => P(name, value);
		public Intent PutExtra(string name, Android.Net.Uri value) => P(name, value);
		public int GetIntExtra(string name, int defaultValue) => x.TryGetValue(name, out var v) ? (int)v : defaultValue;
		/// <summary>
		/// Flags are ignored here, unlike Android.
		/// </summary>
		public Intent AddFlags(ActivityFlags flags) => this;
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which) => Which = which;
		public int Which { get; }
	}
}

namespace Android.Content.PM
{
	public enum PackageInfoFlags { MatchDefaultOnly = 65536 }

	public class ResolveInfo : Java.Lang.Object { }

	public class PackageManager : Java.Lang.Object
	{
		/// <summary>
		/// Only the image-capture action finds an activity; any other intent gets an empty list.
		/// </summary>
		public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags) =>
			intent.Action == Android.Provider.MediaStore.ActionImageCapture ? new List<ResolveInfo> { new() } : new List<ResolveInfo>();
	}
}

namespace Android.Net
{
	public class Uri : Java.Lang.Object
	{
		readonly string s;
		internal string file;
		internal Uri(string s) => this.s = s;
		public override string ToString() => s;
	}
}

namespace Android.Provider
{
	public static class MediaStore
	{
		public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE", ExtraOutput = "output", ExtraSizeLimit = "android.intent.extra.sizeLimit";
	}

	public static class Settings
	{
		public static class Secure
		{
			public static string GetString(Android.Content.ContentResolver resolver, string name)
			{
				// android_id is a random value made once per data folder and kept in a file; any
				// other name gives null.
				var f = Path.Combine(Host.Current.root, "android_id");
				if (!File.Exists(f)) File.WriteAllText(f, Random.Shared.NextInt64().ToString("x16"));
				return name == "android_id" ? File.ReadAllText(f) : null;
			}
		}
	}
}

namespace Android.Telephony
{
	public class TelephonyManager : Java.Lang.Object
	{
		public string GetImei(int slotIndex) => throw new Java.Lang.SecurityException("getImeiForSlot: The user does not meet the requirements to access device identifiers.");
		public string GetDeviceId(int slotIndex) => GetImei(slotIndex);
	}
}

namespace Android.Graphics
{
	[Flags]
	public enum PaintFlags { UnderlineText = 8 }
}

namespace Android.Text
{
	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs(IEnumerable<char> text) => Text = text;
		public IEnumerable<char> Text { get; }
	}
}
