// Category of parts, in a tree by parent_id.
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace Volcan
{
	/// <summary>
	/// Table of part categories; a null parent_id means the category has no parent.
	/// </summary>
	public class CatPiece
	{
		[PrimaryKey] public int id { get; set; }
		public string name { get; set; }
		public int? parent_id { get; set; }

		public CatPiece() { }
		public CatPiece(int id) => Db.Load(this, id);

		public void Truncate() => Db.Truncate<CatPiece>();
		public void Save() => Db.Save(this);
		public List<CatPiece> GetListe() => Db.All<CatPiece>();

		/// <summary>
		/// Returns the ids of this category and all its descendants, itself first; for example 1
		/// with children 2 and 3 gives [1, 2, 3].
		/// </summary>
		public List<int> GetChildsDeep() => Db.ChildsDeep(id, GetListe().Select(c => (c.id, c.parent_id)));
	}
}
