/*
 * Shows each Equipe as a row titled by its name, with its id as row id and no detail.
 */
using System.Collections.Generic;
using Android.Content;

namespace Volcan.Adapters
{
    public class listeEquipesAdapter : listeRowAdapter<Equipe>
    {
        public listeEquipesAdapter(Context context, List<Equipe> equipes) : base(context, equipes) { }

        protected override long Id(Equipe item) => item.id;

        protected override string Title(Equipe item) => item.name;
    }
}
