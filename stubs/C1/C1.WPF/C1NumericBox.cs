// Stand-in for ComponentOne's commercial WPF control C1.WPF.C1NumericBox (assembly C1.WPF): a text box
// holding a number in Value (two-way bindable). Typed text is parsed when the box loses focus or
// on Enter; text that is not a number puts the last Value back.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.componentone.com/winfx/2006/xaml", "C1.WPF")]

namespace C1.WPF {
	public class C1NumericBox : TextBox {
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double),
			typeof(C1NumericBox), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
				(d, e) => ((C1NumericBox)d).ShowValue()));

		public C1NumericBox() { ShowValue(); }

		public double Value {
			get { return (double)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}

		void ShowValue() { Text = Value.ToString(CultureInfo.CurrentCulture); }

		void Commit() {
			double v;
			if (double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out v)) Value = v;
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
