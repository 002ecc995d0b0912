/*
 * Dialog code-behind for choosing a date on a calendar and a time of day in an editor, with an
 * analog clock kept in step with the time. Callers preset it with SetDateTime and read GetResult;
 * OK and Cancel set DialogResult and close the window.
 */
namespace Valbetra.Uvc.Configurator.View
{
	using System;
	using System.Windows;
	using Controls;

	/// <summary>
	/// Логика взаимодействия для DateTimeEditor.xaml
	/// </summary>
	public partial class DateTimeEditor
	{
		#region Constructors and Destructors

		public DateTimeEditor()
		{
			this.InitializeComponent();
		}

		#endregion		

		#region Public Methods

		public void SetDateTime(DateTime dt)
		{
			 this.calendar.SelectedDate = dt;

			var t = dt.TimeOfDay;
			this.clock.Update(t);
			this.timeEditor.Value = t;
		}

		#endregion

		#region Event Handling

		private void TimeEditorValueChanged(object sender, C1.WPF.DateTimeEditors.NullablePropertyChangedEventArgs<TimeSpan> e)
		{
			// A cleared time editor reports null, which the clock shows as midnight.
			this.clock.Update(e.NewValue ?? new TimeSpan());
		}		

		#endregion
		public DateTime GetResult()
		{
			// An unset date or time falls back to the current one, and milliseconds are dropped.
			var date = this.calendar.SelectedDate ?? DateTime.Now;
			var time = this.timeEditor.Value ?? DateTime.Now.TimeOfDay;
			return new DateTime(date.Year, date.Month, date.Day,
									  time.Hours, time.Minutes, time.Seconds);
		}

		private void CancelClick(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
			this.Close();
		}

		private void OkClick(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
			this.Close();
		}
	}
}
