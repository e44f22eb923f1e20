// Stand-in for Android.Widget of Mono.Android (Xamarin.Android cannot run here): only the members the app calls.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using StandIn;

namespace Android.Widget
{
	public class TextView : View
	{
		string t = "";
		public event EventHandler<Android.Text.TextChangedEventArgs> TextChanged;
		public Android.Graphics.PaintFlags PaintFlags { get; set; }

		public string Text
		{
			get => t;
			set
			{
				t = value ?? "";
				TextChanged?.Invoke(this, new Android.Text.TextChangedEventArgs(t));
			}
		}
	}

	public class EditText : TextView
	{
		/// <summary>
		/// Does nothing here, while Android's EditText selects its whole text.
		/// </summary>
		public void SelectAll() { }
	}

	public class Button : TextView { }

	public class CheckedTextView : TextView
	{
		public bool Checked { get; set; }
	}

	public class TimePicker : View
	{
		public int Hour { get; set; }
		public int Minute { get; set; }
		/// <summary>
		/// The argument is ignored here, while the real TimePicker switches between 24-hour and
		/// AM/PM display.
		/// </summary>
		public void SetIs24HourView(Java.Lang.Boolean is24HourView) { }
	}

	public class DatePicker : View
	{
		DateTime d = DateTime.Today;
		public DateTime DateTime { get => d; set => d = value.Date; }
	}

	public abstract class BaseAdapter : Java.Lang.Object
	{
		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem(int position);
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);
	}

	public interface IExpandableListAdapter { }

	public abstract class BaseExpandableListAdapter : Java.Lang.Object, IExpandableListAdapter
	{
		public abstract int GroupCount { get; }
		public abstract bool HasStableIds { get; }
		public abstract int GetChildrenCount(int groupPosition);
		public abstract Java.Lang.Object GetGroup(int groupPosition);
		public abstract Java.Lang.Object GetChild(int groupPosition, int childPosition);
		public abstract long GetGroupId(int groupPosition);
		public abstract long GetChildId(int groupPosition, int childPosition);
		public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
		public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
		public abstract bool IsChildSelectable(int groupPosition, int childPosition);
	}

	public class AdapterView : ViewGroup
	{
		internal BaseAdapter a;
		public event EventHandler<ItemClickEventArgs> ItemClick;

		public BaseAdapter Adapter
		{
			get => a;
			set
			{
				a = value;
				Changed();
			}
		}

		internal virtual void Changed() { }
		internal void Clicked(View v, int p) => ItemClick?.Invoke(this, new ItemClickEventArgs(this, v, p, a.GetItemId(p)));

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
			{
				Parent = parent;
				View = view;
				Position = position;
				Id = id;
			}

			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}

		public class ItemSelectedEventArgs : ItemClickEventArgs
		{
			public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
		}
	}

	public class ListView : AdapterView { }

	public class GridView : AdapterView { }

	public class Spinner : AdapterView
	{
		int last = -1;
		bool posted;
		public event EventHandler<ItemSelectedEventArgs> ItemSelected;
		public int SelectedItemPosition { get; private set; } = -1;
		public long SelectedItemId => SelectedItemPosition < 0 ? -1 : a.GetItemId(SelectedItemPosition);

		internal override void Changed()
		{
			last = -1;
			Select(a != null && a.Count > 0 ? 0 : -1);
		}

		internal void Select(int p)
		{
			SelectedItemPosition = p;
			if (posted) return;
			posted = true;
			Host.Post(() =>
			{
				posted = false;
				var q = SelectedItemPosition;
				if (q < 0 || q == last) return;
				last = q;
				ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, null, q, a.GetItemId(q)));
			});
		}
	}

	public class ExpandableListView : ListView
	{
		internal BaseExpandableListAdapter x;
		readonly HashSet<int> open = new();
		public event EventHandler<GroupExpandEventArgs> GroupExpand;
		public bool CollapseGroup(int groupPos) => open.Remove(groupPos);
		public bool IsGroupExpanded(int groupPosition) => open.Contains(groupPosition);

		public void SetAdapter(IExpandableListAdapter adapter)
		{
			x = (BaseExpandableListAdapter)adapter;
			open.Clear();
		}

		public bool ExpandGroup(int groupPos)
		{
			var r = open.Add(groupPos);
			GroupExpand?.Invoke(this, new GroupExpandEventArgs(groupPos));
			return r;
		}

		public class GroupExpandEventArgs : EventArgs
		{
			public GroupExpandEventArgs(int groupPosition) => GroupPosition = groupPosition;
			public int GroupPosition { get; }
		}
	}

	public enum ToastLength { Short, Long }

	public class Toast : Java.Lang.Object
	{
		string t;
		/// <summary>
		/// Context and duration are ignored, and Show only appends the text to Host.Current.Toasts,
		/// where Android would display it on screen.
		/// </summary>
		public static Toast MakeText(Context context, string text, ToastLength duration) => new() { t = text };
		public void Show() => Host.Current.Toasts.Add(t);
	}
}
