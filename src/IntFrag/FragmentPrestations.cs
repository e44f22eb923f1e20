/*
 * Shows and edits the prestations (service lines) of one intervention, kept on the Intervention
 * record as a JSON string in services. OnCreateView parses that string into the prestations array;
 * the add, edit and delete dialogs modify it in place and UpdateListePrestations writes it back
 * and saves after each change. Adding runs in two dialogs: a search dialog narrows services by
 * category (via a spinner that drills into subcategories) and by text, then picking one opens a
 * quantity dialog that appends the line. Field values such as prestations_position, quantiteET and
 * prestationAddQuantiteET carry state from the click handler that opens a dialog to the button
 * delegate that runs later. Adding and editing are enabled by CheckControl only while the
 * intervention is started and not ended.
 */
using System;
using System.Globalization;

using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

using System.Json;
using Android.Text;
using Android.App;

namespace Volcan.IntFrag
{
    public class FragmentPrestations : AndroidX.Fragment.App.Fragment
    {
        Intervention mIntervention;
        int int_id;
        JsonArray prestations;
        ListView prestationLV, prestationSearchLV;
        AlertDialog.Builder prestationDialog, prestationSearchDialog, prestationAddDialog;

        EditText prestationAddQuantiteET;
        Prestation prestationAdded;

        int prestations_position;
        EditText quantiteET;
        Spinner CategorieSpinner;

        TextView SearchTV;

        int niv_id=0;

        Button addPrestation;
        bool view_created;

        public FragmentPrestations() { }

        /// <summary>
        /// The id goes into Arguments so OnCreate can restore it after the fragment is recreated
        /// through the empty constructor.
        /// </summary>
        public FragmentPrestations(int intervention_id)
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
            mIntervention = new Intervention(int_id);

            // Parsed once per view creation; this array is the working copy that all dialogs edit.
            prestations = (JsonArray)JsonValue.Parse(mIntervention.services);

            createDialogPrestation();
            createDialogSearchPrestation();
            createDialogAddPrestation();

            View view = inflater.Inflate(Resource.Layout.int_prestation, container, false);

            prestationLV = view.FindViewById<ListView>(Resource.Id.prestationLV);
            prestationLV.ItemClick += PrestationLV_ItemClick;
            // Called before any change to build the list adapter; it also serialises and saves the
            // unchanged array at this point.
            UpdateListePrestations();

            addPrestation = view.FindViewById<Button>(Resource.Id.addPrestation);
            addPrestation.Click += AddPrestation_Click;

            view_created = true;

            return view;
        }

        void AddPrestation_Click(object sender, EventArgs e)
        {
            LayoutInflater inflater = (LayoutInflater)this.Context.GetSystemService(Android.Content.Context.LayoutInflaterService);
            View view = inflater.Inflate(Resource.Layout.con_recherche_prestations, null);


            CategorieSpinner = view.FindViewById<Spinner>(Resource.Id.CategorieSpinner);
            CategorieSpinner.ItemSelected += CategorieSpinner_ItemSelected;

            prestationSearchLV = view.FindViewById<ListView>(Resource.Id.PrestationsLV);
            prestationSearchLV.ItemClick += PrestationSearchLV_ItemClick;

            SearchTV = view.FindViewById<TextView>(Resource.Id.SearchTV);
            SearchTV.TextChanged += SearchTV_TextChanged;

            // Each new search dialog starts at level 0, so UpdateSpinnerCategorie builds both
            // adapters with null instead of a category.
            niv_id = 0;

            UpdateSpinnerCategorie();

            prestationSearchDialog.SetView(view);
            prestationSearchDialog.Show();
        }

        void PrestationSearchLV_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The search list's row id is used as the service id to load.
            prestationAdded = new Prestation((int)e.Id);

            LayoutInflater inflater = (LayoutInflater)this.Context.GetSystemService(Android.Content.Context.LayoutInflaterService);
            View view = inflater.Inflate(Resource.Layout.con_prestation, null);

            view.FindViewById<TextView>(Resource.Id.PrestationNameTV).Text = prestationAdded.name;
            view.FindViewById<TextView>(Resource.Id.PrestationUnitTV).Text = prestationAdded.unit;
            prestationAddQuantiteET = view.FindViewById<EditText>(Resource.Id.PrestationQuantiteET);
            // The quantity field starts at 1 so Ok can be pressed straight away.
            prestationAddQuantiteET.Text ="1";

            prestationAddDialog.SetView(view);
            prestationAddDialog.Show();
        }

        void SearchTV_TextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateSpinnerCategorie();
        }


        void CategorieSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
           
            // Rebuilding the spinner adapter can report a selection again; when it matches the
            // current level (or nothing, -1) no rebuild happens, which stops a loop. Choosing
            // another category sets it as the level, e.g. 0 to 5, then shows that category's
            // spinner and list.
            if(CategorieSpinner.SelectedItemId!=niv_id && CategorieSpinner.SelectedItemId!=-1)
            {
                niv_id = (int)e.Id;
                UpdateSpinnerCategorie();
            }
            
        }


        void UpdateSpinnerCategorie()
        {
            // At level 0 no category is loaded and no search is run, so typed text has no effect
            // until a category is chosen.
            if(niv_id == 0)
            {
                CategorieSpinner.Adapter = new listeCategorieAdapter(Android.App.Application.Context, null);
                prestationSearchLV.Adapter = new searchPrestationListeAdapter(Android.App.Application.Context, null);
            }
            else
            {
                var mCategorie = new Categorie(niv_id);

                CategorieSpinner.Adapter = new listeCategorieAdapter(Android.App.Application.Context, mCategorie);

                // Services are matched against the selected category and all its descendants,
                // filtered by the current search text.
                var Liste_cat_id = mCategorie.GetChildsDeep();

                var mListe = new Prestation().GetListe(Liste_cat_id, SearchTV.Text);

                prestationSearchLV.Adapter = new searchPrestationListeAdapter(Android.App.Application.Context, mListe);
            }
        }


        void createDialogSearchPrestation()
        {
            prestationSearchDialog = new AlertDialog.Builder(Context);

            prestationSearchDialog.SetTitle("Ajouter Prestation");
            prestationSearchDialog.SetCancelable(true);
            prestationSearchDialog.SetNegativeButton("Annuler", delegate {

                Toast.MakeText(Context, "Annuler modification", ToastLength.Long).Show();
            });

        }


        void createDialogAddPrestation()
        {
            prestationAddDialog = new AlertDialog.Builder(Context);

            prestationAddDialog.SetTitle("Ajouter");
            prestationAddDialog.SetCancelable(true);
            prestationAddDialog.SetPositiveButton("Ok", delegate {

                // The quantity takes a decimal comma or point; a line with no valid quantity is not added.
                if (!double.TryParse(prestationAddQuantiteET.Text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double quantite)) return;
                // This nesting is what PrestationLV_ItemClick reads back: service.name for the
                // name and service.unit.name for the unit. Changing the shape breaks the edit
                // dialog.
                JsonObject js_prestation = new JsonObject
                {
                    ["designation"] = prestationAdded.name,
                    ["pu"] = prestationAdded.prix_vente,
                    ["service_id"] = prestationAdded.id.ToString(),
                    ["quantity"] = quantite,
                    ["service"] = new JsonObject
                    {
                        ["name"] = prestationAdded.name,
                        ["code"] = prestationAdded.code,
                        ["unit"] = new JsonObject
                        {
                            ["name"] = prestationAdded.unit
                        }
                    },
                };


                // The line is appended even if the same service is already in the list, and then
                // saved at once.
                prestations.Add(js_prestation);

                UpdateListePrestations();


            });

            prestationAddDialog.SetNegativeButton("Fermer", delegate {

                
            });

        }

        void createDialogPrestation()
        {
            prestationDialog = new AlertDialog.Builder(Context);

            prestationDialog.SetTitle("Prestation");
            prestationDialog.SetPositiveButton("Ok", delegate {

                // "2.5" and "2,5" both give 2.5; a quantity that does not parse leaves the line as it was.
                if (double.TryParse(quantiteET.Text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double quantite))
                    prestations[prestations_position]["quantity"] = quantite;

                // Saves even when the quantity did not parse, which rewrites the unchanged array.
                UpdateListePrestations();

            });
            prestationDialog.SetNegativeButton("Annuler", delegate {
            });
            prestationDialog.SetNeutralButton("Supprimer", delegate {
                // Removes the row whose index PrestationLV_ItemClick stored when the dialog was
                // opened.
                prestations.RemoveAt(prestations_position);
                UpdateListePrestations();
            });

        }





        void PrestationLV_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Kept so the shared dialog's Ok and Supprimer delegates act on this row.
            prestations_position = e.Position;

            LayoutInflater inflater = (LayoutInflater)this.Context.GetSystemService(Android.Content.Context.LayoutInflaterService);
            View view = inflater.Inflate(Resource.Layout.con_prestation, null);

            view.FindViewById<TextView>(Resource.Id.PrestationNameTV).Text = (string)prestations[e.Position]["service"]["name"];
            view.FindViewById<TextView>(Resource.Id.PrestationUnitTV).Text = (string)prestations[e.Position]["service"]["unit"]["name"];
           
            quantiteET = view.FindViewById<EditText>(Resource.Id.PrestationQuantiteET);
            // ToString gives JSON text, so a quantity stored as a string shows quotes; trimming
            // turns "\"3\"" into 3, while a number such as 2.5 shows as is.
            quantiteET.Text = prestations[e.Position]["quantity"].ToString().Trim('"');

            prestationDialog.SetView(view);
            prestationDialog.Show();

        }


        void UpdateListePrestations()
        {
            // The array replaces the stored services string, is saved, and the adapter is rebuilt
            // from the same array.
            mIntervention.services = prestations.ToString();
            mIntervention.Save();
            prestationLV.Adapter = new listePrestationAdapter(Android.App.Application.Context, prestations);
        }


        public bool ActionSave()
        {
            // Only an intervention in progress can be validated; otherwise a message is shown and
            // false is returned with nothing saved.
            if (mIntervention.step_start && !mIntervention.step_end)
            {
                mIntervention.step_prestations = true;
                mIntervention.Save();
                Toast.MakeText(this.Activity, "Liste Prestations validée", ToastLength.Long).Show();

                return true;
            }

            Toast.MakeText(this.Activity, "L'intervention n'a pas commencé", ToastLength.Long).Show();
            return false;
        }

        public void CheckControl()
        {
            addPrestation.Enabled = false;

            // OnCreateView already attached this handler, so removing first leaves it attached
            // once while in progress and detached otherwise.
            prestationLV.ItemClick -= PrestationLV_ItemClick;

            if (mIntervention.step_start && !mIntervention.step_end)
            {
                addPrestation.Enabled = true;

                prestationLV.ItemClick += PrestationLV_ItemClick;
            }
            
        }


        public void updateView()
        {
            if (view_created == true)
            {
                // Does nothing until OnCreateView has run; afterwards the record is reloaded to
                // read its current step flags, but the prestations array is not reparsed.
                mIntervention = new Intervention(int_id);

                CheckControl();
            }
            
        }
    }
}
