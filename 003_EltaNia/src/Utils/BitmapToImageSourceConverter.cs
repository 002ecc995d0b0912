/*
 * Converts a System.Drawing Bitmap into a WPF BitmapImage for binding by saving it as PNG into
 * memory and decoding it back. Any value that is not a Bitmap becomes null, and converting back is
 * not supported.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.IO;
using System.Windows.Media.Imaging;
using System.Drawing;

namespace EltaNia.Utils
{
    public sealed class BitmapToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Bitmap bitmap = value as Bitmap;

            if (bitmap == null)
                return null;

            using (var memoryStream = new MemoryStream())
            {
                bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);

                // Saving leaves the stream at its end, so it must be rewound before decoding.
                memoryStream.Position = 0;

                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memoryStream;
                // OnLoad decodes the image at EndInit, so it stays valid after the stream is
                // disposed.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();

                return bitmapImage;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("Not convert from image source to bitmap.");
        }
    }
}
