/*
 * Shows a maintenance's team name, its team leader's name and its agent list, read-only.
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
	public class FragmentEquipe : Fragment
	{
		private Maintenance mMaintenance;

		public FragmentEquipe() { }

		public FragmentEquipe(Maintenance maintenance) : base()
		{
			mMaintenance = maintenance;
			Arguments = new Bundle();
			Arguments.PutInt("maintenance_id", maintenance.id);
		}


		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// Kept when passed to the constructor; after the system rebuilds the fragment, it is
			// reloaded from the id in Arguments.
			mMaintenance ??= new Maintenance(Arguments.GetInt("maintenance_id"));
		}


		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.mnt_equipe, container, false);

			// Missing team or leader ids load record 0, and a null team name shows as empty text.
			Equipe mEquipe = new Equipe(mMaintenance.team_id ?? 0);
			view.FindViewById<TextView>(Resource.Id.mnt_equipe_textview).Text = mEquipe.name ?? "";

			Agent mAgent = new Agent(mMaintenance.team_leader_id ?? 0);
			// Last name comes first, separated from the first name by one space.
			view.FindViewById<TextView>(Resource.Id.mnt_equipe_chefequipe).Text = mAgent.last_name + " "+ mAgent.first_name;

			// The agents JSON text is parsed and handed whole to listeAgentAdapter.
			JsonValue agents = JsonValue.Parse(mMaintenance.agents);

			view.FindViewById<ListView>(Resource.Id.mnt_equipe_listview).Adapter = new listeAgentAdapter(Android.App.Application.Context, agents);

			return view;
		}



	}
}
