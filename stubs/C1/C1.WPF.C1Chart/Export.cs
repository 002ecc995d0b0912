// Stand-in for ComponentOne's commercial C1.WPF.C1Chart.Extended image export (assembly C1.WPF.C1Chart):
// SaveImage renders the chart at its actual size into the stream as BMP, JPEG or PNG.
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace C1.WPF.C1Chart.Extended {
	public enum ImageFormat { Bmp, Jpeg, Png }

	public static class Export {
		public static void SaveImage(this C1Chart chart, Stream stream, ImageFormat format) {
			int width = Math.Max(1, (int)Math.Ceiling(chart.ActualWidth));
			int height = Math.Max(1, (int)Math.Ceiling(chart.ActualHeight));
			// Drawn through a VisualBrush so the chart's offset in its parent does not shift the image.
			var visual = new DrawingVisual();
			using (var dc = visual.RenderOpen())
				dc.DrawRectangle(new VisualBrush(chart) { Viewbox = new Rect(0, 0, width, height), ViewboxUnits = BrushMappingMode.Absolute },
					null, new Rect(0, 0, width, height));
			var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
			bitmap.Render(visual);
			BitmapEncoder encoder = format == ImageFormat.Bmp ? new BmpBitmapEncoder()
				: format == ImageFormat.Jpeg ? (BitmapEncoder)new JpegBitmapEncoder() : new PngBitmapEncoder();
			encoder.Frames.Add(BitmapFrame.Create(bitmap));
			encoder.Save(stream);
		}
	}
}
