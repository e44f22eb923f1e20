// Path from the server.
using System.Collections.Generic;
using SQLite;

namespace Volcan.Objets
{
	public class Path
	{
		[PrimaryKey] public int id { get; set; }
		public string name { get; set; }

		public Path() { }
		public Path(int id) => Db.Load(this, id);

		public void Truncate() => Db.Truncate<Path>();
		/// <summary>
		/// Acts on the given list, not on this instance, which only serves as a handle for the
		/// call.
		/// </summary>
		public void SaveAll(List<Path> l) => Db.SaveAll(l);
	}
}
