/*
 * Static file and folder shared between taking a photo and handling its result.
 */
using Android.Content;

namespace Volcan
{
	public static class App
	{
		public static Java.IO.File _file;
		public static Java.IO.File _dir;
	}
}
