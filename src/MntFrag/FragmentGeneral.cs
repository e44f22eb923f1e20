/*
 * Fills the general information screen of a maintenance, read-only: name, start date, linked
 * request, node and description.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using Android.Widget;
using Xamarin.Essentials;

namespace Volcan.MntFrag
{
	public class FragmentGeneral: Fragment
	{
		private Maintenance mMaintenance;
	
		public FragmentGeneral() { }

		public FragmentGeneral(Maintenance maintenance): base()
		{
			mMaintenance = maintenance;
			Arguments = new Bundle();
			Arguments.PutInt("maintenance_id", maintenance.id);
		}


		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// Reloaded from the id in Arguments only when the fragment was rebuilt through the
			// empty constructor.
			mMaintenance ??= new Maintenance(Arguments.GetInt("maintenance_id"));
		}


		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.mnt_general, container, false);

			view.FindViewById<TextView>(Resource.Id.mnt_general_title).Text = mMaintenance.name;
			// A missing start date shows as empty text; otherwise the short date of the current
			// culture is shown.
			view.FindViewById<TextView>(Resource.Id.mnt_general_date_start).Text = mMaintenance.date_start!=null?mMaintenance.date_start.Value.ToShortDateString():"";
			// With request_id 12 and request "Fuite", the line reads D12 - Fuite; without an id,
			// it is empty.
			view.FindViewById<TextView>(Resource.Id.mnt_general_request_title).Text = mMaintenance.request_id != null ? string.Format("D{0} - {1}",mMaintenance.request_id,mMaintenance.request): "";
			view.FindViewById<TextView>(Resource.Id.mnt_general_node_name).Text = mMaintenance.noeud;
			view.FindViewById<TextView>(Resource.Id.mnt_general_description).Text = mMaintenance.description;

			return view;
		}


		 
	}
}
