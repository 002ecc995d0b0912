// Stand-in for ComponentOne's commercial WPF chart (assembly C1.WPF.C1Chart): C1Chart, ChartData and
// DataSeries, only as far as the configurator's plot uses them. Each visible series is drawn as a
// polyline with round symbols: x = item index spread over the width, y = the value scaled to the
// height between the lowest and highest value of all visible series (one shared range, no axes).
// The chart redraws when ItemsSource raises CollectionChanged and when a series' Visibility,
// thickness, symbol size, stroke or ValuePath changes. Each DataSeries is an element of the chart's
// visual tree, so MouseEnter/MouseLeave/MouseUp fire when the pointer is over its line or symbols.
// XAML shape (xmlns:c1c="clr-namespace:C1.WPF.C1Chart;assembly=C1.WPF.C1Chart"):
//   <c1c:C1Chart x:Name="c1Chart1" Background="White">
//     <c1c:C1Chart.Data>
//       <c1c:ChartData x:Name="chartData" ItemsSource="{Binding Chart.Graphs}">
//         <c1c:DataSeries Tag="{x:Static vm:SeriesKind.RamIdxT0}" ValuePath="RamIdxT0" ConnectionStroke="Red"/>
//       </c1c:ChartData>
//     </c1c:C1Chart.Data>
//   </c1c:C1Chart>
// ValuePath names a public property of each item (read by reflection, converted with
// Convert.ToDouble; null is a gap in the line). PointTooltipTemplate, when set, is the tooltip of
// the series with the nearest point's value (a double) as its content.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace C1.WPF.C1Chart {
	public class C1Chart : Control {
		static C1Chart() {
			BackgroundProperty.OverrideMetadata(typeof(C1Chart),
				new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender));
		}

		public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(ChartData),
			typeof(C1Chart), new PropertyMetadata(null, (d, e) => ((C1Chart)d).OnDataChanged((ChartData)e.OldValue, (ChartData)e.NewValue)));

		public ChartData Data {
			get { return (ChartData)GetValue(DataProperty); }
			set { SetValue(DataProperty, value); }
		}

		void OnDataChanged(ChartData oldData, ChartData newData) {
			if (oldData != null) { RemoveVisualChild(oldData); RemoveLogicalChild(oldData); }
			if (newData != null) { AddLogicalChild(newData); AddVisualChild(newData); }
			InvalidateMeasure();
		}

		protected override int VisualChildrenCount { get { return Data == null ? 0 : 1; } }
		protected override Visual GetVisualChild(int index) { return Data; }
		protected override IEnumerator LogicalChildren { get { return (Data == null ? new object[0] : new object[] { Data }).GetEnumerator(); } }

		protected override void OnRender(DrawingContext dc) {
			dc.DrawRectangle(Background, null, new Rect(RenderSize));
		}
	}

	/// <summary>Holds the series (Children, the XAML content) and the items they plot (ItemsSource).</summary>
	public class ChartData : Panel {
		public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource",
			typeof(IEnumerable), typeof(ChartData), new PropertyMetadata(null, (d, e) => ((ChartData)d).OnItemsSourceChanged(e)));

		public IEnumerable ItemsSource {
			get { return (IEnumerable)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}

		void OnItemsSourceChanged(DependencyPropertyChangedEventArgs e) {
			var oldItems = e.OldValue as INotifyCollectionChanged;
			var newItems = e.NewValue as INotifyCollectionChanged;
			if (oldItems != null) oldItems.CollectionChanged -= ItemsChanged;
			if (newItems != null) newItems.CollectionChanged += ItemsChanged;
			Redraw();
		}

		void ItemsChanged(object sender, NotifyCollectionChangedEventArgs e) { Redraw(); }

		internal void Redraw() {
			foreach (UIElement child in Children) child.InvalidateVisual();
		}

		/// <summary>Lowest and highest value of all visible series.</summary>
		internal void GetRange(out double min, out double max) {
			var all = Children.OfType<DataSeries>().Where(s => s.Visibility == Visibility.Visible)
				.SelectMany(s => s.GetValues()).Where(v => !double.IsNaN(v)).ToList();
			min = all.Count == 0 ? 0 : all.Min();
			max = all.Count == 0 ? 0 : all.Max();
		}

		protected override Size MeasureOverride(Size availableSize) {
			foreach (UIElement child in Children) child.Measure(availableSize);
			return new Size();
		}

		protected override Size ArrangeOverride(Size finalSize) {
			foreach (UIElement child in Children) child.Arrange(new Rect(finalSize));
			return finalSize;
		}
	}

	/// <summary>One plotted line: the ValuePath property of each item of the parent ChartData's ItemsSource.</summary>
	public class DataSeries : FrameworkElement {
		const FrameworkPropertyMetadataOptions Render = FrameworkPropertyMetadataOptions.AffectsRender;

		public static readonly DependencyProperty ValuePathProperty = DependencyProperty.Register("ValuePath",
			typeof(string), typeof(DataSeries), new PropertyMetadata(null, (d, e) => ((DataSeries)d).RedrawAll()));
		public static readonly DependencyProperty ConnectionStrokeProperty = DependencyProperty.Register("ConnectionStroke",
			typeof(Brush), typeof(DataSeries), new FrameworkPropertyMetadata(Brushes.Black, Render));
		public static readonly DependencyProperty ConnectionStrokeThicknessProperty = DependencyProperty.Register(
			"ConnectionStrokeThickness", typeof(double), typeof(DataSeries), new FrameworkPropertyMetadata(1.0, Render));
		public static readonly DependencyProperty SymbolStrokeThicknessProperty = DependencyProperty.Register(
			"SymbolStrokeThickness", typeof(double), typeof(DataSeries), new FrameworkPropertyMetadata(1.0, Render));
		public static readonly DependencyProperty SymbolSizeProperty = DependencyProperty.Register("SymbolSize",
			typeof(Size), typeof(DataSeries), new FrameworkPropertyMetadata(new Size(5, 5), Render));
		public static readonly DependencyProperty PointTooltipTemplateProperty = DependencyProperty.Register(
			"PointTooltipTemplate", typeof(DataTemplate), typeof(DataSeries));

		public string ValuePath { get { return (string)GetValue(ValuePathProperty); } set { SetValue(ValuePathProperty, value); } }
		public Brush ConnectionStroke { get { return (Brush)GetValue(ConnectionStrokeProperty); } set { SetValue(ConnectionStrokeProperty, value); } }
		public double ConnectionStrokeThickness { get { return (double)GetValue(ConnectionStrokeThicknessProperty); } set { SetValue(ConnectionStrokeThicknessProperty, value); } }
		public double SymbolStrokeThickness { get { return (double)GetValue(SymbolStrokeThicknessProperty); } set { SetValue(SymbolStrokeThicknessProperty, value); } }
		public Size SymbolSize { get { return (Size)GetValue(SymbolSizeProperty); } set { SetValue(SymbolSizeProperty, value); } }
		public DataTemplate PointTooltipTemplate { get { return (DataTemplate)GetValue(PointTooltipTemplateProperty); } set { SetValue(PointTooltipTemplateProperty, value); } }

		ChartData Owner { get { return Parent as ChartData; } }

		void RedrawAll() { if (Owner != null) Owner.Redraw(); }

		internal List<double> GetValues() {
			var values = new List<double>();
			if (Owner == null || Owner.ItemsSource == null) return values;
			foreach (var item in Owner.ItemsSource) {
				var prop = item == null || ValuePath == null ? null : item.GetType().GetProperty(ValuePath);
				var value = prop == null ? null : prop.GetValue(item, null);
				values.Add(value == null ? double.NaN : Convert.ToDouble(value));
			}
			return values;
		}

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
			base.OnPropertyChanged(e);
			if (e.Property == VisibilityProperty) RedrawAll(); // the shared range changes with it
		}

		Point ToPoint(int index, int count, double value, double min, double max) {
			double x = count > 1 ? index * ActualWidth / (count - 1) : ActualWidth / 2;
			double y = max > min ? ActualHeight - (value - min) / (max - min) * ActualHeight : ActualHeight / 2;
			return new Point(x, y);
		}

		protected override void OnRender(DrawingContext dc) {
			if (Owner == null) return;
			double min, max;
			Owner.GetRange(out min, out max);
			var values = GetValues();
			var line = new StreamGeometry();
			var symbols = new GeometryGroup();
			using (var ctx = line.Open()) {
				bool open = false;
				for (int i = 0; i < values.Count; i++) {
					if (double.IsNaN(values[i])) { open = false; continue; }
					var p = ToPoint(i, values.Count, values[i], min, max);
					if (open) ctx.LineTo(p, true, true); else ctx.BeginFigure(p, false, false);
					open = true;
					symbols.Children.Add(new EllipseGeometry(p, SymbolSize.Width / 2, SymbolSize.Height / 2));
				}
			}
			var thickness = Math.Max(ConnectionStrokeThickness, SymbolStrokeThickness);
			dc.DrawGeometry(null, new Pen(Brushes.Transparent, thickness + 6), line); // wider hit area for the mouse
			dc.DrawGeometry(null, new Pen(ConnectionStroke, ConnectionStrokeThickness), line);
			dc.DrawGeometry(Brushes.White, new Pen(ConnectionStroke, SymbolStrokeThickness), symbols);
		}

		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);
			var values = GetValues();
			if (PointTooltipTemplate == null || values.Count == 0) { ToolTip = null; return; }
			int i = values.Count > 1 ? (int)Math.Round(e.GetPosition(this).X / ActualWidth * (values.Count - 1)) : 0;
			var tip = ToolTip as ToolTip ?? new ToolTip();
			tip.ContentTemplate = PointTooltipTemplate;
			tip.Content = values[Math.Max(0, Math.Min(values.Count - 1, i))];
			ToolTip = tip;
		}
	}
}
