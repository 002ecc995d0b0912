/*
 * Turns raw progress counts into whole percentages and passes them to subscribers. SetMax sets the
 * divisor to one hundredth of the maximum, and RaiseProgressChanged divides each raw value by it
 * and rounds down. Handlers are added and removed under a lock.
 */
using System;
using System.Runtime.CompilerServices;

namespace Valbetra.Uvc.Configurator.DeviceLogsManager
{
    sealed class ProgressMaster
    {
        const double MinFactor = 0.0001;

        double factor;

        public ProgressMaster()
        {
            factor = MinFactor;
        }

        public void SetMax(int rawMax)
        {
            // For example, rawMax 250 gives factor 2.5, so a raw value of 125 is reported as 50.
            factor = rawMax / 100.0;

            // A maximum of 0 would make factor 0, so it is replaced by MinFactor to keep the later
            // division from dividing by zero.
            if (Math.Abs(factor - 0) < MinFactor)
                factor = MinFactor;
        }

        Action<int> progressChanged;

        public event Action<int> ProgressChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { progressChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { progressChanged -= value; }
        }

        public void RaiseProgressChanged(int rawValue)
        {
            var percent = (int)Math.Floor(rawValue / factor);

            // Reading the delegate into a local means a handler removed on another thread between
            // the null check and the call cannot leave a null to invoke.
            var ev = progressChanged;
            if (ev != null)
            {
                ev(percent);
            }
        }

    }
}
