/*
 * Manages the before ("AV") or after photo album of one intervention. The grid lists Photo records
 * for that intervention and type. The add button starts the camera app writing to a new file, and
 * OnActivityResult records that file as a Photo and refreshes the grid. The file passes between
 * the two calls through the static App._file. ActionSave marks the album step done once enough
 * photos exist, and only while the intervention is started and not ended.
 */
using System;
using Android.Widget;
using Android.Views;
using AndroidX.Fragment.App;
using Android.OS;
using System.IO;
using Android.Content;
using Android.Content.PM;
using Android.Provider;
using System.Collections.Generic;
using System.Json;
using AndroidX.Core.Content;

namespace Volcan.IntFrag
{
	public class FragmentPhotos: Fragment
	{
		private int int_id;
		private Intervention mIntervention;
		private GridView albumViewer;
		private Button addPhoto;
		private string type;
		/// <summary>
		/// Minimum photo counts ActionSave requires before validating each album.
		/// </summary>
		private const int nb_photos_av=2;
		private const int nb_photos_ap=2;
		private bool view_created;

		public FragmentPhotos() { }

		/// <summary>
		/// Both values go into Arguments so that OnCreate restores them after the system rebuilds
		/// the fragment through the empty constructor.
		/// </summary>
		public FragmentPhotos(int intervention_id, string _type):	base()
		{
			this.int_id = intervention_id;
			type = _type;
			Arguments = new Bundle();
			Arguments.PutInt("intervention_id", intervention_id);
			Arguments.PutString("type", _type);
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			int_id = Arguments.GetInt("intervention_id");
			type = Arguments.GetString("type");

			if (IsThereAnAppToTakePictures())
			{
				CreateDirectoryForPictures();
			}
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.int_photo_album, container, false);

			mIntervention = new Intervention(int_id);

			albumViewer = view.FindViewById<GridView>(Resource.Id.gallery);
			updateAdapter();
			addPhoto = view.FindViewById<Button>(Resource.Id.gallery_add);
			addPhoto.Click += Handle_Click;

			// Any type other than "AV" gets the after-work title.
			view.FindViewById<TextView>( Resource.Id.intphotoalbum_title).Text= type == "AV" ? "Photos Avant Chantier" : "Photos Après Chantier" ;

			view_created = true;
			return view;
		}

		void Handle_Click(object sender, EventArgs e)
		{
			TakeAPicture();
		}

		private void updateAdapter()
		{
			albumViewer.Adapter = new photoAdapter(Context, new Photo().GetListe(mIntervention.id, type));
		}

		private void CreateDirectoryForPictures()
		{
			App._dir = new Java.IO.File(
				Context.GetExternalFilesDir(Android.OS.Environment.DirectoryPictures),
				"Volcan"
				);

			if (!App._dir.Exists())
			{
				App._dir.Mkdirs();
			}
		}

		private bool IsThereAnAppToTakePictures()
		{
			Intent intent = new Intent(MediaStore.ActionImageCapture);
			IList<ResolveInfo> availableActivities =
				Context.PackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly);
			return availableActivities != null && availableActivities.Count > 0;
		}

		private void TakeAPicture()
		{
			Intent intent = new Intent(MediaStore.ActionImageCapture);
			intent.PutExtra( MediaStore.ExtraSizeLimit, 1536.0 );
			// Photos are written to the root of the app's external files folder, replacing the
			// _dir set in CreateDirectoryForPictures; the GUID keeps each file name unique.
			App._dir = new Java.IO.File(Android.App.Application.Context.GetExternalFilesDir("").AbsolutePath);
			App._file = new Java.IO.File(App._dir, string.Format("Photo_int_{0}.jpg", Guid.NewGuid()));

			// The camera app gets a content URI from FileProvider; the authority string must match
			// the provider declared for the app, or this call fails.
			Android.Net.Uri photoURI = FileProvider.GetUriForFile(this.Context,
													  "com.sysop.Volcan.provider",
													  App._file);

			intent.PutExtra(MediaStore.ExtraOutput, photoURI );
			StartActivityForResult(intent, 1);
		}

		/// <summary>
		/// The result code is not checked; a Photo is recorded only when the capture wrote the
		/// target file.
		/// </summary>
		public override void OnActivityResult(int requestCode, int resultCode, Intent data)
		{

			base.OnActivityResult(requestCode, resultCode, data);


			if (App._file.Exists())
			{
				Photo mPhoto = new Photo();
				mPhoto.intervention_id= mIntervention.id;
				mPhoto.type = type;
				mPhoto.desc = type=="AV"? "Photo Avant Chantier":"Photo Après Chantier";

				mPhoto.path = App._file.Path;
				// desc is left holding the short date, which overwrites the text set above.
				mPhoto.desc = DateTime.Now.ToString("d");
				mPhoto.Save();

				updateAdapter();
			}
		}

		private void CheckControl()
		{
			// Photos can be added only between the start and the end of the intervention.
			addPhoto.Enabled = mIntervention.step_start && (!mIntervention.step_end);
		}

		public void updateView()
		{
			if(view_created)
			{
				mIntervention = new Intervention(int_id);
				updateAdapter();
				CheckControl();
			}
		}

		/// <summary>
		/// Reloads the intervention so the step flags are current. Any type other than "AV" is
		/// checked against the "AP" list. Returns true only after setting and saving the album
		/// step.
		/// </summary>
		public bool ActionSave()
		{
			mIntervention = new Intervention(int_id);

			if (mIntervention.step_start && !mIntervention.step_end)
			{
				if(type=="AV")
				{
					int count = new Photo().GetListe(int_id,"AV").Count;
					if (count >= nb_photos_av)
					{
						mIntervention.step_photo_av = true;
						mIntervention.Save();
						Toast.MakeText(this.Activity, "Album photos avant chantier validé", ToastLength.Long).Show();
						return true;
					}
					else
					{
						// With nb_photos_av at 2, the message asks for at least 2 photos; the s is
						// added only for counts above one.
						Toast.MakeText(this.Activity, string.Format("Vous devez prendre au moins {0} photo{1} avant chantier", nb_photos_av, nb_photos_av > 1 ? "s" : ""), ToastLength.Long).Show();
					}
				} else
				{
					int count = new Photo().GetListe(int_id,"AP").Count;
					if (count >= nb_photos_ap)
					{
						mIntervention.step_photo_ap = true;
						mIntervention.Save();
						Toast.MakeText(this.Activity, "Album photos après chantier validé", ToastLength.Long).Show();
						return true;
					}
					else
					{
						Toast.MakeText(this.Activity, string.Format("Vous devez prendre au moins {0} photo{1} après chantier", nb_photos_ap, nb_photos_ap > 1 ? "s" : ""), ToastLength.Long).Show();
					}
				}
			}
			else
			{
				Toast.MakeText(this.Activity, "L'intervention n'a pas pas commencé",ToastLength.Long).Show();
			}

			return false;
		}
	}
}
