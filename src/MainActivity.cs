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
        private AndroidX.Fragment.App.Fragment fragmentCourant;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_main);

            fragmentActivites = new FragmentListeActivites();
            fragmentTravaux = new FragmentListeTravaux { Arguments = new Bundle() };

            SupportFragmentManager.BeginTransaction()
                .Add(Resource.Id.fragment_container, fragmentActivites).Hide(fragmentActivites)
                .Add(Resource.Id.fragment_container, fragmentTravaux).Hide(fragmentTravaux)
                .Commit();
            showFragment(fragmentActivites);

            FindViewById<Button>(Resource.Id.btnSynchro).Click += Synchro_Click;
            FindViewById<Button>(Resource.Id.btnParametres).Click += (sender, e) => StartActivity(new Intent(this, typeof(ParametresActivity)));
        }

        public void getActivite(int id)
        {
            fragmentTravaux.Arguments.PutInt("activite_id", id);
            showFragment(fragmentTravaux);
        }

        private void showFragment(AndroidX.Fragment.App.Fragment fragment)
        {
            var transaction = SupportFragmentManager.BeginTransaction();
            if (fragmentCourant != null) transaction.Hide(fragmentCourant);
            transaction.Show(fragment).Commit();
            fragmentCourant = fragment;
        }

        public override void OnBackPressed()
        {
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

            await synchro.PushInterventionsAsync();
            await synchro.PushPhotosAsync();
            await synchro.GetActivites();
            await synchro.GetCategoryServices();
            await synchro.GetServices();
            await synchro.GetGammes();
            await synchro.GetPaths();
            await synchro.GetEngins();
            await synchro.GetAgents();
            await synchro.GetEquipes();
            await synchro.GetCategoryParts();
            await synchro.GetParts();

            Location location = await Geolocation.GetLastKnownLocationAsync();
            if (location != null)
            {
                await synchro.getDirection(location.Latitude, location.Longitude, new Engin().GetListe().FindAll(engin => engin.geolocated));
            }

            Toast.MakeText(this, "Synchronisation terminée", ToastLength.Long).Show();
            showFragment(fragmentCourant);
        }
    }
}
