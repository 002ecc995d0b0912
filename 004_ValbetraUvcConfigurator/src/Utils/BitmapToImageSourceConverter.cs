/*
 * WPF value converter that turns a System.Drawing Bitmap into a BitmapImage by encoding it as PNG
 * into memory; conversion back is not supported.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Valbetra.Uvc.Configurator.Utils
{
    public sealed class BitmapToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Bitmap bitmap = value as Bitmap;
            // Anything that is not a Bitmap, including null, yields null, so the binding target
            // shows no image.
            if (bitmap == null) return null;
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                stream.Position = 0;

                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = stream;
                // OnLoad makes the image decode the whole stream during EndInit, which is why the
                // stream can be disposed as soon as the method returns.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();

                return bitmapImage;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Not convert from image source to bitmap.");
        }
    }
}
