/*
 * Start screen that switches between two fragments in one container: the list of activities and
 * the list of works for a chosen activity. Only one of them is visible at a time. getActivite
 * stores the chosen id in the works fragment's arguments and shows that fragment, and Back returns
 * from the works to the activities. The sync button pushes local data, pulls the reference tables,
 * refreshes engin directions and then shows the current list again.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using Xamarin.Essentials;

namespace Volcan
{
    /// <summary>
    /// Start screen: the activities, then the works of the chosen activity, and the synchronisation.
    /// </summary>
    [Activity(Label = "Volcan", MainLauncher = true)]
    public class MainActivity : AppCompatActivity
    {
        private FragmentListeActivites fragmentActivites;
        private FragmentListeTravaux fragmentTravaux;
        /// <summary>
        /// The fragment now shown; showFragment hides it before showing the next one.
        /// </summary>
        private AndroidX.Fragment.App.Fragment fragmentCourant;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_main);

            if (savedInstanceState == null)
            {
                fragmentActivites = new FragmentListeActivites();
                // Arguments is created empty here so getActivite can later write activite_id into
                // it.
                fragmentTravaux = new FragmentListeTravaux { Arguments = new Bundle() };

                // Both lists are added hidden, so only showFragment decides which one is visible.
                SupportFragmentManager.BeginTransaction()
                    .Add(Resource.Id.fragment_container, fragmentActivites, "activites").Hide(fragmentActivites)
                    .Add(Resource.Id.fragment_container, fragmentTravaux, "travaux").Hide(fragmentTravaux)
                    .Commit();
                showFragment(fragmentActivites);
            }
            else
            {
                // Re-created: the system has already made both lists again. The one that was shown
                // is hidden and shown again, so that it reloads.
                fragmentActivites = (FragmentListeActivites)SupportFragmentManager.FindFragmentByTag("activites");
                fragmentTravaux = (FragmentListeTravaux)SupportFragmentManager.FindFragmentByTag("travaux");
                // The works list counts as shown whenever it was not hidden when the state was
                // saved.
                AndroidX.Fragment.App.Fragment montre = fragmentTravaux.IsHidden ? fragmentActivites : fragmentTravaux;
                // fragmentCourant is null after re-creation, so the shown list is hidden here
                // before showFragment shows it.
                SupportFragmentManager.BeginTransaction().Hide(montre).Commit();
                showFragment(montre);
            }

            FindViewById<Button>(Resource.Id.btnSynchro).Click += Synchro_Click;
            FindViewById<Button>(Resource.Id.btnParametres).Click += (sender, e) => StartActivity(new Intent(this, typeof(ParametresActivity)));
        }

        public void getActivite(int id)
        {
            // Only the id changes; the same works fragment is shown again for each chosen
            // activity.
            fragmentTravaux.Arguments.PutInt("activite_id", id);
            showFragment(fragmentTravaux);
        }

        private void showFragment(AndroidX.Fragment.App.Fragment fragment)
        {
            var transaction = SupportFragmentManager.BeginTransaction();
            // On the first call no fragment is current yet, so nothing is hidden.
            if (fragmentCourant != null) transaction.Hide(fragmentCourant);
            transaction.Show(fragment).Commit();
            fragmentCourant = fragment;
        }

        public override void OnBackPressed()
        {
            // Back from the works list returns to the activities; from the activities it leaves
            // the screen as usual.
            if (fragmentCourant == fragmentTravaux)
            {
                showFragment(fragmentActivites);
                return;
            }
            base.OnBackPressed();
        }

        private async void Synchro_Click(object sender, EventArgs e)
        {
            Synchro synchro = new Synchro();
            if (!synchro.isOnline())
            {
                Toast.MakeText(this, "Serveur injoignable", ToastLength.Long).Show();
                return;
            }

            // Every step runs even after a failure: &= still awaits each next call and only
            // records that one failed.
            bool reussi = await synchro.PushInterventionsAsync();
            reussi &= await synchro.PushPhotosAsync();
            reussi &= await synchro.GetActivites();
            reussi &= await synchro.GetCategoryServices();
            reussi &= await synchro.GetServices();
            reussi &= await synchro.GetGammes();
            reussi &= await synchro.GetPaths();
            reussi &= await synchro.GetEngins();
            reussi &= await synchro.GetAgents();
            reussi &= await synchro.GetEquipes();
            reussi &= await synchro.GetCategoryParts();
            reussi &= await synchro.GetParts();

            // Directions are refreshed only when a last known position exists, and only for
            // geolocated engins; the result does not change reussi.
            Location location = await Geolocation.GetLastKnownLocationAsync();
            if (location != null)
            {
                await synchro.getDirection(location.Latitude, location.Longitude, new Engin().GetListe().FindAll(engin => engin.geolocated));
            }

            Toast.MakeText(this, reussi ? "Synchronisation terminée" : "Synchronisation incomplète", ToastLength.Long).Show();
            // Showing the current fragment again reloads it with the new data.
            showFragment(fragmentCourant);
        }
    }
}
