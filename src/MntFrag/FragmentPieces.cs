/*
 * Shows the planned parts of a maintenance, read-only, from its schedule_parts JSON.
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
	public class FragmentPieces : Fragment
	{
		private Maintenance mMaintenance;

		public FragmentPieces() { }

		public FragmentPieces(Maintenance maintenance) : base()
		{
			mMaintenance = maintenance;
			Arguments = new Bundle();
			Arguments.PutInt("maintenance_id", maintenance.id);
		}


		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// After a system rebuild through the empty constructor, the record is loaded again
			// from the id kept in Arguments.
			mMaintenance ??= new Maintenance(Arguments.GetInt("maintenance_id"));
		}


		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.mnt_pieces, container, false);

			// The same listePiecesAdapter used by the intervention parts screen renders this JSON.
			JsonValue pieces = JsonValue.Parse(mMaintenance.schedule_parts);

			view.FindViewById<ListView>(Resource.Id.mnt_pieces_listview).Adapter = new listePiecesAdapter(Android.App.Application.Context, pieces);

			return view;
		}



	}
}
