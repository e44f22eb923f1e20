using System.Collections.Generic;
using Android.Content;

namespace Volcan
{
    /// <summary>
    /// Without a category: a first row "Choisir une catégorie" (id 0) then the root categories.
    /// With one: the category itself, then its sub-categories.
    /// </summary>
    public class listeCategorieAdapter : listeRowAdapter<Categorie>
    {
        public listeCategorieAdapter(Context context, Categorie categorie) : base(context, Liste(categorie)) { }

        private static List<Categorie> Liste(Categorie categorie)
        {
            List<Categorie> liste = new List<Categorie> { categorie ?? new Categorie { name = "Choisir une catégorie" } };
            liste.AddRange(new Categorie().GetListe().FindAll(c => (c.parent_id ?? 0) == liste[0].id));
            return liste;
        }

        protected override long Id(Categorie item) => item.id;

        protected override string Title(Categorie item) => item.name;
    }
}
