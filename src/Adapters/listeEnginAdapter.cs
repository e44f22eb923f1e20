/*
 * Turns a JSON array of engins into rows titled "code - name", with the plate number as detail and
 * the "id" field as row id.
 */
using System.Json;
using System.Collections.Generic;
using Android.Content;

namespace Volcan
{
    public class listeEnginAdapter : listeRowAdapter<JsonValue>
    {
        public listeEnginAdapter(Context context, JsonValue engins) : base(context, new List<JsonValue>((IEnumerable<JsonValue>)engins)) { }

        protected override long Id(JsonValue item) => (long)item["id"];

        protected override string Title(JsonValue item) => (string)item["code"] + " - " + (string)item["name"];

        protected override string Detail(JsonValue item) => (string)item["plate_number"];
    }
}
