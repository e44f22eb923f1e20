using System.Collections.Generic;
using Android.Content;

namespace Volcan
{
    /// <summary>
    /// Without a category: a first row "Choisir une catégorie" (id 0) then the root categories.
    /// With one: the category itself, then its sub-categories.
    /// </summary>
    public class listeCatPieceAdapter : listeRowAdapter<CatPiece>
    {
        public listeCatPieceAdapter(Context context, CatPiece catPiece) : base(context, Liste(catPiece)) { }

        private static List<CatPiece> Liste(CatPiece catPiece)
        {
            List<CatPiece> liste = new List<CatPiece> { catPiece ?? new CatPiece { name = "Choisir une catégorie" } };
            liste.AddRange(new CatPiece().GetListe().FindAll(c => (c.parent_id ?? 0) == liste[0].id));
            return liste;
        }

        protected override long Id(CatPiece item) => item.id;

        protected override string Title(CatPiece item) => item.name;
    }
}
