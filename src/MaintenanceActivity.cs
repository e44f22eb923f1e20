using Android.App;
using Android.OS;
using AndroidX.AppCompat.App;

namespace Volcan
{
    /// <summary>
    /// Details of a work: general data, team, engins, parts and services.
    /// </summary>
    [Activity(Label = "Travail")]
    public class MaintenanceActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_maintenance);

            // Once re-created, the system has already made the fragments again from their arguments.
            if (savedInstanceState != null) return;
            Maintenance maintenance = new Maintenance(Intent.GetIntExtra("maintenance_id", 0));

            SupportFragmentManager.BeginTransaction()
                .Add(Resource.Id.mnt_container, new MntFrag.FragmentGeneral(maintenance))
                .Add(Resource.Id.mnt_container, new MntFrag.FragmentEquipe(maintenance))
                .Add(Resource.Id.mnt_container, new MntFrag.FragmentEngins(maintenance))
                .Add(Resource.Id.mnt_container, new MntFrag.FragmentPieces(maintenance))
                .Add(Resource.Id.mnt_container, new MntFrag.FragmentPrestations(maintenance))
                .Commit();
        }
    }
}
