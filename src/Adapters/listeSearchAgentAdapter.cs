/*
 * Shows Agent objects as rows titled by last name then first name, with the matricule as detail
 * and the agent id as row id.
 */
using System.Collections.Generic;
using Android.Content;

namespace Volcan.Adapters
{
    public class listeSearchAgentAdapter : listeRowAdapter<Agent>
    {
        public listeSearchAgentAdapter(Context context, List<Agent> agents) : base(context, agents) { }

        protected override long Id(Agent item) => item.id;

        protected override string Title(Agent item) => item.last_name + " " + item.first_name;

        protected override string Detail(Agent item) => item.matricule;
    }
}
