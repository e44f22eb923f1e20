/*
 * Shows the activities as a tappable list and passes the id of a tapped row to the hosting
 * MainActivity. The view is built once in OnCreateView. The list is refilled from local storage
 * each time the fragment is shown after being hidden, so it reflects data stored since.
 */
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Volcan.Objets;


using Android.Graphics;

using System.Json;

namespace Volcan
{
    public class FragmentListeActivites : AndroidX.Fragment.App.Fragment
    {
        private Synchro synchro;

        private ListView _lv;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            synchro = new Synchro();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflate the layout for this fragment
            View view = inflater.Inflate(Resource.Layout.fragment_liste_activites, container, false);
            _lv = view.FindViewById<ListView>(Resource.Id.liste_activites);
            _lv.ItemClick += _lv_ItemClick;

            return view;
        }

        /// <summary>
        /// The cast requires the fragment to be hosted by MainActivity. e.Id is the row id the
        /// adapter reports for the clicked row, cut to int.
        /// </summary>
        private void _lv_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            ((MainActivity)this.Activity).getActivite((int)e.Id);
        }

        public override void OnHiddenChanged(bool hidden)
        {
            base.OnHiddenChanged(hidden);

            // This only runs when hide/show changes the fragment's state, not when it is first
            // added. The list is therefore filled on a show that follows a hide.
            if (!hidden) // if the fragment is visible
            {
                Activite activites = new Activite();
                List<Activite> listeActivites = activites.GetListe();

                listeActivitesAdapter aa = new listeActivitesAdapter(Application.Context.ApplicationContext, listeActivites);

                _lv.Adapter = aa;
            }
        }

    }
}
