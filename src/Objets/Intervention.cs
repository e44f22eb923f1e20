// Local intervention on a work, pushed to the server once closed.
using System;
using System.Collections.Generic;
using SQLite;

namespace Volcan
{
	/// <summary>
	/// Local record of one intervention. Its AutoIncrement id is separate from the work's
	/// schedule_id, and the step_ flags record which sections are done.
	/// </summary>
	public class Intervention
	{
		[PrimaryKey, AutoIncrement] public int id { get; set; }
		public int schedule_id { get; set; }
		public int team_id { get; set; }
		public int? team_leader_id { get; set; }
		public string chef_equipe { get; set; }
		public string agents { get; set; }
		public string engins { get; set; }
		public string parts { get; set; }
		public string services { get; set; }
		public DateTime? date_start { get; set; }
		public DateTime? date_end { get; set; }
		public DateTime equipe_arrivee { get; set; }
		public DateTime equipe_depart { get; set; }
		public TimeSpan equipe_trajet { get; set; }
		public double lat { get; set; }
		public double lng { get; set; }
		public bool step_start { get; set; }
		public bool step_photo_av { get; set; }
		public bool step_prestations { get; set; }
		public bool step_engins { get; set; }
		public bool step_position { get; set; }
		public bool step_equipe { get; set; }
		public bool step_pieces { get; set; }
		public bool step_photo_ap { get; set; }
		public bool step_end { get; set; }
		public bool solde_schedule { get; set; }
		public bool finished_work { get; set; }

		public Intervention() { }
		public Intervention(int id) => Db.Load(this, id);

		public void Delete() => Db.Delete(this);

		/// <summary>
		/// An intervention built with new Intervention() is inserted; one loaded by a non-zero id
		/// is updated.
		/// </summary>
		public void Save() => Db.InsertOrUpdate(this, id);

		public List<Intervention> GetListe()
		{
			using var c = Db.Open<Intervention>();
			// Only interventions marked step_end are listed.
			return c.Table<Intervention>().Where(i => i.step_end == true).ToList();
		}

		public Intervention GetBySchedule(int schedule_id)
		{
			using var c = Db.Open<Intervention>();
			// Returns null when the work has no intervention yet; when there are several, returns
			// the first one found.
			return c.Table<Intervention>().Where(i => i.schedule_id == schedule_id).FirstOrDefault();
		}

		public void UpdatePhoto(int serverId)
		{
			using var c = Db.Open<Photo>();
			// In one statement, points this intervention's unsynced photos at the server id and
			// marks them synced; photos already marked synchro = 1 are left untouched.
			c.Execute("UPDATE Photo SET intervention_id = ?, synchro = 1 WHERE intervention_id = ? AND synchro = 0", serverId, id);
		}
	}
}
