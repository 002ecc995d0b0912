/*
 * Keeps the latest pollution level of one unsigned row as a PollutionLevels value and derives the
 * clogged flag from it. OnChanged converts the row's data before calling the base, so anything the
 * base does next already sees the new level.
 */
using Valbetra.Uvc.Configurator.ViewModels;
using Valbetra.Uvc.Rtdb;

namespace Valbetra.Uvc.Configurator.Models
{
    /// <summary>
    /// The filter's pollution level; the top level means the filter is clogged.
    /// </summary>
    public class FilterRtdbDataHandler : RtdbDataHandler
    {
        private PollutionLevels val;

        public FilterRtdbDataHandler(UIntRtdbRow pollutionLevel)
            : base(pollutionLevel)
        {
        }

        public new PollutionLevels Value
        {
            get { return val; }
        }

        public bool IsFilterClog
        {
            get { return val >= PollutionLevels.Level3; }
        }

        protected override void OnChanged(IRtdbRow sender)
        {
            // The enum cast does not check the number, so a value with no named level is stored as
            // is.
            val = (PollutionLevels) ((UIntRtdbRow) sender).Data;
            base.OnChanged(sender);
        }

        protected override object GetValue()
        {
            return val;
        }
    }
}
