/*
 * Shows works as expandable groups. Each group row shows the work's name, with its start date as
 * detail, or nothing when it has no start date. Every group has the same two child rows, Détails
 * and Intervention. Tapping one opens MaintenanceActivity or InterventionActivity and passes the
 * work's id as maintenance_id.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Volcan
{
    /// <summary>
    /// Works of an activity. Each work opens on two rows: its details and its intervention.
    /// </summary>
    public class listeTravauxAdapter : BaseExpandableListAdapter
    {
        private Context context;
        private List<Maintenance> travaux;
        /// <summary>
        /// The child position indexes this array; position 0 opens the details and any other
        /// position opens the intervention.
        /// </summary>
        private static readonly string[] actions = { "Détails", "Intervention" };

        public listeTravauxAdapter(Context context, List<Maintenance> travaux)
        {
            this.context = context;
            this.travaux = travaux;
        }

        public override int GroupCount => travaux.Count;

        public override bool HasStableIds => true;

        public override int GetChildrenCount(int groupPosition) => actions.Length;

        public override Java.Lang.Object GetGroup(int groupPosition) => null;

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition) => null;

        public override long GetGroupId(int groupPosition) => travaux[groupPosition].id;

        public override long GetChildId(int groupPosition, int childPosition) => childPosition;

        public override bool IsChildSelectable(int groupPosition, int childPosition) => true;

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            Maintenance travail = travaux[groupPosition];
            return listeRowAdapter<Maintenance>.Row(context, convertView, travail.name, travail.date_start != null ? travail.date_start.Value.ToShortDateString() : "");
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            // Child rows are always inflated anew instead of reusing convertView, so a Click
            // handler is never added twice to the same view.
            View view = listeRowAdapter<Maintenance>.Row(context, null, actions[childPosition], "");
            view.Click += (sender, e) =>
            {
                Intent intent = new Intent(context, childPosition == 0 ? typeof(MaintenanceActivity) : typeof(InterventionActivity));
                intent.PutExtra("maintenance_id", travaux[groupPosition].id);
                // NewTask lets StartActivity work even when the given context is not an activity.
                intent.AddFlags(ActivityFlags.NewTask);
                context.StartActivity(intent);
            };
            return view;
        }
    }
}
