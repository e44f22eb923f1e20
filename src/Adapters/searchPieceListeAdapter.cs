/*
 * Shows Piece search results as rows titled "code - name", with the unit as detail and the piece
 * id as row id.
 */
using System.Collections.Generic;
using Android.Content;

namespace Volcan
{
    public class searchPieceListeAdapter : listeRowAdapter<Piece>
    {
        public searchPieceListeAdapter(Context context, List<Piece> pieces) : base(context, pieces) { }

        protected override long Id(Piece item) => item.id;

        protected override string Title(Piece item) => item.code + " - " + item.name;

        protected override string Detail(Piece item) => item.unit;
    }
}
