/*
 * Shows and edits the list of engins attached to one intervention, which is stored as a JSON
 * string on the Intervention record. OnCreateView loads the record by id and parses that string
 * into the engins array, which every handler then edits in place. Each add or delete goes through
 * UpdateListeEngins, which writes the array back and saves. Adding and item dialogs are only
 * reachable once CheckControl runs with the intervention started and not ended. The host is
 * expected to call updateView or CheckControl after the view exists, since OnCreateView never
 * wires list clicks itself.
 */
using System;

using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

using System.Json;
using Android.Text;
using Android.App;



namespace Volcan.IntFrag
{
    public class FragmentEngins : AndroidX.Fragment.App.Fragment
    {
        Intervention mIntervention;
        int int_id;
        ListView enginLV, enginSearchLV;
        TextView SearchTV;

        Button addEngin;

        Engin EnginAdded;

        AlertDialog.Builder enginDialog, addEnginDialog;
        AlertDialog _addEnginDialog;

        int engin_position;

        JsonArray engins;

        bool view_created;

        public FragmentEngins() { }

        /// <summary>
        /// Putting the id in Arguments lets OnCreate read it back when Android recreates the
        /// fragment through the empty constructor.
        /// </summary>
        public FragmentEngins(int intervention_id)
        {
            int_id = intervention_id;
            Arguments = new Bundle();
            Arguments.PutInt("intervention_id", intervention_id);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            int_id = Arguments.GetInt("intervention_id");


        }


        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The intervention is reloaded from its id on every view creation, and the dialog
            // builders are made here because they need a live Context.
            mIntervention = new Intervention(int_id);

            createDialogEngin();
            createDialogAddEngin();

            engins = (JsonArray)JsonValue.Parse(mIntervention.engins);


            View view = inflater.Inflate(Resource.Layout.int_engin, container, false);

            enginLV = view.FindViewById<ListView>(Resource.Id.enginLV);
            
            // No ItemClick handler is attached here, so rows stay inert until CheckControl wires
            // them.
            enginLV.Adapter = new listeEnginAdapter(Android.App.Application.Context, engins);

            addEngin = view.FindViewById<Button>(Resource.Id.addEngin);
            addEngin.Click += AddEngin_Click;

            
            view_created = true;

            return view;
        }

        void AddEngin_Click(object sender, EventArgs e)
        {
            LayoutInflater inflater = (LayoutInflater)this.Context.GetSystemService(Android.Content.Context.LayoutInflaterService);
            View view = inflater.Inflate(Resource.Layout.con_recherche_engin, null);

            SearchTV = view.FindViewById<TextView>(Resource.Id.SearchTV);
            SearchTV.TextChanged += SearchTV_TextChanged;

            enginSearchLV = view.FindViewById<ListView>(Resource.Id.EnginLV);
            enginSearchLV.Adapter = new searchEnginListeAdapter(Android.App.Application.Context, SearchTV.Text);
            enginSearchLV.ItemClick += EnginSearchLV_ItemClick;

            addEnginDialog.SetView(view);
            // The shown dialog is kept so that picking a search result can dismiss it; the builder
            // alone cannot.
            _addEnginDialog = addEnginDialog.Show();


        }

        void SearchTV_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each keystroke replaces the adapter, so results always reflect the full current
            // text.
            enginSearchLV.Adapter = new searchEnginListeAdapter(Android.App.Application.Context, SearchTV.Text);
        }

        void EnginSearchLV_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The row id of the search list is taken as the engin id; long_name joins code and
            // name, so code "V12" and name "Camion" give "V12 - Camion".
            EnginAdded = new Engin((int)e.Id);

            JsonObject js_engin = new JsonObject
            {
                ["id"] = EnginAdded.id.ToString(),
                ["name"] = EnginAdded.name,
                ["code"] = EnginAdded.code,
                ["plate_number"] = EnginAdded.plate_number,
                ["geolocated"] = EnginAdded.geolocated,
                ["type"] = EnginAdded.type,
                ["long_name"] = EnginAdded.code + " - " + EnginAdded.name
            };

            engins.Add(js_engin);

            UpdateListeEngins();

            _addEnginDialog.Dismiss();

        }


        void EnginLV_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The clicked index is kept in a field because the shared dialog's Supprimer delegate
            // reads it later to know which entry to remove.
            engin_position = e.Position;

            LayoutInflater inflater = (LayoutInflater)this.Context.GetSystemService(Android.Content.Context.LayoutInflaterService);
            View view = inflater.Inflate(Resource.Layout.con_engin, null);

            view.FindViewById<TextView>(Resource.Id.EnginNameTV).Text = (string)engins[e.Position]["long_name"];
           
            enginDialog.SetView(view);
            enginDialog.Show();

        }

        void createDialogEngin()
        {
            enginDialog = new AlertDialog.Builder(Context);

            enginDialog.SetTitle("Engins");
            // Not cancelable, so the dialog closes only through Ok or Supprimer.
            enginDialog.SetCancelable(false);
            enginDialog.SetPositiveButton("Ok", delegate {

                
            });
            
            enginDialog.SetNeutralButton("Supprimer", delegate {
                engins.RemoveAt(engin_position);

                UpdateListeEngins();
            });

        }

        void createDialogAddEngin()
        {
            addEnginDialog = new AlertDialog.Builder(Context);

            addEnginDialog.SetTitle("Ajouter un Engin");
            addEnginDialog.SetCancelable(true);
            addEnginDialog.SetNegativeButton("Fermer", delegate {

                
            });

        }

        void UpdateListeEngins()
        {
            // The whole array is serialised back over the stored string before saving, then the
            // list adapter is rebuilt so the screen matches.
            mIntervention.engins = engins.ToString();
            mIntervention.Save();
            enginLV.Adapter = new listeEnginAdapter(Android.App.Application.Context, engins);
        }


        public bool ActionSave()
        {
            // Validation only succeeds between start and end of the intervention; otherwise
            // nothing is saved and false is returned.
            if (mIntervention.step_start && !mIntervention.step_end)
            {
                mIntervention.step_engins = true;
                mIntervention.Save();
                Toast.MakeText(this.Activity, "Liste Engins validée", ToastLength.Long).Show();
                return true;
            }

            Toast.MakeText(this.Activity, "L'intervention n'a pas pas commencé", ToastLength.Long).Show();
            return false;
        }

        public void CheckControl()
        {
            addEngin.Enabled = false;

            // Detaching first keeps the handler attached at most once however often this runs, and
            // leaves it off when the intervention is not in progress.
            enginLV.ItemClick -= EnginLV_ItemClick;

            if (mIntervention.step_start && !mIntervention.step_end)
            {
                addEngin.Enabled = true;

                enginLV.ItemClick += EnginLV_ItemClick;
            }


        }

        public void updateView()
        {
            // Before the view exists the controls are null, so nothing is done; afterwards the
            // record is reloaded to pick up step changes.
            if (view_created == true)
            {
                mIntervention = new Intervention(int_id);

                CheckControl();
            }

        }



    }
}
