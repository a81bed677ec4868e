/*
 * Turns a byte array into a WPF bitmap for display, and turns the bitmap back into bytes read from
 * its source stream. Convert copies the bytes into a new memory stream and leaves it attached to
 * the image as its StreamSource, and ConvertBack later reads that stream. If the image cannot be
 * decoded, the error goes to the shared error provider and the binding gets null instead of an
 * exception.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    [ValueConversion(typeof(string), typeof(BitmapImage))]
    public class ByteArrayToImageConverter : IValueConverter
    {
        /// <summary>
        /// Shared instance for use from XAML bindings; the converter holds no state of its own.
        /// </summary>
        public static ByteArrayToImageConverter Instance = new ByteArrayToImageConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            byte[] v = value as byte[];
            // Null, any type other than byte[], and a zero-length array all give null, so no image
            // is shown.
            if (v == null || v.Length == 0)
            {
                return null;
            }

            try
            {
                using (MemoryStream stream = new MemoryStream(v))
                {
                    BitmapImage bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    // The image source is a second stream over a copy of the bytes, not the stream
                    // in the using block, which is disposed on return; ConvertBack reads this
                    // second stream.
                    bitmapImage.StreamSource = new MemoryStream(stream.ToArray());
                    bitmapImage.EndInit();
                    return bitmapImage;
                }
            }
            catch
            {
                string error =
                    LocalizationService.BuildMessage("CoreComponent_Exceptions_ImageCorruptedException");
                // Decoding failures end here: the localized message is queued as a general error
                // and null is returned below.
                ErrorProvider.Instance.AddError(new GeneralError(error, ""));
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            BitmapImage bitmap = value as BitmapImage;
            if (bitmap != null)
            {
                Stream stream = bitmap.StreamSource;

                byte[] bytes = null;
                // An image with no source stream, or an empty one, converts back to null rather
                // than to an empty array.
                if (stream != null && stream.Length > 0L)
                {
                    // Reads from the start of the stream and leaves the image's source stream open,
                    // so the same image can be converted back again.
                    stream.Position = 0L;
                    using (BinaryReader br = new BinaryReader(stream, System.Text.Encoding.UTF8, true))
                    {
                        bytes = br.ReadBytes((int)stream.Length);
                    }
                }

                return bytes;
            }
            // Any value that is not a BitmapImage, null included, converts back to an empty array.
            return new byte[0];
        }
    }
}
