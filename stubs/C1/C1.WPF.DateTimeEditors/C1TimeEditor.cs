// Stand-in for ComponentOne's commercial WPF time editor C1.WPF.DateTimeEditors.C1TimeEditor (assembly
// C1.WPF.DateTimeEditors) and its NullablePropertyChangedEventArgs<T>: a text box showing the time of
// day as hh:mm:ss in Value (TimeSpan?, two-way bindable) that raises ValueChanged when Value changes.
// Typed text is parsed when the box loses focus or on Enter: empty text clears Value, a time of day
// (e.g. "14:05" or "14:05:09") sets it, anything else puts the last Value back.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace C1.WPF.DateTimeEditors {
	public class NullablePropertyChangedEventArgs<T> : EventArgs where T : struct {
		public NullablePropertyChangedEventArgs(T? oldValue, T? newValue) { OldValue = oldValue; NewValue = newValue; }
		public T? OldValue { get; private set; }
		public T? NewValue { get; private set; }
	}

	public class C1TimeEditor : TextBox {
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(TimeSpan?),
			typeof(C1TimeEditor), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
				(d, e) => ((C1TimeEditor)d).OnValueChanged((TimeSpan?)e.OldValue, (TimeSpan?)e.NewValue)));

		public event EventHandler<NullablePropertyChangedEventArgs<TimeSpan>> ValueChanged;

		public TimeSpan? Value {
			get { return (TimeSpan?)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}

		void ShowValue() { Text = Value.HasValue ? Value.Value.ToString(@"hh\:mm\:ss") : string.Empty; }

		void OnValueChanged(TimeSpan? oldValue, TimeSpan? newValue) {
			ShowValue();
			var handler = ValueChanged;
			if (handler != null) handler(this, new NullablePropertyChangedEventArgs<TimeSpan>(oldValue, newValue));
		}

		void Commit() {
			TimeSpan t;
			if (string.IsNullOrWhiteSpace(Text)) Value = null;
			else if (TimeSpan.TryParse(Text.Trim(), CultureInfo.InvariantCulture, out t) && t >= TimeSpan.Zero && t.Days == 0)
				Value = t;
			ShowValue();
		}

		protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e) {
			Commit();
			base.OnLostKeyboardFocus(e);
		}

		protected override void OnKeyDown(KeyEventArgs e) {
			if (e.Key == Key.Enter) Commit();
			base.OnKeyDown(e);
		}
	}
}
