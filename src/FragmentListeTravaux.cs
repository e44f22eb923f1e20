/*
 * Shows the maintenance jobs of one activity as an expandable list that keeps only the latest
 * expanded group open. Each time the fragment becomes visible, the activity id is read from its
 * arguments and the list is rebuilt from local storage for that id.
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
    public class FragmentListeTravaux : AndroidX.Fragment.App.Fragment
    {

        private ExpandableListView _lv;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflate the layout for this fragment
            View view = inflater.Inflate(Resource.Layout.fragment_liste_travaux, container, false);
            _lv = view.FindViewById<ExpandableListView>(Resource.Id.liste_travaux);
            _lv.ItemClick += _lv_ItemClick;
            _lv.GroupExpand += _lv_GroupExpand;

            return view;
        }

        private void _lv_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {

        }
        /// <summary>
        /// Position of the last group expanded; -1 means none has been expanded yet.
        /// </summary>
        private int previousGroup = -1;
        public override void OnHiddenChanged(bool hidden)
        {
            base.OnHiddenChanged(hidden);

            if (!hidden) // if the fragment is visible
            {
                // Without an "activite_id" argument the lookup uses -1. Arguments itself must have
                // been set, or this line throws.
                int activite_id = Arguments.GetInt("activite_id", -1);

                Maintenance travail = new Maintenance();
                List<Maintenance> listeTravaux = travail.GetListe(activite_id);

                listeTravauxAdapter aa = new listeTravauxAdapter(Application.Context.ApplicationContext, listeTravaux);

                _lv.SetAdapter(aa);
            }
        }


        /// <summary>
        /// Collapses the previously opened group when a different one expands. Example: with group
        /// 0 open, expanding group 2 collapses 0 and records 2. Expanding 2 again after the user
        /// closed it collapses nothing.
        /// </summary>
        void _lv_GroupExpand(object sender, ExpandableListView.GroupExpandEventArgs e)
        {
            if (this.previousGroup != e.GroupPosition)
            {
                _lv.CollapseGroup(previousGroup);
                previousGroup = e.GroupPosition;
            }
        }
    }

}
