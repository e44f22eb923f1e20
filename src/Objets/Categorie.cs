// Category of services, in a tree by parent_id.
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace Volcan
{
	/// <summary>
	/// Table of service categories; a null parent_id means the category has no parent.
	/// </summary>
	public class Categorie
	{
		[PrimaryKey] public int id { get; set; }
		public string name { get; set; }
		public int? parent_id { get; set; }

		public Categorie() { }
		public Categorie(int id) => Db.Load(this, id);

		public void Truncate() => Db.Truncate<Categorie>();
		public void Save() => Db.Save(this);
		public List<Categorie> GetListe() => Db.All<Categorie>();

		/// <summary>
		/// Returns the ids of this category and every descendant, breadth first; for example 5,
		/// with child 6 whose own child is 7, gives [5, 6, 7].
		/// </summary>
		public List<int> GetChildsDeep() => Db.ChildsDeep(id, GetListe().Select(c => (c.id, c.parent_id)));
	}
}
