/*
 * Lets the user edit the stored server address, user name and password, which are loaded into the
 * three fields when the screen is created. On Valider the values are saved first, then the server
 * is checked for reachability and the user data are fetched, and the outcome is written in
 * resultat. Params is created anew each time it is used rather than kept in a field.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;

namespace Volcan
{
    /// <summary>
    /// Server, user and password, checked against the server when saved.
    /// </summary>
    [Activity(Label = "Paramètres")]
    public class ParametresActivity : AppCompatActivity
    {
        private EditText serveur, utilisateur, motDePasse;
        private TextView resultat;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_parametres);

            Params parametres = new Params();
            serveur = FindViewById<EditText>(Resource.Id.txtServeur);
            serveur.Text = parametres.server;
            utilisateur = FindViewById<EditText>(Resource.Id.txtUtilisateur);
            utilisateur.Text = parametres.username;
            motDePasse = FindViewById<EditText>(Resource.Id.txtMotDePasse);
            motDePasse.Text = parametres.password;
            resultat = FindViewById<TextView>(Resource.Id.txtResultat);

            FindViewById<Button>(Resource.Id.btnValider).Click += Valider_Click;
        }

        private async void Valider_Click(object sender, EventArgs e)
        {
            Params parametres = new Params();
            parametres.server = serveur.Text;
            parametres.username = utilisateur.Text;
            parametres.password = motDePasse.Text;
            // Saved before any check, so the values stay stored even when the server turns out
            // unreachable or the login fails.
            parametres.Save();

            Synchro synchro = new Synchro();
            if (!synchro.isOnline(parametres.server))
            {
                resultat.Text = "Serveur injoignable";
                return;
            }

            // The failure text comes from a new Params made after the call, not from parametres,
            // so it shows the error value as read once GetUserDataAsync has finished.
            resultat.Text = await synchro.GetUserDataAsync() ? "Connexion réussie" : new Params().error;
        }
    }
}
