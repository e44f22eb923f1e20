/*
 * Turns a JSON array of service lines into rows titled by the nested service name and keyed by
 * service_id.
 */
using System.Json;
using System.Collections.Generic;
using Android.Content;

namespace Volcan
{
    public class listePrestationAdapter : listeRowAdapter<JsonValue>
    {
        public listePrestationAdapter(Context context, JsonValue prestations) : base(context, new List<JsonValue>((IEnumerable<JsonValue>)prestations)) { }

        protected override long Id(JsonValue item) => (long)item["service_id"];

        protected override string Title(JsonValue item) => (string)item["service"]["name"];

        /// <summary>
        /// Trimming the quotes gives the bare text whether quantity is a JSON string or a JSON
        /// number.
        /// </summary>
        protected override string Detail(JsonValue item) => item["quantity"].ToString().Trim('"') + " " + (string)item["service"]["unit"]["name"];
    }
}
