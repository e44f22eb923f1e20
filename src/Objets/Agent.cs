// Agent (worker) from the server.
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace Volcan
{
	/// <summary>
	/// Local table of agents keyed by server id; Agent(int) copies in the matching row, or leaves
	/// every field at its default when none exists.
	/// </summary>
	public class Agent
	{
		[PrimaryKey] public int id { get; set; }
		public string matricule { get; set; }
		public string last_name { get; set; }
		public string first_name { get; set; }

		public Agent() { }
		public Agent(int id) => Db.Load(this, id);

		public void Truncate() => Db.Truncate<Agent>();
		public void Save() => Db.Save(this);
		public List<Agent> GetListe() => Db.All<Agent>().OrderBy(a => a.last_name).ToList();
	}
}
