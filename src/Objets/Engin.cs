// Machine (vehicle) with its last known direction from the device.
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace Volcan
{
	/// <summary>
	/// Table of machines keyed by server id; GetListe sorts them by code.
	/// </summary>
	public class Engin
	{
		[PrimaryKey] public int id { get; set; }
		public string code { get; set; }
		public string name { get; set; }
		public string plate_number { get; set; }
		public string type { get; set; }
		public bool geolocated { get; set; }
		public double lat { get; set; }
		public double lng { get; set; }
		/// <summary>
		/// distance stays 0 until a direction is computed; the engin search list shows distance and
		/// fleche only when distance is above 0.
		/// </summary>
		public double distance { get; set; }
		public DateTime? dt_tracker { get; set; }
		public int fleche { get; set; }

		public Engin() { }
		public Engin(int id) => Db.Load(this, id);

		public void Truncate() => Db.Truncate<Engin>();
		public void Save() => Db.Save(this);
		public List<Engin> GetListe() => Db.All<Engin>().OrderBy(e => e.code).ToList();
	}
}
