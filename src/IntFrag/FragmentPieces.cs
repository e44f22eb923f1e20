/*
 * Edits the material lines used by an intervention. The lines live in the intervention's parts
 * JSON string, which is parsed once into the pieces array. Each edit or addition changes that
 * array, writes it back to parts, saves, and rebuilds the list adapter. Adding goes through a
 * search dialog, where a category spinner and the search text narrow a list of Piece records;
 * picking one opens a quantity dialog. The three dialog builders are created once and reused, and
 * their buttons read shared fields that the click handlers set just before each Show.
 */
using System;
using AndroidX.Fragment.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using System.Json;
using System.Collections.Generic;
using Android.Content;
using Android.Text;

namespace Volcan.IntFrag
{
	public class FragmentPieces:	Fragment
	{
		/// <summary>
		/// Working copy of parts; edits land here first, and UpdateListePieces serialises it back.
		/// </summary>
		private JsonArray pieces;
		private Intervention mIntervention;
		private int int_id;
		private ListView piecesLV;
		/// <summary>
		/// Index of the line being edited; the Ok and Supprimer buttons of pieceDialog act on it.
		/// </summary>
		private int piece_position;
		private EditText quantiteET;

		private Spinner CategorieSpinner;
		private ListView pieceSearchLV;
		private Android.App.AlertDialog.Builder pieceDialog;
		private Android.App.AlertDialog.Builder pieceAddDialog;
		private Android.App.AlertDialog.Builder pieceSearchDialog;
		private Piece pieceAdded;
		private EditText quantiteAddET;
		private TextView SearchTV;

		/// <summary>
		/// Selected category id; 0 means no category is chosen, and the search list stays empty.
		/// </summary>
		private int niv_id;

		public FragmentPieces() { }

		public FragmentPieces(int intervention_id):	base()
		{
			this.int_id = intervention_id;
			Arguments = new Bundle();
			Arguments.PutInt("intervention_id", intervention_id);
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			int_id = Arguments.GetInt("intervention_id");

		}

		private bool view_created;

		private Button addPiece;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			mIntervention = new Intervention(int_id);
			// The builders must exist before any click handler calls Show on them.
			createDialogPiece();
			createDialogAddPiece();
			createDialogSearchPiece();

			// parts must hold a JSON array here, or the cast fails.
			pieces = (JsonArray)JsonValue.Parse(mIntervention.parts);

			View view = inflater.Inflate(Resource.Layout.int_pieces, container, false);

			piecesLV = view.FindViewById<ListView>(Resource.Id.intpieces_listViewC);
			// The first adapter gets its own parse of parts; after any edit, UpdateListePieces
			// swaps in one built on pieces.
			piecesLV.Adapter = new listePiecesAdapter(Android.App.Application.Context, JsonValue.Parse(mIntervention.parts));

			addPiece = view.FindViewById<Button>(Resource.Id.intpieces_button_add);
			addPiece.Click += AddPiece_Click;

			view_created = true;

			return view;
		}

	

		private void PiecesLV_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			piece_position = e.Position;

			LayoutInflater layoutInflater = (LayoutInflater)Context.GetSystemService(Android.Content.Context.LayoutInflaterService);
			View view = layoutInflater.Inflate(Resource.Layout.int_pieces_edit, null, false);

			// Lines of the work hold name and "Unit" at the top, lines added here hold them under
			// "part" with "unit". Both shapes can sit in the same array.
			JsonValue piece = pieces[e.Position].ContainsKey("part") ? pieces[e.Position]["part"] : pieces[e.Position];
			view.FindViewById<TextView>(Resource.Id.intpiece_edit_piece).Text = piece["name"];
			view.FindViewById<TextView>(Resource.Id.intpiece_edit_unit).Text = piece[piece.ContainsKey("Unit") ? "Unit" : "unit"]["name"];

			quantiteET=view.FindViewById<EditText>(Resource.Id.intpiece_edit_qty);
			quantiteET.Text = pieces[e.Position]["quantity"];
			
			// Clicking the field selects its text, so a new quantity replaces the old one.
			quantiteET.Click += (se, ee) => {
				
				quantiteET.SelectAll();

			};
			// The shared builder gets a new view each time, and Show creates a fresh dialog from
			// it.
			pieceDialog.SetView(view);
			pieceDialog.Show();
		}

		private void AddPiece_Click(object sender, EventArgs e)
		{
			LayoutInflater layoutInflater = (LayoutInflater)Context.GetSystemService(Android.Content.Context.LayoutInflaterService);
			View view = layoutInflater.Inflate(Resource.Layout.int_pieces_add, null, false);

			CategorieSpinner = view.FindViewById<Spinner>(Resource.Id.spinner_category);
			CategorieSpinner.ItemSelected += CategorieSpinner_ItemSelected;

			pieceSearchLV = view.FindViewById<ListView>(Resource.Id.intpieces_listView);

			pieceSearchLV.ItemClick += PieceSearchLV_ItemClick;

			SearchTV = view.FindViewById<TextView>(Resource.Id.search_input);
			SearchTV.TextChanged += SearchTV_TextChanged;

			// Resetting the category makes each opening start from the empty state in
			// UpdateSpinnerCategorie.
			niv_id = 0;

			UpdateSpinnerCategorie();


			pieceSearchDialog.SetView(view);
			pieceSearchDialog.Show();
		}

		private void SearchTV_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Each text change reruns the search for the current category.
			UpdateSpinnerCategorie();
		}

		private void PieceSearchLV_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			// The list item id is taken as the Piece id, so the adapter must report ids that way.
			pieceAdded = new Piece((int)e.Id);

			LayoutInflater layoutInflater = (LayoutInflater)Context.GetSystemService(Android.Content.Context.LayoutInflaterService);
			View view = layoutInflater.Inflate(Resource.Layout.int_pieces_edit, null, false);

			view.FindViewById<TextView>(Resource.Id.intpiece_edit_piece).Text = pieceAdded.name;
			view.FindViewById<TextView>(Resource.Id.intpiece_edit_unit).Text = pieceAdded.unit;

			quantiteAddET = view.FindViewById<EditText>(Resource.Id.intpiece_edit_qty);
			quantiteAddET.Text = "1";

			quantiteAddET.Click += (se, ee) =>
			{

				quantiteAddET.SelectAll();

			};

			pieceAddDialog.SetView(view);
			pieceAddDialog.Show();
		}

		private void CategorieSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			// -1 is the invalid row id, used when nothing is selected. Comparing with niv_id skips
			// the rebuild when the current category is selected again.
			if (CategorieSpinner.SelectedItemId != niv_id && CategorieSpinner.SelectedItemId != -1)
			{
				niv_id = (int)e.Id;
				UpdateSpinnerCategorie();
			}

		}

		/// <summary>
		/// With niv_id at 0, both adapters get null. Otherwise the spinner is built around the
		/// chosen CatPiece, and the list shows pieces for that category's deep child ids and the
		/// search text.
		/// </summary>
		private void UpdateSpinnerCategorie()
		{
			if (niv_id == 0)
			{
				CategorieSpinner.Adapter = new listeCatPieceAdapter(Android.App.Application.Context, null);
				pieceSearchLV.Adapter = new searchPieceListeAdapter(Android.App.Application.Context, null);
			}
			else
			{
				CatPiece mCatPiece = new CatPiece(niv_id);
			    CategorieSpinner.Adapter = new listeCatPieceAdapter(Android.App.Application.Context, mCatPiece);

				List<int> childids = mCatPiece.GetChildsDeep();

				List<Piece> listPieces = new Piece().GetListe(childids, SearchTV.Text);
				pieceSearchLV.Adapter = new searchPieceListeAdapter(Android.App.Application.Context, listPieces);
			}
		}





		private void createDialogPiece()
		{
			pieceDialog = new Android.App.AlertDialog.Builder(Context);
			pieceDialog.SetTitle("Modifier Référence");
			pieceDialog.SetCancelable(false);
			pieceDialog.SetPositiveButton("Ok", delegate (object see, Android.Content.DialogClickEventArgs ess) {

				// The quantity is stored as the typed string.
				pieces[piece_position]["quantity"] = quantiteET.Text;
				 
				UpdateListePieces();
			});
			pieceDialog.SetNegativeButton("Annuler", delegate (object see, Android.Content.DialogClickEventArgs ess) {
				Toast.MakeText(Context, "Annuler modification", ToastLength.Long).Show();
			});

			pieceDialog.SetNeutralButton("Supprimer", delegate (object see, Android.Content.DialogClickEventArgs ess) {
				// Removal shifts later indexes; piece_position is set again on the next item
				// click.
				pieces.RemoveAt(piece_position);
				UpdateListePieces();
			});

		}

		private void createDialogAddPiece()
		{
			pieceAddDialog = new Android.App.AlertDialog.Builder(Context);
			pieceAddDialog.SetTitle("Ajouter");
			pieceAddDialog.SetCancelable(true);

			pieceAddDialog.SetPositiveButton("Ok", delegate (object see, Android.Content.DialogClickEventArgs ess) {

				// New lines take the nested shape, with code, name and unit under part; part_id
				// and quantity are strings.
				JsonObject p = new JsonObject();
				p["part_id"] = pieceAdded.id.ToString();
				p["quantity"] = quantiteAddET.Text;
				p["part"] = new JsonObject() { ["code"] = this.pieceAdded.code, ["name"] = this.pieceAdded.name };
				p["part"]["unit"] = new JsonObject() { ["name"] = pieceAdded.unit};
				pieces.Add(p);
				UpdateListePieces();

			});

			pieceAddDialog.SetNegativeButton("Annuler", delegate (object see, Android.Content.DialogClickEventArgs ess) {

			});
		}




		private void createDialogSearchPiece()
		{
			pieceSearchDialog = new Android.App.AlertDialog.Builder(Context);
			pieceSearchDialog.SetTitle("Ajouter Sortie Matière");
			pieceSearchDialog.SetCancelable(true);
			pieceSearchDialog.SetNegativeButton("Annuler", delegate (object see, Android.Content.DialogClickEventArgs ess) {

				Toast.MakeText(Context, "Annuler modification", ToastLength.Long).Show();
			});
		}

		/// <summary>
		/// Persists each change at once by writing the whole array back to parts and saving.
		/// </summary>
		private void UpdateListePieces()
		{
			mIntervention.parts = pieces.ToString();
			mIntervention.Save();
			piecesLV.Adapter = new listePiecesAdapter(Android.App.Application.Context, pieces);
		}

		/// <summary>
		/// Marks the materials step done only while the intervention is started and not ended; each
		/// edit has already saved the list itself.
		/// </summary>
		public bool ActionSave()
		{
			if (mIntervention.step_start && !mIntervention.step_end)
			{
				mIntervention.step_pieces = true;
				mIntervention.Save();
				Toast.MakeText(this.Activity, "Liste Matières validée", ToastLength.Long).Show();
				return true;
			}
			else
			{
				Toast.MakeText(this.Activity, "L'intervention n'a pas pas commencé", ToastLength.Long).Show();
				return false;
			}
		}

		public void CheckControl()
		{
			addPiece.Enabled = false;
			// Detaching first keeps the handler from being attached twice when CheckControl runs
			// again. Editing and adding are allowed only between start and end.
			piecesLV.ItemClick -= PiecesLV_ItemClick;
			if (mIntervention.step_start && !mIntervention.step_end)
			{
				addPiece.Enabled = true;
				piecesLV.ItemClick += PiecesLV_ItemClick;
			}
		}

		public void updateView()
		{
			// Before OnCreateView runs, the controls do not exist, so nothing happens.
			if(view_created)
			{
				mIntervention = new Intervention(int_id);
				CheckControl();
			}
		}




	}
}
