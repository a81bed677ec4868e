using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Media.Imaging;
using FileMode = System.IO.FileMode;
using Image = System.Drawing.Image;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services
{
    using RiaFramwork = Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// Static helpers that resize images, check that a file decodes as an image and count pixel
    /// colours, using either WPF imaging or System.Drawing depending on the method.
    /// </summary>
    public static class ImageService
    {
        public static byte[] ResizeImageByteArray(byte[] byteArray, int maxSize)
        {
            // creating MD5 encoded string to sanitize file name
            string fileNameCleansed;
            // The MD5 hash only derives a short, repeatable name suffix from the image content; it
            // is not used for security here.
            using (var md5Hash = new MD5CryptoServiceProvider())
                fileNameCleansed = GetPathSafeString(Convert.ToBase64String(md5Hash.ComputeHash(byteArray)));

            // creating temp file names
            var tempFileInputBase = Path.GetTempFileName();
            var tempFuleNameInput = tempFileInputBase + fileNameCleansed;
            // Path.GetTempFileName creates an empty file, and the suffix is appended to that name,
            // so each call creates that empty file beside the two files written here.
            var tempFileResultBase = Path.GetTempFileName();
            var tempFileNameResult = tempFileResultBase + fileNameCleansed;

            try
            {
                // writing byte array to file
                File.WriteAllBytes(tempFuleNameInput, byteArray);

                // resising image to temp file
                ResizeImage(tempFuleNameInput, tempFileNameResult, maxSize);

                // read result and cleanup temp files
                var result = File.ReadAllBytes(tempFileNameResult);
                // If ResizeImage failed it has already deleted both files, so ReadAllBytes above
                // throws before these deletes are reached.
                File.Delete(tempFuleNameInput);
                File.Delete(tempFileNameResult);

                return result;
            }
            finally
            {
                File.Delete(tempFileInputBase);
                File.Delete(tempFileResultBase);
            }
        }

        /// <summary>
        /// reads a image from file and resizes it to specified maximum width
        /// </summary>
        /// <param name="fileName">filename + path as string</param>
        /// <param name="maxWidth">maximum witdth after resize</param>
        /// <param name="maxHeight">maximum heigth after resize</param>
        /// <returns>resized image as byte[]</returns>
        public static byte[] ReadAndResizeImage(string fileName, int maxWidth, int maxHeight)
        {
            var sourceImage = Image.FromFile(fileName);
            var maxImageWidth = maxWidth;
            var maxImageHeight = maxHeight;
            // Keeps the aspect ratio by holding the longer side at its limit. For example, an
            // 800x400 source with maxWidth 100 gives height 400*100/800 = 50. Unlike ResizeImage,
            // a smaller source is scaled up too.
            if (sourceImage.Width > sourceImage.Height)
            {
                // Integer arithmetic truncates, so a very wide image can give a height of 0, and
                // the Bitmap constructor then throws outside the try.
                maxImageHeight = sourceImage.Height * maxImageWidth / sourceImage.Width;
            }
            else
            {
                // Square images take this branch, so for them only maxHeight decides the size.
                maxImageWidth = sourceImage.Width * maxImageHeight / sourceImage.Height;
            }

            // The bitmap is created with the source pixel format. Graphics.FromImage throws for
            // indexed formats, and the catch below then retries with the default format.
            var resultImage = new Bitmap(maxImageWidth, maxImageHeight, sourceImage.PixelFormat);
            try
            {
                using (var graphics = Graphics.FromImage(resultImage))
                {
                    graphics.CompositingQuality = CompositingQuality.HighQuality;
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    graphics.SmoothingMode = SmoothingMode.HighQuality;
                    graphics.DrawImage(sourceImage, 0, 0, resultImage.Width, resultImage.Height);
                }
                var ms = new MemoryStream();
                resultImage.Save(ms, ImageFormat.Png);
                // Output is always PNG, whatever the input format was.
                return ms.ToArray();
            }
            catch (Exception ex)
            {
                // maybe there is no pixel format for the icon

                // Try again without physic pixel format
                var result = GetIconWithoutPixelFormat(new Bitmap(maxImageWidth, maxImageHeight), sourceImage);
                // Returning here skips the logging, so a fallback that succeeds is invisible to
                // the user.
                if(result != null)
                {
                    return result;
                }
                // If the result is null, we dont know what happend. Simply log and output
                RiaFramwork.ErrorProvider.Instance.LogError(string.Format("The icon '{0}' cannot be loaded. Exception: '{1}'", fileName, ex.Message), ex);
                RiaFramwork.OutputProvider.Instance.AddMessage(RiaFramework.RiaServiceInterface.MessageType.Warning, LocalizationService.Localize("_MESSAGE_|ImageService_LoadIconException"));
            }
            finally
            {
                sourceImage.Dispose();
            }

            // Null means neither attempt produced an image. The error has already been logged and
            // shown.
            return null;
        }

        /// <summary>
        /// Fallback drawing onto a bitmap in the default pixel format. It returns null on any
        /// failure, which lets the caller do the reporting.
        /// </summary>
        private static byte[] GetIconWithoutPixelFormat(Bitmap resultImage, Image originalImage)
        {
            try
            {
                using (var graphics = Graphics.FromImage(resultImage))
                {
                    graphics.CompositingQuality = CompositingQuality.HighQuality;
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    graphics.SmoothingMode = SmoothingMode.HighQuality;
                    graphics.DrawImage(originalImage, 0, 0, resultImage.Width, resultImage.Height);
                    var ms = new MemoryStream();
                    resultImage.Save(ms, ImageFormat.Png);
                    return ms.ToArray();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// resize the specified image
        /// </summary>
        /// <param name="sourceFile">the file to resize</param>
        /// <param name="targetFile">target file name</param>
        /// <param name="maxSize">the maximum width or height</param>
        public static void ResizeImage(string sourceFile, string targetFile, int maxSize)
        {
            // On failure this method deletes both the source and the target file, so callers must
            // not pass a file they want to keep.
            try
            {
                // create stream for source file
                using (var stream = new FileStream(sourceFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // get bitmapframe with original image
                    var originalImage = BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.None).Frames[0];
                    // The decoder has moved the stream; rewinding lets the BitmapImage decode the
                    // same stream from its start.
                    stream.Seek(0, SeekOrigin.Begin);

                    // create target bitmapimage
                    var resizedImage = new BitmapImage();
                    resizedImage.BeginInit();
                    // The stream must stay open until EndInit, which is inside the using block,
                    // because BitmapImage reads it there.
                    resizedImage.StreamSource = stream;

                    // set target decode height and width based on original images side orientation
                    if (originalImage.Width > originalImage.Height &&
                        originalImage.Width > maxSize)
                    {
                        // Landscape and larger than maxSize. For example, 2000x1000 with maxSize
                        // 500 gives 1000*500/2000 = 250 high.
                        resizedImage.DecodePixelHeight = (int)(originalImage.Height * maxSize / originalImage.Width);
                        resizedImage.DecodePixelWidth = maxSize;
                    }

                    // The >= puts square images in the portrait branch, so at most one of these
                    // two branches runs. An image within maxSize on both sides keeps its size.
                    if (originalImage.Height >= originalImage.Width &&
                        originalImage.Height > maxSize)
                    {
                        resizedImage.DecodePixelWidth = (int)(originalImage.Width * maxSize / originalImage.Height);
                        resizedImage.DecodePixelHeight = maxSize;
                    }

                    resizedImage.EndInit();

                    // save resized image to target file
                    PngBitmapEncoder encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(resizedImage));
                    using (var targetStream = new FileStream(targetFile, FileMode.Create, FileAccess.Write))
                    {
                        encoder.Save(targetStream);
                    }
                }
            }
            catch (Exception)
            {
                RiaFramwork.OutputProvider.Instance.AddMessage(RiaFramework.RiaServiceInterface.MessageType.Error, LocalizationService.BuildMessage("ImageResizer_ResizeOperationFailed"));

                // cleanup temp files
                File.Delete(sourceFile);
                File.Delete(targetFile);
            }
        }

        /// <summary>
        /// Returns false only when no decoder supports the file. Other errors, such as a missing
        /// file, reach the caller as exceptions.
        /// </summary>
        public static bool IsValidImage(string sourceFile)
        {
            try
            {
                // create stream for source file
                using (var stream = new FileStream(sourceFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // get bitmapframe with original image
                    var originalImage = BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.None).Frames[0];
                }
            }
            catch (NotSupportedException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// method strips all unwanted characters from string so that it can safely be used for naming files
        /// </summary>
        /// <param name="dirtyString"></param>
        /// <returns></returns>
        public static string GetPathSafeString(string dirtyString)
        {
            // Base64 output contains '+', '/' and '=', and each of these becomes '_'.
            return System.Text.RegularExpressions.Regex.Replace(dirtyString, @"[^a-zA-Z0-9_.]", "_");
        }

        public static System.Drawing.Color GetDominantColor(byte[] imageBytes)
        {
            // A null input gives White, but an image with only transparent pixels gives
            // default(Color), which is Empty, from the FirstOrDefault below.
            if (imageBytes == null)
                return System.Drawing.Color.White;

            var image = GetImageFromBytes(imageBytes);

            var colorHits = new Dictionary<System.Drawing.Color, int>();

            for (var x = 0; x < image.Width; x++)
            {
                for (var y = 0; y < image.Height; y++)
                {
                    var pixel = image.GetPixel(x, y);
                    // Fully transparent pixels are skipped so that they cannot win the count.
                    if (pixel.A == 0) continue;

                    // Color equality also compares the alpha value, so the same RGB with different
                    // alpha counts as separate colours.
                    if (colorHits.ContainsKey(pixel))
                        colorHits[pixel]++;
                    else
                        colorHits.Add(pixel, 1);
                }
            }
            image.Dispose();

            var color = colorHits.OrderByDescending(pair => pair.Value).FirstOrDefault().Key;
            return color;
        }

        /// <summary>
        /// Gets the dominant color.
        /// This function will change the image pixel format to ARGB32, if another pixel format is given.
        /// </summary>
        /// <param name="imageBytes">The image bytes.</param>
        /// <returns></returns>
        public static System.Drawing.Color GetDominantColorBitwise(byte[] imageBytes)
        {
            return GetDominantColorBitwise(imageBytes, System.Drawing.Color.White);
        }

        /// <summary>
        /// Gets the dominant color.
        /// This function will change the image pixel format to ARGB32, if another pixel format is given.
        /// </summary>
        /// <param name="imageBytes">The image bytes.</param>
        /// <returns></returns>
        public static System.Drawing.Color GetDominantColorBitwise(byte[] imageBytes, System.Drawing.Color defaultColor)
        {
            if (imageBytes == null)
                return defaultColor;

            var colorHits = new Dictionary<System.Drawing.Color, int>();

            var image = GetImageFromBytes(imageBytes);

            BitmapData bitmapData = null;
            try
            {
                bitmapData = image.LockBits(new System.Drawing.Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadOnly, image.PixelFormat);

                // This throws for any format other than 24 or 32 bit. The catch below swallows it,
                // and the method then returns defaultColor.
                var bitsPerPixel = GetBitsPerPixel(bitmapData.PixelFormat);
                // Stride can include padding at the end of each row. The loop steps through each
                // row up to its pixel width, so padding bytes are skipped.
                var size = bitmapData.Stride * bitmapData.Height;
                var data = new byte[size];

                // Copy image data
                Marshal.Copy(bitmapData.Scan0, data, 0, size);

                for (var y = 0; y < bitmapData.Height; y++)
                for (var i = y * bitmapData.Stride; i < y * bitmapData.Stride + bitmapData.Width * (bitsPerPixel / 8); i += bitsPerPixel / 8)
                {
                    // Without an alpha byte, as in 24-bit images, every pixel counts as fully
                    // opaque.
                    var alpha = 255; // We will set it to 255, so image proccessing softwares like paint.net or gimp will not recognize it
                    if (bitsPerPixel == 32)
                    {
                        // Get alpha value. It is important to check the alpha value
                        // to ignore 100% transparent pixels. This prevents the function
                        // from returning images as black.
                        alpha = data[i + 3];
                        if (alpha == 0)
                        {
                            continue;
                        }
                    }
                    // GDI+ stores pixels in memory as B, G, R, then A.
                    var b = data[i];
                    var g = data[i + 1];
                    var r = data[i + 2];

                    var color = System.Drawing.Color.FromArgb(alpha, r, g, b);

                    if (colorHits.ContainsKey(color))
                        colorHits[color]++;
                    else
                        colorHits.Add(color, 1);
                }
                // Unlocking happens inside the try on success and in the catch on failure, so the
                // bits are released exactly once.
                image.UnlockBits(bitmapData);
            }
            catch
            {
                if (bitmapData != null)
                    image.UnlockBits(bitmapData);
            }
            finally
            {
                image.Dispose();
            }

            // No counted pixels, either because all were transparent or because the format was
            // unsupported, gives defaultColor.
            if (colorHits.Count == 0)
                return defaultColor;

            return colorHits.OrderByDescending(pair => pair.Value).FirstOrDefault().Key;
        }

        private static byte GetBitsPerPixel(PixelFormat pixelFormat)
        {
            switch (pixelFormat)
            {
                case PixelFormat.Format24bppRgb:
                    return 24;
                case PixelFormat.Format32bppArgb:
                case PixelFormat.Format32bppRgb:
                case PixelFormat.Format32bppPArgb:
                    return 32;
                default:
                    throw new ArgumentException("Only 24 and 32 bit images are supported");
            }
        }

        private static Bitmap GetImageFromBytes(byte[] imageBytes)
        {
            // Disposing the stream after constructing the Bitmap is a documented GDI+ pitfall:
            // later access to the image can fail.
            using (var stream = new MemoryStream(imageBytes))
            {
                var result = new Bitmap(stream);
                return result;
            }
        }
    }
}
