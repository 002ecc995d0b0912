using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Valbetra.Uvc.Configurator.View.Controls
{
	/// <summary>
	/// Interaction logic for Clock.xaml
	/// </summary>
	public partial class Clock : UserControl
	{
		public Clock() {
			InitializeComponent();
		}

		/// <summary>
		/// Отображение времени
		/// </summary>
		/// <param name="time">Время для отображения</param>
		public void Update(TimeSpan time) {
			// 360 degrees over 60 seconds or minutes gives 6 degrees per unit.
			this.secondRotate.Angle = time.Seconds * 6;
			this.minuteRotate.Angle = time.Minutes * 6;
			// The hour hand moves 30 degrees per hour plus 0.5 per minute, so 3:30 gives 105
			// degrees.
			this.hourRotate.Angle = time.Hours * 30 + time.Minutes * 0.5;
		}
	}
}
