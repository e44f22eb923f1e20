/*
 * Shows each Photo as a row titled by its description, with only the file name of its path as
 * detail.
 */
using System.Collections.Generic;
using Android.Content;

namespace Volcan
{
    public class photoAdapter : listeRowAdapter<Photo>
    {
        public photoAdapter(Context context, List<Photo> photos) : base(context, photos) { }

        protected override long Id(Photo item) => item.id;

        protected override string Title(Photo item) => item.desc;

        protected override string Detail(Photo item) => System.IO.Path.GetFileName(item.path);
    }
}
