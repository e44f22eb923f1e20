/*
 * Shows the planned services of a maintenance, read-only, from its schedule_services JSON.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using Android.Widget;
using Xamarin.Essentials;
using System.Json;

namespace Volcan.MntFrag
{
	public class FragmentPrestations : Fragment
	{
		private Maintenance mMaintenance;

		public FragmentPrestations() { }

		/// <summary>
		/// Only the id is stored in Arguments; the object itself does not survive a system rebuild
		/// of the fragment.
		/// </summary>
		public FragmentPrestations(Maintenance maintenance) : base()
		{
			mMaintenance = maintenance;
			Arguments = new Bundle();
			Arguments.PutInt("maintenance_id", maintenance.id);
		}


		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// Null means the fragment came from the empty constructor, so the record is reloaded
			// by id.
			mMaintenance ??= new Maintenance(Arguments.GetInt("maintenance_id"));
		}


		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.mnt_prestations, container, false);

			JsonValue services = JsonValue.Parse(mMaintenance.schedule_services);

			view.FindViewById<ListView>(Resource.Id.mnt_prestation_listview).Adapter = new listePrestationAdapter(Android.App.Application.Context,  services );

			return view;
		}



	}
}
