/*
 * Shows an intervention's progress as a checklist of nine step flags, read from a freshly loaded
 * Intervention, and lets the user close the intervention. updateView reloads the record and ticks
 * each step. The close button is visible only when every step except the end step is done.
 * Clicking it opens a dialog with two toggles; confirming stamps the end date, fills in missing
 * team arrival and departure times, saves and redraws. updateView does nothing until OnCreateView
 * has found the controls.
 */
using System;
using System.Json;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Widget;
using Android.Views;
using AndroidX.Fragment.App;

namespace Volcan.IntFrag
{
	public class FragmentIntervention: Fragment
	{
		private int int_id;
		private CheckedTextView c_start;
		private CheckedTextView c_photos_av;
		private CheckedTextView c_prestations;
		private CheckedTextView c_engins;
		private CheckedTextView c_position;
		private CheckedTextView c_equipe;
		private CheckedTextView c_pieces;
		private CheckedTextView c_photos_ap;
		private CheckedTextView c_end;
		private Button c_close;
		private bool view_created= false;

		public FragmentIntervention() { }

		/// <summary>
		/// The id goes into Arguments so that OnCreate can read it back when the system rebuilds
		/// the fragment through the empty constructor.
		/// </summary>
		public FragmentIntervention(int intervention_id):	base()
		{
			this.int_id = intervention_id;
			Arguments = new Bundle();
			Arguments.PutInt("intervention_id", intervention_id);
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			int_id = Arguments.GetInt("intervention_id");
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// Utilisez la mise en page fourni pour ce fragment.
		

			View view = inflater.Inflate(Resource.Layout.int_inflate, container, false);

			c_start = view.FindViewById<CheckedTextView>(Resource.Id.intinflate_Start);
			c_photos_av = view.FindViewById<CheckedTextView>(Resource.Id.intinflate_PhotoAv);
			c_prestations = view.FindViewById<CheckedTextView>(Resource.Id.intinflate_Prestations);
			c_engins = view.FindViewById<CheckedTextView>(Resource.Id.intinflate_Engins);
			c_position = view.FindViewById<CheckedTextView>(Resource.Id.intinflate_Position);
			c_equipe = view.FindViewById<CheckedTextView>(Resource.Id.intinflate_Equipe);
			c_pieces = view.FindViewById<CheckedTextView>(Resource.Id.intinflate_Pieces);
			c_photos_ap = view.FindViewById<CheckedTextView>(Resource.Id.intinflate_PhotoAp);
			c_end = view.FindViewById<CheckedTextView>(Resource.Id.intinflate_End);

			c_close = view.FindViewById<Button>(Resource.Id.intflate_close_button);
			c_close.Click += C_Close_Click;

			// Must be set before updateView, which skips all work while this flag is false.
			view_created = true;
			updateView();

			return view;
		}


		private void C_Close_Click(object sender, EventArgs e)
		{
			// Loaded when the button is clicked; the Valider callback edits and saves this copy,
			// not a record reloaded at confirmation.
			Intervention mIntervention = new Intervention(int_id);

			Android.App.AlertDialog.Builder builder;
			builder = new Android.App.AlertDialog.Builder(Context);
			builder.SetTitle("Solder l'intervention");
			builder.SetCancelable(false);

			LayoutInflater layoutInflater = (LayoutInflater)Context.GetSystemService(Android.Content.Context.LayoutInflaterService);
			View view = layoutInflater.Inflate(Resource.Layout.int_to_solde, null, false);

			CheckedTextView solde_mnt = view.FindViewById<CheckedTextView>(Resource.Id.intsolde_mnt);
			// CheckedTextView does not toggle by itself, so each click flips the check by hand.
			solde_mnt.Click += (see, eve) =>
			{
				solde_mnt.Checked = !solde_mnt.Checked;
			};
		
			CheckedTextView solde_evt = view.FindViewById<CheckedTextView>(Resource.Id.intsolde_evt);
			solde_evt.Click += (see, eve) =>
			{
				solde_evt.Checked = !solde_evt.Checked;
			};

			builder.SetNegativeButton("Annuler", delegate (object see, Android.Content.DialogClickEventArgs ess) {

			});

			builder.SetPositiveButton("Valider", delegate (object see, Android.Content.DialogClickEventArgs ess) {

				mIntervention.date_end = DateTime.Now;
				mIntervention.step_end = true;
				// An unset time holds DateTime.MinValue. Arrival then defaults to the start date,
				// whose Value must exist or this throws, and departure defaults to the end time
				// just set.
				if (mIntervention.equipe_arrivee == DateTime.MinValue) mIntervention.equipe_arrivee = mIntervention.date_start.Value;
				if (mIntervention.equipe_depart == DateTime.MinValue) mIntervention.equipe_depart = mIntervention.date_end.Value;
				mIntervention.solde_schedule = solde_mnt.Checked;
				mIntervention.finished_work = solde_evt.Checked;

				mIntervention.Save();

				// Redraws from the saved record, so the end step is ticked and the close button is
				// hidden.
				updateView();


			});
			builder.SetView(view);

			builder.Show();
		}

		public void updateView()
		{
			if (view_created)
			{
				Intervention mIntervention = new Intervention(this.int_id);

				c_start.Checked = mIntervention.step_start;
				c_photos_av.Checked = mIntervention.step_photo_av;
				c_prestations.Checked = mIntervention.step_prestations;
				c_engins.Checked = mIntervention.step_engins;
				c_position.Checked = mIntervention.step_position;
				c_equipe.Checked = mIntervention.step_equipe;
				c_pieces.Checked = mIntervention.step_pieces;
				c_photos_ap.Checked = mIntervention.step_photo_ap;
				c_end.Checked = mIntervention.step_end;
				// Example: with all eight work steps ticked and the end step unticked, the button
				// shows; once step_end is saved, it hides again.
				if (allOk())
				{
					c_close.Visibility = ViewStates.Visible;
				}
				else
				{
					c_close.Visibility = ViewStates.Invisible;	
				}
			}
		}

		/// <summary>
		/// True only when every step but the end is ticked and the end is not. It reads the
		/// controls, so updateView must set them first.
		/// </summary>
		private bool allOk()
		{
			return (c_start.Checked && c_photos_av.Checked && c_prestations.Checked && c_engins.Checked && c_position.Checked && c_equipe.Checked && c_pieces.Checked && c_photos_ap.Checked && !c_end.Checked);
		}

	}
}
