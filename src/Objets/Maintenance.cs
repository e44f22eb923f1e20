// Scheduled work of the team, from the server.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SQLite;

namespace Volcan
{
	public class Maintenance
	{
		[PrimaryKey] public int id { get; set; }
		public string name { get; set; }
		public int activite_id { get; set; }
		public string activite { get; set; }
		public DateTime? date_start { get; set; }
		public int? request_id { get; set; }
		public string request { get; set; }
		public string noeud { get; set; }
		public string description { get; set; }
		public int? team_id { get; set; }
		public int? team_leader_id { get; set; }
		/// <summary>
		/// These four properties stay strings, one text column each in the local table; the RawJson
		/// converter decides how they are read from and written to JSON.
		/// </summary>
		[JsonConverter(typeof(RawJson))] public string agents { get; set; }
		[JsonConverter(typeof(RawJson))] public string engins { get; set; }
		[JsonConverter(typeof(RawJson))] public string schedule_parts { get; set; }
		[JsonConverter(typeof(RawJson))] public string schedule_services { get; set; }

		public Maintenance() { }
		public Maintenance(int id) => Db.Load(this, id);

		public void Truncate() => Db.Truncate<Maintenance>();
		public void Delete() => Db.Delete(this);

		public void Save()
		{
			Db.Save(this);
			// Also writes an Activite made only from this maintenance's activite_id and activite
			// name, so each activity met on a maintenance gets its own local row.
			Db.Save(new Activite { id = activite_id, name = activite });
		}

		public List<Maintenance> GetListe(int activite_id)
		{
			using var c = Db.Open<Maintenance>();
			// ToList runs the query before the using block disposes the connection; the filter
			// uses the argument, not this instance's own activite_id.
			return c.Table<Maintenance>().Where(m => m.activite_id == activite_id).ToList();
		}
	}
}
