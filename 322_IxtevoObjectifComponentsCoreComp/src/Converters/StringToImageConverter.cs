/*
 * Decodes a Base64 string into a bitmap for display. Input that cannot be decoded is reported to
 * the shared error provider and returns null. ConvertBack throws, so the converter suits one-way
 * bindings only.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    [ValueConversion(typeof(string), typeof(BitmapImage))]
    public class StringToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any non-null value is converted to text with ToString, so a value that is not a
            // string is decoded from its string form.
            if (value == null || string.IsNullOrEmpty(value.ToString()))
            {
                return null;
            }

            try
            {
                // Invalid Base64 and image data that cannot be decoded both end up in the catch
                // below.
                using (MemoryStream stream = new MemoryStream(System.Convert.FromBase64String(value.ToString())))
                {
                    BitmapImage bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    // A second stream over a copy of the bytes becomes the image source, so the
                    // image keeps a stream that is not disposed when the using block ends.
                    bitmapImage.StreamSource = new MemoryStream(stream.ToArray());
                    bitmapImage.EndInit();
                    return bitmapImage;
                }
            }
            catch
            {
                string error =
                    MessageBuilder.Instance.BuildMessage("CoreComponent_Exceptions_ImageCorruptedException");

                ErrorProvider.Instance.AddError(new GeneralError(error, ""));
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
