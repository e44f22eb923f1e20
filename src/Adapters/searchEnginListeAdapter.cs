using Android.Content;

namespace Volcan
{
    /// <summary>
    /// Engins whose code, name or plate contains the text, with distance and direction once known.
    /// </summary>
    public class searchEnginListeAdapter : listeRowAdapter<Engin>
    {
        public searchEnginListeAdapter(Context context, string text) : base(context, new Engin().GetListe().FindAll(e => Db.Has(e.code, text) || Db.Has(e.name, text) || Db.Has(e.plate_number, text))) { }

        protected override long Id(Engin item) => item.id;

        protected override string Title(Engin item) => item.code + " - " + item.name;

        protected override string Detail(Engin item) => item.plate_number + (item.distance > 0 ? string.Format(" - {0:0.0} km, {1}°", item.distance, item.fleche) : "");
    }
}
