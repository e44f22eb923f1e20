/*
 * Tests that drive a simulated Device by tapping, typing and reading back screen text and toasts.
 * They then check what was stored by reloading the intervention for a schedule id, and check what
 * the server received through ServerApp.Store. Most tests first tap #btnSynchro so the device
 * holds data, then open a work item on its Intervention tab. #btnDemarrer starts the intervention,
 * and each section's #btnValider button is judged against that start and against the close done by
 * Complete. Settings persist through Params, so a value saved in one place is read by a new Params
 * instance later.
 */
using System.Json;
using Xunit;

namespace Volcan.Tests
{
    /// <summary>The rules that the jobs rest on.</summary>
    public class RulesTests
    {
        /// <summary>
        /// Syncs before opening the work so the activity and work rows exist. The caller owns the
        /// returned device and disposes it with using.
        /// </summary>
        private static Device OpenIntervention(string activity, string work)
        {
            var device = new Device();
            device.Tap("#btnSynchro");
            device.OpenWork(activity, work, "Intervention");
            return device;
        }

        /// <summary>
        /// Reads a new instance from storage each time, so assertions see what was saved, not
        /// screen state. It returns null once the intervention has left the device, as checked
        /// after synchronising.
        /// </summary>
        private static Intervention Saved(int schedule_id) => new Intervention().GetBySchedule(schedule_id);

        [Fact]
        public void Sections_are_refused_before_the_start_and_after_the_close()
        {
            using var device = OpenIntervention("Curage des réseaux", "Curage fossé chemin Vidot");
            // #btnDemarrer is never tapped here, so each of these six validations should be
            // refused with one toast, giving the count of 6 below.
            foreach (var section in new[] { "PhotosAv", "Prestations", "Engins", "Equipe", "Pieces", "PhotosAp" }) device.Tap("#btnValider" + section);
            Assert.Equal(6, device.Host.Toasts.Count(t => t.StartsWith("L'intervention n'a pas")));
            // No section is shown ticked, so none of the refused validations took effect.
            Assert.DoesNotContain("[x]", device.Screen());
            Assert.Contains("#addEngin \"Ajouter un engin\" (disabled)", device.Screen());

            // After Complete the engin button stays disabled. The two further taps are refused as
            // well, which takes the toast count from 6 to 8 even though the close is stored.
            device.Complete();
            Assert.Contains("#addEngin \"Ajouter un engin\" (disabled)", device.Screen());
            device.Tap("#btnValiderEngins");
            device.Tap("#btnValiderPhotosAv");
            Assert.Equal(8, device.Host.Toasts.Count(t => t.StartsWith("L'intervention n'a pas")));
            Assert.True(Saved(103).step_end);
        }

        [Fact]
        public void Team_section_needs_a_team_and_a_leader_and_picking_a_team_replaces_them()
        {
            using var device = new Device();
            device.Tap("#btnSynchro");
            // Clears the leader of maintenance 101 before opening it, so the started intervention
            // has a team but no leader and the first team validation fails.
            Maintenance sansChef = new Maintenance(101);
            sansChef.team_leader_id = null;
            sansChef.Save();
            device.OpenWork("Entretien espaces verts", "Élagage rue de Paris", "Intervention");
            device.Tap("#btnDemarrer");
            device.Tap("#btnValiderEquipe");
            Assert.Contains("Veuillez renseigner l'équipe et le chef d'équipe", device.Host.Toasts);
            Assert.False(Saved(101).step_equipe);

            device.Tap("#txtEquipe");
            // Choosing a team replaces the leader and the agent list. The team is stored as 2 and
            // the leader as 4, and the agents become ids 4 and 5, so the earlier Hoarau row is
            // gone.
            device.Tap("row: Équipe Sud");
            string screen = device.Screen();
            Assert.Contains("#txtChefEquipe \"Técher Sandrine\"", screen);
            Assert.Contains("row: Fontaine Didier", screen);
            Assert.DoesNotContain("row: Hoarau", screen);
            Intervention intervention = Saved(101);
            Assert.Equal((2, 4, "Técher Sandrine"), (intervention.team_id, intervention.team_leader_id.Value, intervention.chef_equipe));
            Assert.Equal(new long[] { 4, 5 }, ((JsonArray)JsonValue.Parse(intervention.agents)).Select(a => (long)a["id"]));

            // The leader is then changed by hand to id 2, which the final check confirms overrides
            // the team's leader.
            device.Tap("#txtChefEquipe");
            device.Tap("row: Payet Marie-Claude");
            // The departure gets only a time, so it is stored on today's date: 17:45 is 17.75
            // hours after midnight. The arrival gets both a date and a time, and 00:45 for the
            // trip is stored as a 45-minute TimeSpan.
            device.Tap("#txtEquipeHeureDepart");
            device.Type("#timePickerClock", "17:45");
            device.Tap("button \"Valider\"");
            device.Tap("#txtEquipeDateArrivee");
            device.Type("#datePicker", "2026-12-14");
            device.Type("#timePickerClock", "07:30");
            device.Tap("button \"Valider\"");
            device.Tap("#txtEquipeDurTrajet");
            device.Type("#timePickerClock", "00:45");
            device.Tap("button \"Valider\"");
            device.Tap("#btnValiderEquipe");

            intervention = Saved(101);
            Assert.Equal(2, intervention.team_leader_id);
            Assert.Equal(new DateTime(2026, 12, 14, 7, 30, 0), intervention.equipe_arrivee);
            Assert.Equal(TimeSpan.FromMinutes(45), intervention.equipe_trajet);
            Assert.Equal(DateTime.Today.AddHours(17.75), intervention.equipe_depart);
            Assert.True(intervention.step_equipe);
        }

        [Fact]
        public void Service_and_part_lines_are_added_edited_and_deleted_through_the_category_tree_and_search()
        {
            using var device = OpenIntervention("Entretien espaces verts", "Élagage rue de Paris");
            device.Tap("#btnDemarrer");

            // The category tree opens with its top row selected, and choosing a category lists
            // only its services, so AS-CUR is absent.
            device.Tap("#addPrestation");
            Assert.Contains("* row: Choisir une catégorie", device.Screen());
            device.Tap("row: Espaces verts");
            string screen = device.Screen();
            Assert.Contains("row: EL-HAU - Abattage en hauteur", screen);
            Assert.Contains("row: EV-TON - Tonte de pelouse", screen);
            Assert.DoesNotContain("row: AS-CUR", screen);
            // The lower-case search still matches EL-HAU, while EV-TON is filtered out.
            device.Type("#SearchTV", "el-hau");
            Assert.DoesNotContain("row: EV-TON", device.Screen());
            device.Tap("row: EL-HAU - Abattage en hauteur");
            // A comma decimal is accepted and shown as 1.5 u, and Annuler then closes the chooser.
            // The invalid "abc" that follows leaves the row at 1.5, so it can be reopened and set
            // to 2.5.
            device.Type("#PrestationQuantiteET", "1,5");
            device.Tap("button \"Ok\"");
            device.Tap("button \"Annuler\"");
            device.Tap("row: Abattage en hauteur | 1.5 u");
            device.Type("#PrestationQuantiteET", "abc");
            device.Tap("button \"Ok\"");
            device.Tap("row: Abattage en hauteur | 1.5 u");
            device.Type("#PrestationQuantiteET", "2.5");
            device.Tap("button \"Ok\"");
            // Deleting the existing line leaves a single service, id "4", with a numeric quantity
            // of 2.5.
            device.Tap("row: Élagage d'arbre");
            device.Tap("button \"Supprimer\"");

            JsonValue services = JsonValue.Parse(Saved(101).services);
            Assert.Equal(1, services.Count);
            Assert.Equal(("4", 2.5), ((string)services[0]["service_id"], (double)services[0]["quantity"]));

            // Parts follow the same flow, but their quantity is read back as the string "6", not
            // as a number.
            device.Tap("#intpieces_button_add");
            device.Tap("row: Matériaux");
            device.Type("#search_input", "CIM");
            Assert.DoesNotContain("Gravier", device.Screen());
            device.Tap("row: MA-CIM - Ciment");
            device.Type("#intpiece_edit_qty", "5");
            device.Tap("button \"Ok\"");
            device.Tap("button \"Annuler\"");
            device.Tap("row: Ciment | 5 sac");
            screen = device.Screen();
            Assert.Contains("#intpiece_edit_piece \"Ciment\"", screen);
            Assert.Contains("#intpiece_edit_unit \"sac\"", screen);
            device.Type("#intpiece_edit_qty", "6");
            device.Tap("button \"Ok\"");
            // Opening an existing part shows its own unit, u, before it is deleted.
            device.Tap("row: Chaîne de tronçonneuse");
            Assert.Contains("#intpiece_edit_unit \"u\"", device.Screen());
            device.Tap("button \"Supprimer\"");

            JsonValue parts = JsonValue.Parse(Saved(101).parts);
            Assert.Equal(1, parts.Count);
            Assert.Equal(("5", "6"), ((string)parts[0]["part_id"], (string)parts[0]["quantity"]));
        }

        [Fact]
        public void Engin_and_agent_lines_are_added_and_deleted()
        {
            using var device = OpenIntervention("Entretien espaces verts", "Élagage rue de Paris");
            device.Tap("#btnDemarrer");

            device.Tap("#addEngin");
            // Engins are searched by this text, which filters out CB02. Tapping PM01 adds a line,
            // and tapping the existing NA03 opens it for deletion, leaving only id "1".
            device.Type("#SearchTV", "fg-123");
            Assert.DoesNotContain("row: CB02", device.Screen());
            device.Tap("row: PM01 - Pelle mécanique");
            device.Tap("row: NA03 - Nacelle élévatrice");
            device.Tap("button \"Supprimer\"");
            Assert.Equal(new[] { "1" }, ((JsonArray)JsonValue.Parse(Saved(101).engins)).Select(e => (string)e["id"]));

            device.Tap("#btnAjoutAgents");
            // Fontaine is added and the existing Hoarau line is deleted, leaving agents 2 and 5.
            device.Tap("row: Fontaine Didier");
            device.Tap("row: Hoarau Jean-Luc");
            device.Tap("button \"Supprimer\"");
            Assert.Equal(new long[] { 2, 5 }, ((JsonArray)JsonValue.Parse(Saved(101).agents)).Select(a => (long)a["id"]));
            Assert.DoesNotContain("row: Hoarau", device.Screen());
        }

        [Fact]
        public async Task Sign_in_is_refused_with_a_wrong_password_or_an_unreachable_server()
        {
            // Starts without signing in. A wrong password shows the error text and leaves check
            // false.
            using var device = new Device(signIn: false);
            device.SignIn("demo", "faux");
            Assert.Contains("#txtResultat \"Identifiants incorrects!\"", device.Screen());
            Assert.False(new Params().check);

            Params parametres = new Params();
            // Nothing is expected to answer on port 1, so fetching user data returns false and
            // stores the connection error in Params.
            parametres.server = "localhost:1";
            parametres.Save();
            Assert.False(await new Synchro().GetUserDataAsync());
            Assert.Equal("Paramêtres de connexion incorrects", new Params().error);
        }

        [Fact]
        public void Synchronising_pushes_only_the_closed_interventions_and_their_photos()
        {
            using var device = OpenIntervention("Entretien espaces verts", "Élagage rue de Paris");
            device.Tap("#btnDemarrer");
            device.Photo(0);
            // Two Back presses return to the work list so the second work can be opened.
            device.Host.Back();
            device.Host.Back();
            device.OpenWork("Curage des réseaux", "Curage fossé chemin Vidot", "Intervention");
            device.Complete();
            device.Host.Back();
            // Only the completed schedule 103 should be pushed. Its four photos reach the server
            // and it is removed locally, while the started 101 keeps its before photo. GetSynchro
            // returns no photos afterwards, and the closed work leaves the screen.
            device.Tap("#btnSynchro");

            Assert.Equal("Synchronisation terminée", device.Host.Toasts.Last());
            var pushed = Assert.Single(ServerApp.Store.Interventions);
            Assert.Equal(103, (int)pushed["schedule_id"]);
            Assert.Equal(4, ServerApp.Store.Photos.Count(p => p.intervention_id == (int)pushed["id"]));
            Assert.Equal(4, ServerApp.Store.Photos.Count);
            Assert.Null(Saved(103));
            Assert.Single(new Photo().GetListe(Saved(101).id, "AV"));
            Assert.Empty(new Photo().GetSynchro());
            Assert.DoesNotContain("Curage", device.Screen());
        }
    }
}
