// Service that can be done on a work, with its price.
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace Volcan
{
	public class Prestation
	{
		[PrimaryKey] public int id { get; set; }
		public string code { get; set; }
		public string name { get; set; }
		public string unit { get; set; }
		public double prix_vente { get; set; }
		public int categorie_id { get; set; }

		public Prestation() { }
		public Prestation(int id) => Db.Load(this, id);

		public void Truncate() => Db.Truncate<Prestation>();
		public void SaveAll(List<Prestation> l) => Db.SaveAll(l);

		public List<Prestation> GetListe(List<int> categoryIds, string text)
		{
			using var c = Db.Open<Prestation>();
			// Same two steps as Piece.GetListe: categorie_id is filtered in the query, then Db.Has
			// checks name and code in memory on the loaded rows, keeping a service if either
			// matches.
			return c.Table<Prestation>().Where(p => categoryIds.Contains(p.categorie_id)).ToList().Where(p => Db.Has(p.name, text) || Db.Has(p.code, text)).ToList();
		}
	}
}
