// Local photo of an intervention ("AV" before, "AP" after); synchro marks it ready to send.
using System.Collections.Generic;
using SQLite;

namespace Volcan
{
	public class Photo
	{
		/// <summary>
		/// The database picks the id, so a new Photo holds 0 until it is saved.
		/// </summary>
		[PrimaryKey, AutoIncrement] public int id { get; set; }
		public int intervention_id { get; set; }
		public string type { get; set; }
		public string desc { get; set; }
		public string path { get; set; }
		public bool synchro { get; set; }

		public Photo() { }
		public Photo(int id) => Db.Load(this, id);

		public void Delete() => Db.Delete(this);

		public void Save() => Db.InsertOrUpdate(this, id);

		public List<Photo> GetListe(int intervention_id, string type)
		{
			using var c = Db.Open<Photo>();
			// Only photos not yet marked synchro, so once a photo is marked for sending it leaves
			// this list and shows up in GetSynchro instead.
			return c.Table<Photo>().Where(p => p.intervention_id == intervention_id && p.type == type && p.synchro == false).ToList();
		}

		public List<Photo> GetSynchro()
		{
			using var c = Db.Open<Photo>();
			return c.Table<Photo>().Where(p => p.synchro == true).ToList();
		}
	}
}
