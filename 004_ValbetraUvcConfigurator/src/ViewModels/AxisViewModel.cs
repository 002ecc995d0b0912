/*
 * Holds axis labels fixed at construction (null from the parameterless constructor) and a
 * visibility flag that starts false and notifies bindings on every set.
 */
namespace Valbetra.Uvc.Configurator.ViewModels
{
	public class AxisViewModel : ViewModelLocal
	{
		private bool isVisible;
		private readonly AxisLabels[] labs;

		public AxisViewModel()
			:this(null)
		{
		}

		public AxisViewModel(AxisLabels[] labels)
		{
			isVisible = false;
			labs = labels;
		}

		public bool IsVisible
		{
			get { return isVisible; }
			set
			{
				isVisible = value;
				RaisePropertyChanged("IsVisible");
			}
		}

		public AxisLabels[] Labels
		{
			get { return labs; }
		}
	}
}
