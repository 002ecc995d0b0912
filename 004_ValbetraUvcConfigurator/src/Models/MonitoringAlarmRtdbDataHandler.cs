/*
 * Wraps one unsigned row, keeping its raw value and the same bits cast to MonitoringAlarms. Both
 * are refreshed from the sender on each change, before the base OnChanged runs.
 */
using Valbetra.Uvc.Rtdb;
using Valbetra.Uvc.Configurator.ViewModels;

namespace Valbetra.Uvc.Configurator.Models
{
    public class MonitoringAlarmRtdbDataHandler : RtdbDataHandler
    {
        private MonitoringAlarms alarms;
        private uint val;

        public MonitoringAlarmRtdbDataHandler(UIntRtdbRow row) 
            : base(new [] {row})
        {
            
        }

        public uint Value
        {
            get { return val; }
        }

        public MonitoringAlarms Alarms
        {
            get { return alarms; }
        }

        public bool Check(MonitoringAlarms alarm)
        {
            // True only when every bit of alarm is set, so a combined mask needs all of its flags.
            // A zero mask always returns true.
            return (this.alarms & alarm) == alarm;
        }

        protected override void OnChanged(IRtdbRow sender)
        {
            this.val = ((UIntRtdbRow) sender).Data;
            this.alarms = (MonitoringAlarms)this.val;
            base.OnChanged(sender);
        }

        protected override object GetValue()
        {
            return this.val;
        }
    }
}
