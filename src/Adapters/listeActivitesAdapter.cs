/*
 * Shows each Activite as a row titled by its name, with its id as the row id and an empty detail
 * line.
 */
using System.Collections.Generic;
using Android.Content;

namespace Volcan
{
    public class listeActivitesAdapter : listeRowAdapter<Activite>
    {
        public listeActivitesAdapter(Context context, List<Activite> activites) : base(context, activites) { }

        protected override long Id(Activite item) => item.id;

        protected override string Title(Activite item) => item.name;
    }
}
