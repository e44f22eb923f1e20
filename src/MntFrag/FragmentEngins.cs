/*
 * Shows the vehicle list of a maintenance, read-only, from its engins JSON through
 * listeEnginAdapter.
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
	public class FragmentEngins : Fragment
	{
		private Maintenance mMaintenance;

		public FragmentEngins() { }

		/// <summary>
		/// Only the id goes into Arguments; a fragment rebuilt by the system through the empty
		/// constructor reloads the record from it.
		/// </summary>
		public FragmentEngins(Maintenance maintenance) : base()
		{
			mMaintenance = maintenance;
			Arguments = new Bundle();
			Arguments.PutInt("maintenance_id", maintenance.id);
		}


		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			mMaintenance ??= new Maintenance(Arguments.GetInt("maintenance_id"));
		}


		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.mnt_engin, container, false);

			// A null engins value is shown as an empty list.
			JsonValue vehicles = JsonValue.Parse(mMaintenance.engins != null ? mMaintenance.engins : "[]");

			view.FindViewById<ListView>(Resource.Id.mnt_engin_listview).Adapter = new listeEnginAdapter(Android.App.Application.Context, vehicles);

			return view;
		}



	}
}
