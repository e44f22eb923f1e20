// Data helpers: one SQLite connection per operation on volcan.db3 and the raw JSON text converter.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SQLite;

namespace Volcan
{
	public static class Db
	{
		public static SQLiteConnection Open<T>()
		{
			// Each call opens the file and creates T's table if it is missing, so no setup step is
			// needed before first use.
			var c = new SQLiteConnection(System.IO.Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "volcan.db3"));
			c.CreateTable<T>();
			return c;
		}

		public static void Load<T>(T o, int id) where T : new()
		{
			using var c = Open<T>();
			var r = c.Find<T>(id);
			// Copies every mapped column from the found row into the caller's object; when no row
			// has that id, the object is left as it was.
			if (r != null) foreach (var col in c.GetMapping<T>().Columns) col.SetValue(o, col.GetValue(r));
		}

		public static List<T> All<T>() where T : new() { using var c = Open<T>(); return c.Table<T>().ToList(); }
		public static void Truncate<T>() { using var c = Open<T>(); c.DeleteAll<T>(); }
		public static void Save<T>(T o) { using var c = Open<T>(); c.InsertOrReplace(o); }
		/// <summary>
		/// id 0 means the object is not stored yet, so it is inserted; any other id updates the row
		/// with that key.
		/// </summary>
		public static void InsertOrUpdate<T>(T o, int id) { using var c = Open<T>(); if (id == 0) c.Insert(o); else c.Update(o); }
		/// <summary>
		/// All rows are written in one transaction, so a failure leaves none of them written.
		/// </summary>
		public static void SaveAll<T>(List<T> l) { using var c = Open<T>(); c.RunInTransaction(() => { foreach (var o in l) c.InsertOrReplace(o); }); }
		public static void Delete<T>(T o) { using var c = Open<T>(); c.Delete(o); }
		public static List<int> ChildsDeep(int id, IEnumerable<(int id, int? parent_id)> tree)
		{
			var ids = new List<int> { id };
			// The ids list grows while it is being scanned, so each child found is later scanned
			// for its own children.
			for (int i = 0; i < ids.Count; i++) ids.AddRange(tree.Where(c => c.parent_id == ids[i]).Select(c => c.id));
			return ids;
		}

		/// <summary>
		/// An empty or null text matches everything; a null s matches nothing, since null &gt;= 0
		/// is false.
		/// </summary>
		public static bool Has(string s, string text) => string.IsNullOrEmpty(text) || s?.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
	}

	public class RawJson : JsonConverter
	{
		public override bool CanConvert(Type t) => t == typeof(string);
		/// <summary>
		/// Keeps any JSON value, objects and arrays included, as its compact JSON text; a JSON null
		/// stays null.
		/// </summary>
		public override object ReadJson(JsonReader r, Type t, object v, JsonSerializer s) => r.TokenType == JsonToken.Null ? null : JToken.Load(r).ToString(Formatting.None);
		public override void WriteJson(JsonWriter w, object v, JsonSerializer s) => w.WriteRawValue((string)v);
	}
}
