namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// One row of the flow and pressure-drop table: a single flow with the pressure for each fan.
    /// </summary>
    public class FlowPresDropTableRow
    {
        private readonly FlowPressurePair exh;

        private readonly int flow;

        private readonly FlowPressurePair sup;

        public FlowPresDropTableRow(int flow, double fan1, double fan2)
        {
            this.flow = flow;

            // Fan1 is held in the sup field and Fan2 in exh.
            sup = new FlowPressurePair(flow, fan1);
            exh = new FlowPressurePair(flow, fan2);
        }

        public int Flow { get { return flow; } }

        public FlowPressurePair Fan1 { get { return sup; } }

        public FlowPressurePair Fan2 { get { return exh; } }
    }
}
