// Stand-in for the Java.* bindings of Mono.Android (Xamarin.Android cannot run here): only the members the app calls.
using System;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Java.Lang
{
	public class Object : IDisposable
	{
		public virtual void Dispose() { }
	}

	public sealed class Boolean : Object
	{
		public static readonly Boolean True = new();
	}

	public class SecurityException : System.Exception
	{
		public SecurityException(string message) : base(message) { }
	}

	public class IllegalArgumentException : System.Exception
	{
		public IllegalArgumentException(string message) : base(message) { }
	}
}

namespace Java.IO
{
	public class File : Lang.Object
	{
		public File(string path) => Path = path;
		public File(File parent, string child) : this(parent.Path, child) { }
		public File(string parent, string child) : this(System.IO.Path.Combine(parent, child)) { }
		public string Path { get; }
		public string AbsolutePath => System.IO.Path.GetFullPath(Path);
		public string Name => System.IO.Path.GetFileName(Path);
		public bool Exists() => System.IO.File.Exists(Path) || System.IO.Directory.Exists(Path);

		public bool Mkdirs()
		{
			if (Exists()) return false;
			System.IO.Directory.CreateDirectory(Path);
			return true;
		}
	}
}

namespace Java.Net
{
	public class URL : Lang.Object
	{
		readonly System.Uri u;
		public URL(string spec) => u = new System.Uri(spec);
		public URLConnection OpenConnection() => new(u);
	}

	public class URLConnection : Lang.Object
	{
		readonly System.Uri u;
		readonly TcpClient c = new();
		internal URLConnection(System.Uri u) => this.u = u;

		public void Connect()
		{
			// Opens only a plain TCP socket to the host and port, throwing IOException after 10
			// seconds; for https the real connection also does the TLS handshake.
			if (!Task.Run(() => c.Connect(u.Host, u.Port)).Wait(10000)) throw new System.IO.IOException("connect timed out");
		}

		public override void Dispose() => c.Dispose();
	}
}
