using System.Json;
using System.Collections.Generic;
using Android.Content;

namespace Volcan
{
    /// <summary>
    /// Lines of the work hold name and "Unit" at the top, lines added in the app hold them under "part".
    /// </summary>
    public class listePiecesAdapter : listeRowAdapter<JsonValue>
    {
        public listePiecesAdapter(Context context, JsonValue pieces) : base(context, new List<JsonValue>((IEnumerable<JsonValue>)pieces)) { }

        private static JsonValue Piece(JsonValue item) => item.ContainsKey("part") ? item["part"] : item;

        protected override long Id(JsonValue item) => (long)item["part_id"];

        protected override string Title(JsonValue item) => (string)Piece(item)["name"];

        protected override string Detail(JsonValue item) => (string)item["quantity"] + " " + (string)Piece(item)[Piece(item).ContainsKey("Unit") ? "Unit" : "unit"]["name"];
    }
}
