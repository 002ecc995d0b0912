/*
 * Holds a minimum, maximum and current value, notifies bindings when they change, and raises
 * ValueChanged for accepted changes of the current value.
 */
using System;

namespace Valbetra.Uvc.Configurator.ViewModels
{
	public class ScopeViewModel : ViewModelLocal
	{
		private double min;
		private double max;

		private double value;

		public double Min
		{
			get { return min; }
			// Min and Max notify on every set, even when the value is unchanged.
			set { min = value; RaisePropertyChanged("Min"); }
		}

		public double Max
		{
			get { return max; }
			set { max = value; RaisePropertyChanged("Max"); }
		}

		public double Value
		{
			get { return value; }
			set
			{
                // Changes of 0.01 or less are ignored: from 5.00, setting 5.005 keeps 5.00 and
                // raises nothing, while 5.02 is stored and notified.
                if (Math.Abs(this.value - value) > 0.01)
                {
                    this.value = value;
                    RaisePropertyChanged("Value");
                    OnValueChanged(this.value);
                }
			}
		}

		public event Action<double> ValueChanged;
		private void OnValueChanged(double val)
		{ if (ValueChanged != null) ValueChanged(val); }
	}
}
