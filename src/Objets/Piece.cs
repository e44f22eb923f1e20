// Part (material) that can be used on a work.
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace Volcan
{
	public class Piece
	{
		[PrimaryKey] public int id { get; set; }
		public string code { get; set; }
		public string name { get; set; }
		public string unit { get; set; }
		public int cat_piece_id { get; set; }

		public Piece() { }
		public Piece(int id) => Db.Load(this, id);

		public void Truncate() => Db.Truncate<Piece>();
		public void SaveAll(List<Piece> l) => Db.SaveAll(l);

		public List<Piece> GetListe(List<int> categoryIds, string text)
		{
			using var c = Db.Open<Piece>();
			// The category filter runs in SQLite; ToList then loads those rows so the text test,
			// an app method SQLite cannot translate, runs in memory and keeps a part whose name or
			// code matches. An empty categoryIds gives an empty list.
			return c.Table<Piece>().Where(p => categoryIds.Contains(p.cat_piece_id)).ToList().Where(p => Db.Has(p.name, text) || Db.Has(p.code, text)).ToList();
		}
	}
}
