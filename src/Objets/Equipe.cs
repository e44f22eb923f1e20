// Team with its leader and agents (JSON texts).
using System.Collections.Generic;
using Newtonsoft.Json;
using SQLite;

namespace Volcan
{
	/// <summary>
	/// Table of teams; when read with Newtonsoft.Json, leader and agents keep the server's JSON for
	/// those fields as compact text, whatever its shape.
	/// </summary>
	public class Equipe
	{
		[PrimaryKey] public int id { get; set; }
		public string name { get; set; }
		public int? leader_id { get; set; }
		[JsonConverter(typeof(RawJson))] public string leader { get; set; }
		[JsonConverter(typeof(RawJson))] public string agents { get; set; }

		public Equipe() { }
		public Equipe(int id) => Db.Load(this, id);

		public void Truncate() => Db.Truncate<Equipe>();
		public void Save() => Db.Save(this);
		public List<Equipe> GetListe() => Db.All<Equipe>();
	}
}
