/*
 * Inflates the photo album layout and keeps its grid in a public field; it sets no adapter, button
 * handling or saved state.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;


namespace Volcan.Fragments
{
	public class FragmentAlbumPhoto : Fragment
	{
		public GridView gallery;

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.int_photo_album, container, false);

			// Stays null until OnCreateView runs.
			gallery = view.FindViewById<GridView>(Resource.Id.gallery);
			return view;
		}
	}
}
