// Activity (group of works), saved with its works.
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace Volcan
{
	/// <summary>
	/// Local table of activities keyed by server id; Activite(int) copies in the matching row, or
	/// leaves the object empty when there is none.
	/// </summary>
	public class Activite
	{
		[PrimaryKey] public int id { get; set; }
		public string name { get; set; }

		public Activite() { }
		public Activite(int id) => Db.Load(this, id);

		public void Truncate() => Db.Truncate<Activite>();
		public void Save() => Db.Save(this);
		public List<Activite> GetListe() => Db.All<Activite>().OrderBy(a => a.name).ToList();
	}
}
