namespace Volcan
{
	public partial class Resource
	{
		public partial class Id
		{
			public const int addEngin = 2131230720;
			public const int addPrestation = 2131230721;
			public const int btnAjoutAgents = 2131230722;
			public const int btnDemarrer = 2131230723;
			public const int btnParametres = 2131230724;
			public const int btnPosition = 2131230725;
			public const int btnSynchro = 2131230726;
			public const int btnValider = 2131230727;
			public const int btnValiderEngins = 2131230728;
			public const int btnValiderEquipe = 2131230729;
			public const int btnValiderPhotosAp = 2131230730;
			public const int btnValiderPhotosAv = 2131230731;
			public const int btnValiderPieces = 2131230732;
			public const int btnValiderPrestations = 2131230733;
			public const int CategorieSpinner = 2131230734;
			public const int comboagentList = 2131230735;
			public const int comboequipeList = 2131230736;
			public const int datePicker = 2131230737;
			public const int EnginLV = 2131230738;
			public const int enginLV = 2131230739;
			public const int EnginNameTV = 2131230740;
			public const int fragment_container = 2131230741;
			public const int gallery = 2131230742;
			public const int gallery_add = 2131230743;
			public const int int_engins = 2131230744;
			public const int int_equipe = 2131230745;
			public const int int_intervention = 2131230746;
			public const int int_photos_ap = 2131230747;
			public const int int_photos_av = 2131230748;
			public const int int_pieces = 2131230749;
			public const int int_prestations = 2131230750;
			public const int intflate_close_button = 2131230751;
			public const int intinflate_End = 2131230752;
			public const int intinflate_Engins = 2131230753;
			public const int intinflate_Equipe = 2131230754;
			public const int intinflate_PhotoAp = 2131230755;
			public const int intinflate_PhotoAv = 2131230756;
			public const int intinflate_Pieces = 2131230757;
			public const int intinflate_Position = 2131230758;
			public const int intinflate_Prestations = 2131230759;
			public const int intinflate_Start = 2131230760;
			public const int intphotoalbum_title = 2131230761;
			public const int intpiece_edit_piece = 2131230762;
			public const int intpiece_edit_qty = 2131230763;
			public const int intpiece_edit_unit = 2131230764;
			public const int intpieces_button_add = 2131230765;
			public const int intpieces_listView = 2131230766;
			public const int intpieces_listViewC = 2131230767;
			public const int intsolde_evt = 2131230768;
			public const int intsolde_mnt = 2131230769;
			public const int listAgents = 2131230770;
			public const int liste_activites = 2131230771;
			public const int liste_travaux = 2131230772;
			public const int mnt_container = 2131230773;
			public const int mnt_engin_listview = 2131230774;
			public const int mnt_equipe_chefequipe = 2131230775;
			public const int mnt_equipe_listview = 2131230776;
			public const int mnt_equipe_textview = 2131230777;
			public const int mnt_general_date_start = 2131230778;
			public const int mnt_general_description = 2131230779;
			public const int mnt_general_node_name = 2131230780;
			public const int mnt_general_request_title = 2131230781;
			public const int mnt_general_title = 2131230782;
			public const int mnt_pieces_listview = 2131230783;
			public const int mnt_prestation_listview = 2131230784;
			public const int prestationLV = 2131230785;
			public const int PrestationNameTV = 2131230786;
			public const int PrestationQuantiteET = 2131230787;
			public const int PrestationsLV = 2131230788;
			public const int PrestationUnitTV = 2131230789;
			public const int row_detail = 2131230790;
			public const int row_title = 2131230791;
			public const int search_input = 2131230792;
			public const int SearchTV = 2131230793;
			public const int spinner_category = 2131230794;
			public const int timePickerClock = 2131230795;
			public const int txtChefEquipe = 2131230796;
			public const int txtEquipe = 2131230797;
			public const int txtEquipeDateArrivee = 2131230798;
			public const int txtEquipeDateDepart = 2131230799;
			public const int txtEquipeDurTrajet = 2131230800;
			public const int txtEquipeHeureArrivee = 2131230801;
			public const int txtEquipeHeureDepart = 2131230802;
			public const int txtMotDePasse = 2131230803;
			public const int txtResultat = 2131230804;
			public const int txtServeur = 2131230805;
			public const int txtUtilisateur = 2131230806;
		}

		public partial class Layout
		{
			public const int activity_intervention = 2131427328;
			public const int activity_main = 2131427329;
			public const int activity_maintenance = 2131427330;
			public const int activity_parametres = 2131427331;
			public const int con_engin = 2131427332;
			public const int con_prestation = 2131427333;
			public const int con_recherche_engin = 2131427334;
			public const int con_recherche_prestations = 2131427335;
			public const int dialog_datepicker = 2131427336;
			public const int dialog_equipes = 2131427337;
			public const int dialog_listagent = 2131427338;
			public const int dialog_time_clock = 2131427339;
			public const int fragment_int_equipe = 2131427340;
			public const int fragment_liste_activites = 2131427341;
			public const int fragment_liste_travaux = 2131427342;
			public const int int_engin = 2131427343;
			public const int int_inflate = 2131427344;
			public const int int_photo_album = 2131427345;
			public const int int_pieces = 2131427346;
			public const int int_pieces_add = 2131427347;
			public const int int_pieces_edit = 2131427348;
			public const int int_prestation = 2131427349;
			public const int int_to_solde = 2131427350;
			public const int mnt_engin = 2131427351;
			public const int mnt_equipe = 2131427352;
			public const int mnt_general = 2131427353;
			public const int mnt_pieces = 2131427354;
			public const int mnt_prestations = 2131427355;
			public const int row_item = 2131427356;
		}
	}
}
