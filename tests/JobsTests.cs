/*
 * Each test gets its own Device, so it starts from a fresh phone and a server loaded with the seed
 * data.json. It acts as a user would, then checks the rendered screen and what the app stored,
 * read back through the app's own classes. Expected names, counts and ids come from that seed
 * data. Screen lines are matched by fragments such as "row: ", "group: ", "child: " or an #id with
 * its quoted text, and " [x]" follows a step that is done.
 */
using Xunit;

namespace Volcan.Tests
{
    /// <summary>One test a job of the app, from the start screen as a user goes.</summary>
    public class JobsTests
    {
        [Fact]
        public void SignIn_saves_the_settings_and_checks_them_on_the_server()
        {
            using var device = new Device(signIn: false);
            device.SignIn("demo", "demo");

            // A view is rendered as its #id and quoted text, so this checks the message shown
            // after the server accepted the credentials.
            Assert.Contains("#txtResultat \"Connexion réussie\"", device.Screen());
            // A fresh Params must read back what SignIn saved: the server address, the passed
            // check, and team id 1, which the server returns for the demo user.
            Params parametres = new Params();
            Assert.Equal("localhost:" + device.Port, parametres.server);
            Assert.True(parametres.check);
            Assert.Equal(1, parametres.team_id);
        }

        [Fact]
        public void Synchronise_downloads_the_lists_and_the_engins_directions()
        {
            using var device = new Device();
            // The position is set before synchronising because the engins' directions are
            // requested with the phone's latitude and longitude.
            device.Host.Gps(-20.88, 55.45);
            device.Tap("#btnSynchro");

            Assert.Contains("Synchronisation terminée", device.Host.Toasts);
            string screen = device.Screen();
            Assert.Contains("row: Curage des réseaux", screen);
            Assert.Contains("row: Entretien espaces verts", screen);
            // The server lists only the team's schedules that are not closed, so this activity
            // from the seed data must stay off the list.
            Assert.DoesNotContain("Entretien des bords de route", screen);
            Assert.Equal(3, new Maintenance().GetListe(1).Count + new Maintenance().GetListe(2).Count);
            Assert.Equal(5, new Agent().GetListe().Count);
            Assert.Equal(2, new Equipe().GetListe().Count);
            Assert.Equal(new List<int> { 1, 2, 3 }, new Categorie(1).GetChildsDeep());
            Assert.Equal(5, new Piece().GetListe(new List<int> { 1, 2, 3, 4 }, null).Count);
            Engin pelle = new Engin(1);
            // Distance is the server's great-circle distance in km on a 6371 km sphere, rounded to
            // 3 decimals, and fleche is a bearing folded into 0 to 359 degrees.
            Assert.InRange(pelle.distance, 0.1, 1);
            Assert.InRange(pelle.fleche, 0, 359);
            Assert.NotNull(pelle.dt_tracker);
            // Engin 4 is expected to get no directions, so its distance stays 0; the server
            // answers 404 for an unknown engin or one without lat.
            Assert.Equal(0, new Engin(4).distance);
        }

        [Fact]
        public void Browse_shows_the_works_of_an_activity_and_back_returns_to_the_activities()
        {
            using var device = new Device();
            device.Tap("#btnSynchro");
            device.Tap("row: Entretien espaces verts");

            string screen = device.Screen();
            Assert.Contains("group: Élagage rue de Paris", screen);
            Assert.Contains("group: Tonte parc du Colorado", screen);
            Assert.DoesNotContain("Curage fossé chemin Vidot", screen);
            device.Host.Rotate();
            // After a rotation the list must be rebuilt, not appended to, so the group appears
            // exactly once.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(device.Screen(), "group: Élagage rue de Paris"));
            device.Tap("group: Élagage rue de Paris");
            Assert.Contains("child: Intervention", device.Screen());

            // Back from the works must return to the activities without the host finishing.
            device.Host.Back();
            Assert.Contains("row: Curage des réseaux", device.Screen());
            Assert.False(device.Host.Finished);
        }

        [Fact]
        public void Details_show_the_five_sections_of_a_work_even_without_engins()
        {
            using var device = new Device();
            device.Tap("#btnSynchro");
            device.OpenWork("Curage des réseaux", "Curage fossé chemin Vidot", "Détails");

            string screen = device.Screen();
            Assert.Contains("Activity: MaintenanceActivity", screen);
            Assert.Contains("#mnt_general_request_title \"D61 - ", screen);
            Assert.Contains("#mnt_equipe_chefequipe \"Hoarau Jean-Luc\"", screen);
            Assert.Contains("row: PM01 - Pelle mécanique", screen);
            Assert.Contains("row: Gravier 20/40 | 2 t", screen);
            Assert.Contains("row: Curage fossé | 120 ml", screen);
            device.Host.Rotate();
            Assert.Equal(screen, device.Screen());

            // Two Backs return to the activity list, and then a second work with no engins is
            // opened; its details must show no error.
            device.Host.Back();
            device.Host.Back();
            device.OpenWork("Entretien espaces verts", "Tonte parc du Colorado", "Détails");
            screen = device.Screen();
            Assert.Contains("#mnt_general_title \"Tonte parc du Colorado\"", screen);
            Assert.DoesNotContain("Erreur", screen);
            Assert.DoesNotContain("row: PM01", screen);
        }

        [Fact]
        public void Intervention_is_carried_out_step_by_step_and_closed()
        {
            using var device = new Device();
            device.Tap("#btnSynchro");
            device.OpenWork("Curage des réseaux", "Curage fossé chemin Vidot", "Intervention");
            device.Tap("#btnDemarrer");
            device.Host.Gps(-20.88, 55.45);
            device.Tap("#btnPosition");
            device.Screen();
            string screen = device.Screen();
            device.Host.Rotate();
            Assert.Equal(screen, device.Screen());
            // These four sections can be validated before any photo is taken.
            foreach (var section in new[] { "Prestations", "Engins", "Equipe", "Pieces" }) device.Tap("#btnValider" + section);
            device.Photo(0);
            device.Photo(0);
            device.Photo(1);
            device.Photo(1);
            device.Tap("#btnValiderPhotosAv");
            // The close button stays hidden while the after-work album is not validated, even with
            // every other section done.
            Assert.DoesNotContain("#intflate_close_button", device.Screen());
            device.Tap("#btnValiderPhotosAp");

            device.Tap("#intflate_close_button");
            device.Tap("#intsolde_mnt");
            device.Tap("button \"Valider\"");

            screen = device.Screen();
            // After closing with the schedule settled, the end step shows [x] and the close button
            // is gone.
            Assert.Contains("#intinflate_End \"Fin\" [x]", screen);
            Assert.DoesNotContain("#intflate_close_button", screen);
            Intervention intervention = new Intervention().GetBySchedule(103);
            Assert.True(intervention.step_start && intervention.step_position && intervention.step_equipe && intervention.step_end && intervention.solde_schedule);
            Assert.Equal(-20.88, intervention.lat);
            Assert.Equal(1, intervention.team_id);
            Assert.Contains("\"part_id\"", intervention.parts);
            Assert.NotNull(intervention.date_end);
            // Team arrival and departure are expected to equal the intervention's start and end
            // times.
            Assert.Equal(intervention.date_start.Value, intervention.equipe_arrivee);
            Assert.Equal(intervention.date_end.Value, intervention.equipe_depart);
        }

        [Fact]
        public void Photos_are_taken_with_the_camera_and_two_of_a_type_are_needed()
        {
            using var device = new Device();
            device.Tap("#btnSynchro");
            device.OpenWork("Curage des réseaux", "Curage fossé chemin Vidot", "Intervention");
            device.Tap("#btnDemarrer");
            device.Photo(0);
            device.Photo(1);

            device.Tap("#btnValiderPhotosAv");
            // One before-work photo is not enough, so validating the album only shows this
            // warning.
            Assert.Contains("Vous devez prendre au moins 2 photos avant chantier", device.Host.Toasts);
            device.Photo(0);
            // Each photo is listed as a row naming a Photo_int_...jpg file, so two before-work
            // photos and one after-work photo give 3 rows.
            Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(device.Screen(), @"row: .* \| Photo_int_.*\.jpg").Count);
            device.Tap("#btnValiderPhotosAv");
            // With only one after-work photo, that album fails validation with its warning, while
            // the before-work album stays validated.
            device.Tap("#btnValiderPhotosAp");

            Assert.Contains("Album photos avant chantier validé", device.Host.Toasts);
            Assert.Contains("Vous devez prendre au moins 2 photos après chantier", device.Host.Toasts);
            Assert.Contains("#intinflate_PhotoAv \"Photos avant chantier\" [x]", device.Screen());
            // The before-work album is stored as type AV, and both of its photos must exist on
            // disk with some content.
            List<Photo> photos = new Photo().GetListe(new Intervention().GetBySchedule(103).id, "AV");
            Assert.Equal(2, photos.Count);
            Assert.All(photos, photo => Assert.True(new FileInfo(photo.path).Length > 0));
        }
    }
}
