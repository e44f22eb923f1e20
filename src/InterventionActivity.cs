/*
 * Screen for carrying out the intervention on one work. It finds or creates the local Intervention
 * for the maintenance_id it was started with. It then hosts seven section fragments, and all of
 * them work on that intervention's id. The start and position buttons write the record directly,
 * and each validate button calls one fragment's ActionSave. After each of these actions, and
 * whenever the window gets focus back, every fragment reloads through updateView, so each section
 * shows what the others saved.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using Volcan.IntFrag;
using Xamarin.Essentials;

namespace Volcan
{
    /// <summary>
    /// Intervention on a work: start, position, then the steps, each section validated by its own button.
    /// </summary>
    [Activity(Label = "Intervention")]
    public class InterventionActivity : AppCompatActivity
    {
        /// <summary>
        /// Local id of the intervention, shared by every fragment; it is set in OnCreate before any
        /// fragment is built.
        /// </summary>
        private int int_id;
        private FragmentIntervention fragmentIntervention;
        private FragmentPhotos fragmentPhotosAv, fragmentPhotosAp;
        private FragmentPrestations fragmentPrestations;
        private FragmentEngins fragmentEngins;
        private FragmentEquipe fragmentEquipe;
        private FragmentPieces fragmentPieces;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_intervention);

            Maintenance maintenance = new Maintenance(Intent.GetIntExtra("maintenance_id", 0));
            // Only the first intervention stored for this work is used, so coming back to a work
            // resumes its earlier record.
            Intervention intervention = new Intervention().GetBySchedule(maintenance.id);
            if (intervention == null)
            {
                // First visit to this work: the intervention starts as a copy of the planned team,
                // agents, engins, parts and services, with "[]" when the work has none of a list.
                intervention = new Intervention
                {
                    schedule_id = maintenance.id,
                    team_id = maintenance.team_id ?? 0,
                    team_leader_id = maintenance.team_leader_id,
                    agents = maintenance.agents ?? "[]",
                    engins = maintenance.engins ?? "[]",
                    parts = maintenance.schedule_parts ?? "[]",
                    services = maintenance.schedule_services ?? "[]"
                };
                // When no agent matches, including id 0 when there is no leader, Db.Load leaves
                // both names null and chef_equipe becomes a single space.
                Agent chef = new Agent(maintenance.team_leader_id ?? 0);
                intervention.chef_equipe = chef.last_name + " " + chef.first_name;
                // id is still 0 here, so Save inserts, and sqlite-net writes the new AutoIncrement
                // key back into id before int_id copies it.
                intervention.Save();
            }
            int_id = intervention.id;

            // Every section gets the same intervention id; the two photo sections differ only by
            // their "AV" and "AP" tags.
            if (savedInstanceState == null)
            {
                fragmentIntervention = new FragmentIntervention(int_id);
                fragmentPhotosAv = new FragmentPhotos(int_id, "AV");
                fragmentPrestations = new FragmentPrestations(int_id);
                fragmentEngins = new FragmentEngins(int_id);
                fragmentEquipe = new FragmentEquipe(int_id);
                fragmentPieces = new FragmentPieces(int_id);
                fragmentPhotosAp = new FragmentPhotos(int_id, "AP");

                SupportFragmentManager.BeginTransaction()
                    .Add(Resource.Id.int_intervention, fragmentIntervention)
                    .Add(Resource.Id.int_photos_av, fragmentPhotosAv)
                    .Add(Resource.Id.int_prestations, fragmentPrestations)
                    .Add(Resource.Id.int_engins, fragmentEngins)
                    .Add(Resource.Id.int_equipe, fragmentEquipe)
                    .Add(Resource.Id.int_pieces, fragmentPieces)
                    .Add(Resource.Id.int_photos_ap, fragmentPhotosAp)
                    .Commit();
            }
            else
            {
                // Re-created (turned, or restored after the process was killed): the system has
                // already made the fragments again from their arguments.
                fragmentIntervention = (FragmentIntervention)SupportFragmentManager.FindFragmentById(Resource.Id.int_intervention);
                fragmentPhotosAv = (FragmentPhotos)SupportFragmentManager.FindFragmentById(Resource.Id.int_photos_av);
                fragmentPrestations = (FragmentPrestations)SupportFragmentManager.FindFragmentById(Resource.Id.int_prestations);
                fragmentEngins = (FragmentEngins)SupportFragmentManager.FindFragmentById(Resource.Id.int_engins);
                fragmentEquipe = (FragmentEquipe)SupportFragmentManager.FindFragmentById(Resource.Id.int_equipe);
                fragmentPieces = (FragmentPieces)SupportFragmentManager.FindFragmentById(Resource.Id.int_pieces);
                fragmentPhotosAp = (FragmentPhotos)SupportFragmentManager.FindFragmentById(Resource.Id.int_photos_ap);
            }

            // Handlers are attached on every creation, fresh or restored, because SetContentView
            // builds new views each time.
            FindViewById<Button>(Resource.Id.btnDemarrer).Click += Demarrer_Click;
            FindViewById<Button>(Resource.Id.btnPosition).Click += Position_Click;
            // Six sections get a validate button; fragmentIntervention gets none here and is only
            // refreshed.
            Valider(Resource.Id.btnValiderPhotosAv, fragmentPhotosAv.ActionSave);
            Valider(Resource.Id.btnValiderPrestations, fragmentPrestations.ActionSave);
            Valider(Resource.Id.btnValiderEngins, fragmentEngins.ActionSave);
            Valider(Resource.Id.btnValiderEquipe, fragmentEquipe.ActionSave);
            Valider(Resource.Id.btnValiderPieces, fragmentPieces.ActionSave);
            Valider(Resource.Id.btnValiderPhotosAp, fragmentPhotosAp.ActionSave);

            updateView();
        }

        /// <summary>
        /// Wraps a fragment's save so that, whatever it returns, all sections reload right after
        /// it.
        /// </summary>
        private void Valider(int buttonId, Func<bool> actionSave)
        {
            FindViewById<Button>(buttonId).Click += (sender, e) =>
            {
                actionSave();
                updateView();
            };
        }

        /// <summary>
        /// Each fragment keeps its own copy of the intervention and changes it in its dialogs: when
        /// the last dialog closes, all of them reload it, so that no section saves over another.
        /// </summary>
        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);
            // Only gaining focus triggers the reload; losing focus does nothing.
            if (hasFocus) updateView();
        }

        /// <summary>
        /// Refreshes the fragments in the order they were added; each one reloads its own copy.
        /// </summary>
        private void updateView()
        {
            fragmentIntervention.updateView();
            fragmentPhotosAv.updateView();
            fragmentPrestations.updateView();
            fragmentEngins.updateView();
            fragmentEquipe.updateView();
            fragmentPieces.updateView();
            fragmentPhotosAp.updateView();
        }

        private void Demarrer_Click(object sender, EventArgs e)
        {
            // The record is reloaded by id instead of being kept in memory, so fields saved by the
            // fragments are not overwritten.
            Intervention intervention = new Intervention(int_id);
            // A second tap keeps the first date_start and only refreshes the sections.
            if (!intervention.step_start)
            {
                intervention.step_start = true;
                intervention.date_start = DateTime.Now;
                intervention.Save();
                Toast.MakeText(this, "Intervention démarrée", ToastLength.Long).Show();
            }
            updateView();
        }

        /// <summary>
        /// This is an async void event handler: the click returns at the await, and the rest runs
        /// when the location arrives.
        /// </summary>
        private async void Position_Click(object sender, EventArgs e)
        {
            // Only the last known position is used, so it can be null or old; nothing asks for a
            // new fix.
            Location location = await Geolocation.GetLastKnownLocationAsync();
            if (location == null)
            {
                Toast.MakeText(this, "Position indisponible", ToastLength.Long).Show();
                return;
            }
            // The record is reloaded after the await, so changes saved while waiting are kept.
            Intervention intervention = new Intervention(int_id);
            intervention.lat = location.Latitude;
            intervention.lng = location.Longitude;
            intervention.step_position = true;
            intervention.Save();
            Toast.MakeText(this, "Position enregistrée", ToastLength.Long).Show();
            updateView();
        }
    }
}
