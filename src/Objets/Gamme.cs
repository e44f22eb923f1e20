// Gamme (range) from the server.
using System.Collections.Generic;
using SQLite;

namespace Volcan.Objets
{
	/// <summary>
	/// Table of ranges keyed by server id; SaveAll writes a whole list in one transaction and
	/// replaces rows that have the same id.
	/// </summary>
	public class Gamme
	{
		[PrimaryKey] public int id { get; set; }
		public string name { get; set; }

		public Gamme() { }
		public Gamme(int id) => Db.Load(this, id);

		public void Truncate() => Db.Truncate<Gamme>();
		public void SaveAll(List<Gamme> l) => Db.SaveAll(l);
	}
}
