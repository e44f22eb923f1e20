/*
 * Shows and edits the team side of one intervention: team, team leader, agent list, arrival and
 * departure date-time, and travel duration. The intervention is loaded by id in OnCreateView and
 * kept in mIntervention. Every edit goes through an AlertDialog whose confirm action changes
 * mIntervention, updates the matching TextView and calls Save at once. The agent list is kept as
 * JSON array text in mIntervention.agents and is parsed again each time it changes. Apart from the
 * add-agent button, no editor is wired when the view is built: CheckControl attaches or detaches
 * them from the step flags, and updateView reloads the intervention before calling it.
 */
using Android.OS;
using AndroidX.Fragment.App;
using Android.Views;
using Volcan.Adapters;
using Android.Widget;
using Android.App;
using System;
using System.Json;
using Android.Graphics;
using Android.Content;

namespace Volcan.IntFrag
{
    public class FragmentEquipe : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Replaced by a fresh load in OnCreateView and updateView. Every dialog handler below
        /// changes this instance and saves it, so the screen and storage move together.
        /// </summary>
        private Intervention mIntervention;
        private int int_id;
        private TextView equipe;
        /// <summary>
        /// The three dialog fields are kept because their lists have no confirm button. The
        /// item-click handler must close the dialog itself through the stored reference.
        /// </summary>
        private AlertDialog _equipeDialog;
        private ListView EquipeLV;
        private TextView chef_equipe;
        private AlertDialog _chefEquipeDialog;
        private ListView AgentsLV;
        private AlertDialog _agentAddDialog;
        /// <summary>
        /// Set when an agent row is tapped, and only read to build that dialog's message.
        /// </summary>
        private Agent editAgent;
        private TextView equipeDateArrivee;
        private TextView equipeHeureArrivee;
        private TextView equipeDateDepart;
        private TextView equipeHeureDepart;
        private TextView equipeTrajet;
        private Button addAgent;
        /// <summary>
        /// Set as the last step of OnCreateView. updateView skips its work until then, because
        /// CheckControl touches view fields that are still null before it.
        /// </summary>
        private bool view_created = false;

        public FragmentEquipe() { }

        /// <summary>
        /// Only the id is kept here, also in the arguments that the system gives back when it
        /// re-creates the fragment. The intervention itself is loaded from it each time the view
        /// is created or refreshed.
        /// </summary>
        public FragmentEquipe(int intervention_id)
        {
            int_id = intervention_id;
            Arguments = new Bundle();
            Arguments.PutInt("intervention_id", intervention_id);
        }

        /// <summary>
        /// Takes the id back from the arguments bundle, so int_id is correct even when the
        /// parameterless constructor was used.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            int_id = Arguments.GetInt("intervention_id");
        }

        /// <summary>
        /// Builds the screen read-only. Only addAgent gets a handler here, and CheckControl
        /// controls it through Enabled rather than by unsubscribing. The other editors stay inert
        /// until CheckControl runs.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_int_equipe, container, false);
            mIntervention = new Intervention(int_id);

            // The team is loaded only to show its name. A missing name shows as an empty string.
            Equipe _equipe = new Equipe(mIntervention.team_id);

            equipe = view.FindViewById<TextView>(Resource.Id.txtEquipe);
            equipe.Text = _equipe.name ?? "";
            equipe.PaintFlags = PaintFlags.UnderlineText;
            
            chef_equipe = view.FindViewById<TextView>(Resource.Id.txtChefEquipe);
            // Placeholder kept when team_leader_id is null.
            chef_equipe.Text = "_______";
            if (mIntervention.team_leader_id.HasValue)
            {
                Agent chefE = new Agent(mIntervention.team_leader_id.Value);
                chef_equipe.Text = chefE.last_name + " " + chefE.first_name;
            }
            chef_equipe.PaintFlags = PaintFlags.UnderlineText;

            AgentsLV = view.FindViewById<ListView>(Resource.Id.listAgents);
            // mIntervention.agents must be valid JSON text, because it is parsed directly.
            AgentsLV.Adapter = new listeAgentAdapter(Android.App.Application.Context, JsonValue.Parse(mIntervention.agents));

            addAgent = view.FindViewById<Button>(Resource.Id.btnAjoutAgents);
            addAgent.Click += AddAgent_Click;

            equipeDateArrivee = view.FindViewById<TextView>(Resource.Id.txtEquipeDateArrivee);
            // DateTime.MinValue means "not set". The date shows "(Auto)" and the time shows
            // "--:--", otherwise the culture's short date and a 24-hour time.
            equipeDateArrivee.Text = mIntervention.equipe_arrivee == DateTime.MinValue ? "(Auto)" : mIntervention.equipe_arrivee.ToString("d");
            equipeDateArrivee.PaintFlags = PaintFlags.UnderlineText;

            equipeHeureArrivee = view.FindViewById<TextView>(Resource.Id.txtEquipeHeureArrivee);
            equipeHeureArrivee.Text = mIntervention.equipe_arrivee == DateTime.MinValue ? "--:--" : mIntervention.equipe_arrivee.ToString("HH:mm");
            equipeHeureArrivee.PaintFlags = PaintFlags.UnderlineText;

            equipeDateDepart = view.FindViewById<TextView>(Resource.Id.txtEquipeDateDepart);
            equipeDateDepart.Text = mIntervention.equipe_depart == DateTime.MinValue ? "(Auto)" : mIntervention.equipe_depart.ToString("d");
            equipeDateDepart.PaintFlags = PaintFlags.UnderlineText;

            equipeHeureDepart = view.FindViewById<TextView>(Resource.Id.txtEquipeHeureDepart);
            equipeHeureDepart.Text = mIntervention.equipe_depart == DateTime.MinValue ? "--:--" : mIntervention.equipe_depart.ToString("HH:mm");
            equipeHeureDepart.PaintFlags = PaintFlags.UnderlineText;

            equipeTrajet = view.FindViewById<TextView>(Resource.Id.txtEquipeDurTrajet);
            // Only the Hours and Minutes parts are printed, each on two digits. For example, 1 h 5
            // min shows "01:05". A duration of a day or more loses its days, so 26 h shows
            // "02:00".
            equipeTrajet.Text = String.Format("{0:00}:{1:00}",mIntervention.equipe_trajet.Hours,mIntervention.equipe_trajet.Minutes);
            equipeTrajet.PaintFlags = PaintFlags.UnderlineText;

            view_created = true;
            return view;
        }

        /// <summary>
        /// The picker starts at the stored duration. Confirming stores a new TimeSpan from the
        /// picked hour and minute with zero seconds. The dialog is not cancelable, so it can only
        /// close through its two buttons.
        /// </summary>
        private void EquipeTrajet_Click(object sender, EventArgs e)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(Context);
            builder.SetTitle("Duree Trajet");
            builder.SetCancelable(false);

            LayoutInflater inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);

            View view = inflater.Inflate(Resource.Layout.dialog_time_clock, null, false);

            TimePicker timePicker = view.FindViewById<TimePicker>(Resource.Id.timePickerClock);
            timePicker.Hour = mIntervention.equipe_trajet.Hours;
            timePicker.Minute = mIntervention.equipe_trajet.Minutes;
            timePicker.SetIs24HourView(Java.Lang.Boolean.True);

            // The cancel action does nothing, so the dialog closes with no change to
            // mIntervention.
            builder.SetNegativeButton("Annuler", delegate {
                return;
            });

            builder.SetPositiveButton("Valider", delegate {
                mIntervention.equipe_trajet = new TimeSpan(timePicker.Hour, timePicker.Minute, 0);
                equipeTrajet.Text = String.Format("{0:00}:{1:00}", mIntervention.equipe_trajet.Hours, mIntervention.equipe_trajet.Minutes);
                mIntervention.Save();
             });

            builder.SetView(view);
            builder.Show();
        }

        /// <summary>
        /// Edits both day and time of the departure in one dialog, then saves.
        /// </summary>
        private void EquipeDateDepart_Click(object sender, EventArgs e)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(Context);
            builder.SetTitle("Horaire Départ");
            builder.SetCancelable(false);

            LayoutInflater inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);

            View view = inflater.Inflate(Resource.Layout.dialog_datepicker, null, false);

            DatePicker dateVal = view.FindViewById<DatePicker>(Resource.Id.datePicker);
            // When unset, the date picker opens on today. Formatting Now as a short date and
            // parsing it back in the same culture drops the time of day.
            dateVal.DateTime = mIntervention.equipe_depart == DateTime.MinValue ? DateTime.Parse(DateTime.Now.ToString("d")) : mIntervention.equipe_depart;

            TimePicker timePicker = view.FindViewById<TimePicker>(Resource.Id.timePickerClock);
            // For an unset value, DateTime.MinValue formats as "00" and "00", so the picker opens
            // at 00:00.
            timePicker.Hour = int.Parse(mIntervention.equipe_depart.ToString("HH"));
            timePicker.Minute = int.Parse(mIntervention.equipe_depart.ToString("mm"));
            timePicker.SetIs24HourView(Java.Lang.Boolean.True);

            builder.SetNegativeButton("Annuler", delegate {
                return;
            });

            builder.SetPositiveButton("Valider", delegate {
                // DatePicker.DateTime gives the picked day at midnight, and the picked hour and
                // minute are added to it. For example, the 3rd plus 14 and 20 gives 14:20 on the
                // 3rd.
                mIntervention.equipe_depart = dateVal.DateTime.AddHours(timePicker.Hour).AddMinutes(timePicker.Minute);
                equipeDateDepart.Text = mIntervention.equipe_depart.ToString("d");
                equipeHeureDepart.Text = mIntervention.equipe_depart.ToString("HH:mm");
                mIntervention.Save();
            });

            builder.SetView(view);
            builder.Show();
        }

        /// <summary>
        /// Time-only departure editor. Unlike the date dialog it never changes the stored day,
        /// except to supply today when none is set.
        /// </summary>
        private void EquipeHeureDepart_Click(object sender, EventArgs e)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(Context);
            builder.SetTitle("Horaire Départ");
            builder.SetCancelable(false);

            LayoutInflater inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);

            View view = inflater.Inflate(Resource.Layout.dialog_time_clock, null, false);

            TimePicker timePicker = view.FindViewById<TimePicker>(Resource.Id.timePickerClock);
            timePicker.Hour = int.Parse(mIntervention.equipe_depart.ToString("HH"));
            timePicker.Minute = int.Parse(mIntervention.equipe_depart.ToString("mm"));
            timePicker.SetIs24HourView(Java.Lang.Boolean.True);

            builder.SetNegativeButton("Annuler", delegate {
                return;
            });

            builder.SetPositiveButton("Valider", delegate {
                // The stored day is kept and only the time of day is replaced. For example, 08:30
                // on a given day becomes 17:45 on the same day. With no day set yet, today is taken.
                if (mIntervention.equipe_depart == DateTime.MinValue) mIntervention.equipe_depart = DateTime.Today;
                // Rebuilding from Year/Month/Day drops the old time before the new hour and minute
                // are added.
                mIntervention.equipe_depart = new DateTime(mIntervention.equipe_depart.Year,mIntervention.equipe_depart.Month,mIntervention.equipe_depart.Day).AddHours(timePicker.Hour).AddMinutes(timePicker.Minute);
                equipeDateDepart.Text = mIntervention.equipe_depart.ToString("d");
                equipeHeureDepart.Text = mIntervention.equipe_depart.ToString("HH:mm");
                mIntervention.Save();
            });

            builder.SetView(view);
            builder.Show();
        }

        /// <summary>
        /// Arrival counterpart of the departure time editor, with the same day-keeping rule and the
        /// same 00:00 start when unset.
        /// </summary>
        private void EquipeHeureArrivee_Click(object sender, EventArgs e)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(Context);
            builder.SetTitle("Horaire Arriveé");
            builder.SetCancelable(false);

            LayoutInflater inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);

            View view = inflater.Inflate(Resource.Layout.dialog_time_clock, null, false);

            TimePicker timePicker = view.FindViewById<TimePicker>(Resource.Id.timePickerClock);
            timePicker.Hour = int.Parse(mIntervention.equipe_arrivee.ToString("HH"));
            timePicker.Minute = int.Parse(mIntervention.equipe_arrivee.ToString("mm"));
            timePicker.SetIs24HourView(Java.Lang.Boolean.True);

            builder.SetNegativeButton("Annuler", delegate {
                return;
            });

            builder.SetPositiveButton("Valider", delegate {
                // Without this step, an unset arrival would keep DateTime.MinValue's day and the
                // time would be added to that.
                if (mIntervention.equipe_arrivee == DateTime.MinValue) mIntervention.equipe_arrivee = DateTime.Today;
                mIntervention.equipe_arrivee = new DateTime(mIntervention.equipe_arrivee.Year,mIntervention.equipe_arrivee.Month,mIntervention.equipe_arrivee.Day).AddHours(timePicker.Hour).AddMinutes(timePicker.Minute);
                equipeDateArrivee.Text = mIntervention.equipe_arrivee.ToString("d");
                equipeHeureArrivee.Text = mIntervention.equipe_arrivee.ToString("HH:mm");
                mIntervention.Save();
            });

            builder.SetView(view);
            builder.Show();
        }

        /// <summary>
        /// Arrival counterpart of the departure date dialog. Unset values open on today at 00:00,
        /// and confirming overwrites both day and time.
        /// </summary>
        private void EquipeDateArrivee_Click(object sender, EventArgs e)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(Context);
            builder.SetTitle("Horaire Arrivée");
            builder.SetCancelable(false);

            LayoutInflater inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);

            View view = inflater.Inflate(Resource.Layout.dialog_datepicker, null, false);

            DatePicker dateVal = view.FindViewById<DatePicker>(Resource.Id.datePicker);
            dateVal.DateTime = mIntervention.equipe_arrivee == DateTime.MinValue ? DateTime.Parse(DateTime.Now.ToString("d")) : mIntervention.equipe_arrivee;

            TimePicker timePicker = view.FindViewById<TimePicker>(Resource.Id.timePickerClock);
            timePicker.Hour = int.Parse(mIntervention.equipe_arrivee.ToString("HH"));
            timePicker.Minute = int.Parse(mIntervention.equipe_arrivee.ToString("mm"));
            timePicker.SetIs24HourView(Java.Lang.Boolean.True);

            builder.SetNegativeButton("Annuler", delegate {
                return;
            });

            builder.SetPositiveButton("Valider", delegate {
                mIntervention.equipe_arrivee = dateVal.DateTime.AddHours(timePicker.Hour).AddMinutes(timePicker.Minute);
                equipeDateArrivee.Text = mIntervention.equipe_arrivee.ToString("d");
                equipeHeureArrivee.Text = mIntervention.equipe_arrivee.ToString("HH:mm");
                mIntervention.Save();
            });

            builder.SetView(view);
            builder.Show();
        }

        /// <summary>
        /// Lists every agent from Agent.GetListe(). Tapping one goes to ListeAgentsAddLV_ItemClick,
        /// which appends it and closes the dialog through _agentAddDialog.
        /// </summary>
        private void AddAgent_Click(object sender, EventArgs e)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(Context);
            builder.SetTitle("Ajouter un Agent");
            builder.SetCancelable(false);

            builder.SetNeutralButton("Annuler", delegate {
                return;
            });

            LayoutInflater inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);

            View view = inflater.Inflate(Resource.Layout.dialog_listagent, null, false);
            ListView ListeAgentsAddLV = view.FindViewById<ListView>(Resource.Id.comboagentList);
            ListeAgentsAddLV.Adapter = new listeSearchAgentAdapter(Android.App.Application.Context, new Agent().GetListe());
            ListeAgentsAddLV.ItemClick += ListeAgentsAddLV_ItemClick;
            builder.SetView(view);
            _agentAddDialog = builder.Show();
        }

        private void ListeAgentsAddLV_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The row id from the search adapter is taken as the agent id and used to load the
            // full Agent.
            Agent ae = new Agent((int)e.Id);
            JsonObject agentSel = new JsonObject{
                ["id"] = ae.id,
                ["last_name"] = ae.last_name,
                ["first_name"] = ae.first_name,
                ["matricule"] = ae.matricule
            };
            // The cast needs the stored text to be a JSON array. Nothing checks for an agent
            // already in it, so picking the same agent twice gives two entries.
            JsonArray liAgents = (JsonArray)JsonArray.Parse(mIntervention.agents);
            liAgents.Add(agentSel);
            mIntervention.agents = liAgents.ToString();
            mIntervention.Save();
            // Rebuilt from the text just saved, so the list shows exactly what is stored.
            reloadAgents();
            _agentAddDialog.Dismiss();
        }

        /// <summary>
        /// Asks before removing a tapped agent. The agent is loaded only for the message. The
        /// removal works by row position, not by id, so it depends on the adapter showing the rows
        /// in array order. For example, tapping the third row gives Position 2 and RemoveAt(2).
        /// This dialog keeps the default cancelable setting.
        /// </summary>
        private void AgentsLV_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            editAgent = new Agent((int)e.Id);

            AlertDialog.Builder builder = new AlertDialog.Builder(Context);
            builder.SetTitle("Supprimer Agent");
            builder.SetMessage(string.Format("{0} {1}",editAgent.last_name,editAgent.first_name));

            // The negative button is the one that deletes, and the positive button only closes.
            builder.SetNegativeButton("Supprimer", delegate {
                JsonArray liAgents = (JsonArray)JsonArray.Parse(mIntervention.agents);
                liAgents.RemoveAt(e.Position);
                mIntervention.agents = liAgents.ToString();
                mIntervention.Save();
                reloadAgents();
            });

            builder.SetPositiveButton("Annuler", delegate {
                return;
            });

            builder.Show();
        }

        /// <summary>
        /// A new adapter is set rather than changing the old one, so every rebuild parses
        /// mIntervention.agents again.
        /// </summary>
        private void reloadAgents()
        {
            AgentsLV.Adapter = new listeAgentAdapter(Android.App.Application.Context, JsonValue.Parse(mIntervention.agents));
        }

        /// <summary>
        /// Same agent list as the add dialog, but a pick goes to ChefEquipeLV_ItemClick.
        /// </summary>
        private void Chef_Equipe_Click(object sender, EventArgs e)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(Context);
            builder.SetTitle("Changer le chef d'équipe");
            builder.SetCancelable(false);

            builder.SetNeutralButton("Annuler", delegate {
                return;
            });

            LayoutInflater inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);

            View view = inflater.Inflate(Resource.Layout.dialog_listagent, null, false);
            ListView ListeAgentsLV = view.FindViewById<ListView>(Resource.Id.comboagentList);
            ListeAgentsLV.Adapter = new listeSearchAgentAdapter(Android.App.Application.Context, new Agent().GetListe());
            ListeAgentsLV.ItemClick += ChefEquipeLV_ItemClick;
            builder.SetView(view);
            _chefEquipeDialog = builder.Show();
        }

        /// <summary>
        /// Both the leader id and the stored display text are written. The agent array is left
        /// alone, so the leader does not have to be one of the listed agents.
        /// </summary>
        private void ChefEquipeLV_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            Agent ag = new Agent((int)e.Id);
            mIntervention.team_leader_id = ag.id;
            mIntervention.chef_equipe = ag.last_name + " " + ag.first_name;
            chef_equipe.Text = ag.last_name + " " + ag.first_name;
            mIntervention.Save();
            _chefEquipeDialog.Dismiss();
        }
       
        /// <summary>
        /// Lists all teams. A pick goes to EquipeLV_ItemClick, which closes the dialog through
        /// _equipeDialog.
        /// </summary>
        private void Equipe_Click(object sender, EventArgs e)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(Context);
            builder.SetTitle("Choisir une Equipe");
            builder.SetCancelable(false);

            builder.SetNeutralButton("Annuler", delegate {
                return;
            });

            LayoutInflater inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);

            View view = inflater.Inflate(Resource.Layout.dialog_equipes, null, false);
            EquipeLV = view.FindViewById<ListView>(Resource.Id.comboequipeList);
            EquipeLV.Adapter = new listeEquipesAdapter(Android.App.Application.Context, new Equipe().GetListe());
            EquipeLV.ItemClick += EquipeLV_ItemClick;
            builder.SetView(view);
            _equipeDialog = builder.Show();
        }

        /// <summary>
        /// Choosing a team replaces the team id, the leader and the whole agent array with the
        /// team's own. Agents added one by one before this are dropped, while the times and
        /// duration stay the same.
        /// </summary>
        private void EquipeLV_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            Equipe eq = new Equipe((int)e.Id);
            // eq.leader is JSON text that must contain last_name and first_name. The leader id
            // comes separately from eq.leader_id.
            JsonValue leader = JsonValue.Parse(eq.leader);

            mIntervention.team_id = eq.id;
            mIntervention.team_leader_id = eq.leader_id;
            mIntervention.agents = eq.agents;
            mIntervention.chef_equipe = (string)leader["last_name"] + " " + (string)leader["first_name"];
            mIntervention.Save();

            equipe.Text = eq.name;
            chef_equipe.Text = (string)leader["last_name"] + " " + (string)leader["first_name"];
            AgentsLV.Adapter = new listeAgentAdapter(Android.App.Application.Context, JsonValue.Parse(mIntervention.agents));
            _equipeDialog.Dismiss();
        }

        /// <summary>
        /// Returns true only when the intervention has started and not ended, and both team and
        /// leader are set. In that case step_equipe is set and saved. team_leader_id is nullable,
        /// and null &gt; 0 is false in C#, so a missing leader fails the check. Every outcome shows
        /// a toast.
        /// </summary>
        public Boolean ActionSave()
        {
            if (mIntervention.step_start && !mIntervention.step_end)
            {
                if (mIntervention.team_id > 0 && mIntervention.team_leader_id > 0) {
                    mIntervention.step_equipe = true;
                    mIntervention.Save();
                    Toast.MakeText(Activity, "Equipe et Liste Agents validées", ToastLength.Long).Show();
                    return true;
                }
                Toast.MakeText(Activity, "Veuillez renseigner l'équipe et le chef d'équipe", ToastLength.Long).Show();
            } else
            {
                Toast.MakeText(Activity, "L'intervention n'a pas pas commencé", ToastLength.Long).Show();
            }
            return false;
        }

        /// <summary>
        /// Removes every editor first, then puts them back only while the intervention is in
        /// progress. Removing a handler that is not attached does nothing in C#, so this order
        /// keeps each handler attached at most once across repeated calls. It reads view fields, so
        /// it must not run before OnCreateView.
        /// </summary>
        public void CheckControl()
        {
            addAgent.Enabled = false;
            AgentsLV.ItemClick -= AgentsLV_ItemClick;
            chef_equipe.Click -= Chef_Equipe_Click;
            equipe.Click -= Equipe_Click;
            equipeDateArrivee.Click -= EquipeDateArrivee_Click;
            equipeHeureArrivee.Click -= EquipeHeureArrivee_Click;
            equipeDateDepart.Click -= EquipeDateDepart_Click;
            equipeHeureDepart.Click -= EquipeHeureDepart_Click;
            equipeTrajet.Click -= EquipeTrajet_Click;
            if (mIntervention.step_start && !mIntervention.step_end)
            {
                addAgent.Enabled = true;
                AgentsLV.ItemClick += AgentsLV_ItemClick;
                chef_equipe.Click += Chef_Equipe_Click;
                equipe.Click += Equipe_Click;
                equipeDateArrivee.Click += EquipeDateArrivee_Click;
                equipeHeureArrivee.Click += EquipeHeureArrivee_Click;
                equipeDateDepart.Click += EquipeDateDepart_Click;
                equipeHeureDepart.Click += EquipeHeureDepart_Click;
                equipeTrajet.Click += EquipeTrajet_Click;
            }
        }

        /// <summary>
        /// Reloads the intervention so the step flags are current, then applies them to the
        /// editors. The displayed texts are not refreshed here, and before the view exists nothing
        /// happens.
        /// </summary>
        public void updateView()
        {
            if (view_created)
            {
                mIntervention = new Intervention(int_id);
                CheckControl();
            }
        }
    }
}
