/*
 * One row of a flow against pressure drop table: a flow value plus one flow and pressure pair per
 * fan, each built from the row's flow and that fan's pressure value.
 */
namespace Valbetra.Uvc.Configurator.ViewModels
{
    public class FlowPresDropTableRow
    {
        private readonly FlowPressurePair fan2Pair;

        private readonly int flow;

        private readonly FlowPressurePair fan1Pair;

        public FlowPresDropTableRow(int flow, double fan1, double fan2)
        {
            this.flow = flow;

            fan1Pair = new FlowPressurePair(flow, fan1);
            fan2Pair = new FlowPressurePair(flow, fan2);
        }

        public int Flow { get { return flow; } }

        public FlowPressurePair Fan1 { get { return fan1Pair; } }

        public FlowPressurePair Fan2 { get { return fan2Pair; } }
    }
}
