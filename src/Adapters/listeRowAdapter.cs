/*
 * Base class for the flat lists. Subclasses supply each item's id, title and optional detail, and
 * the base class puts them into the row_item layout by position. Row is public and static, so the
 * expandable list of works also uses it for its rows.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Volcan
{
    /// <summary>
    /// Rows of the lists: a title and a detail line from the row_item layout.
    /// </summary>
    public abstract class listeRowAdapter<T> : BaseAdapter
    {
        protected Context context;
        protected List<T> items;

        public listeRowAdapter(Context context, List<T> items)
        {
            this.context = context;
            // A null list is shown as an empty one, so Count does not fail.
            this.items = items ?? new List<T>();
        }

        public override int Count => items.Count;

        public override Java.Lang.Object GetItem(int position) => null;

        public override long GetItemId(int position) => Id(items[position]);

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return Row(context, convertView, Title(items[position]), Detail(items[position]));
        }

        public static View Row(Context context, View convertView, string title, string detail)
        {
            // A recycled view is filled in again; otherwise a new row is inflated with no parent.
            View view = convertView ?? LayoutInflater.From(context).Inflate(Resource.Layout.row_item, null);
            view.FindViewById<TextView>(Resource.Id.row_title).Text = title;
            view.FindViewById<TextView>(Resource.Id.row_detail).Text = detail;
            return view;
        }

        protected abstract long Id(T item);

        protected abstract string Title(T item);

        /// <summary>
        /// The detail defaults to empty, so subclasses override it only when they have a detail to
        /// show.
        /// </summary>
        protected virtual string Detail(T item) => "";
    }
}
