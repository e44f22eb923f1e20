/*
 * Turns a JSON array of agents into rows. The title is the last name then the first name, the
 * detail is the matricule when that key exists, and the row id is the "id" field.
 */
using System.Json;
using System.Collections.Generic;
using Android.Content;

namespace Volcan
{
    public class listeAgentAdapter : listeRowAdapter<JsonValue>
    {
        public listeAgentAdapter(Context context, JsonValue agents) : base(context, new List<JsonValue>((IEnumerable<JsonValue>)agents)) { }

        protected override long Id(JsonValue item) => (long)item["id"];

        protected override string Title(JsonValue item) => (string)item["last_name"] + " " + (string)item["first_name"];

        protected override string Detail(JsonValue item) => item.ContainsKey("matricule") ? (string)item["matricule"] : "";
    }
}
