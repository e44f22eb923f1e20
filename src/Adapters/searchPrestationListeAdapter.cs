/*
 * Shows Prestation search results titled "code - name". The detail is the unit and the sale price
 * to two decimals, for example a price of 12.5 is shown as 12.50 in brackets.
 */
using System.Collections.Generic;
using Android.Content;

namespace Volcan
{
    public class searchPrestationListeAdapter : listeRowAdapter<Prestation>
    {
        public searchPrestationListeAdapter(Context context, List<Prestation> prestations) : base(context, prestations) { }

        protected override long Id(Prestation item) => item.id;

        protected override string Title(Prestation item) => item.code + " - " + item.name;

        protected override string Detail(Prestation item) => string.Format("{0} ({1:0.00})", item.unit, item.prix_vente);
    }
}
