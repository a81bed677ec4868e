namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
  using System;
  using System.Collections.Generic;
  using System.Drawing.Imaging;
  using System.IO;
  using System.Linq;
  using System.Windows.Data;
  using System.Windows.Media.Imaging;

  using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControlsCommon;

  /// <summary>Converter for conversion given filepath <see cref="string"/> to a <see cref="System.Windows.Media.ImageSource"/> icon.</summary>
  public class FileToIconOrThumbnailConverter : IMultiValueConverter
  {
    /// <summary>Gets an exemplary <see cref="FileToIconOrThumbnailConverter"/> instance.</summary>
    public static FileToIconOrThumbnailConverter Instance = new FileToIconOrThumbnailConverter();

    /// <summary>The cached icons.</summary>
    private readonly IDictionary<Tuple<string, ShellIconKind>, BitmapImage> _cachedIcons = new Dictionary<Tuple<string, ShellIconKind>, BitmapImage>();

    /// <summary>The cached thumbnails.</summary>
    private readonly IDictionary<Tuple<string, string, DateTime, ShellThumbnailKind>, System.Windows.Media.ImageSource> _cachedThumbnails = new Dictionary<Tuple<string, string, DateTime, ShellThumbnailKind>, System.Windows.Media.ImageSource>();

    /// <summary>Returns either an icon image source for entities having a source file path or a co-located icon image source for entities having no source file path.</summary>
    /// <param name="values">The values.</param>
    /// <param name="targetType">Not used.</param>
    /// <param name="parameter">The parameter.</param>
    /// <param name="culture">Ignored.</param>
    /// <returns>Returns either an icon image source for entities having a source file path or a co-located icon image source for entities having no source file path.</returns>
    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // Stays null if the input values cannot be read, so the binding gets null instead of an
      // exception.
      System.Windows.Media.ImageSource imageSource = null;
      var convertValues = new ConvertValues();
      try
      {
        // values[0] must be a string path; a non-string throws here and the method returns null.
        // Example: "C:\a\report.pdf" gives ".pdf" and "report".
        convertValues.FileExtension = Path.GetExtension((string)values[0]);
        convertValues.FileNameWithoutExtension = Path.GetFileNameWithoutExtension((string)values[0]);
        // Only a four-value binding supplies folder, local path and checksum; with fewer values
        // those stay null and only the icon branch or the extension icon can result.
        if (values.Length == 4)
        {
          convertValues.WorkingFolderPath = (string)values[1];
          convertValues.LocalFilePath = (string)values[2];
          // Lower-cased so checksums differing only in case share one thumbnail cache entry; a
          // null checksum becomes empty.
          convertValues.Checksum = values[3] != null ? ((string)values[3]).ToLower() : string.Empty;
        }
      }
      catch (Exception)
      {
        return imageSource;
      }

      try
      {
        // The parameter decides the mode: an icon kind returns a plain shell icon, a thumbnail
        // kind tries a thumbnail. A null parameter throws in ToLower and is swallowed below,
        // returning null.
        if (TryParseShellIconKind((string)parameter, out var shellIconKind))
        {
          imageSource = this.GetIcon(convertValues.FileExtension, shellIconKind);
        }
        else if (TryParseShellThumbnailKind((string)parameter, out var shellThumbnailKind))
        {
          // Without a local path the file is looked for in the working folder under its own name;
          // if it is absent, the extra-large extension icon is shown instead.
          if (string.IsNullOrEmpty(convertValues.LocalFilePath))
          {
            var possibleFilePath = Path.Combine(convertValues.WorkingFolderPath ?? string.Empty, convertValues.FileNameWithoutExtension + convertValues.FileExtension);
            imageSource = File.Exists(possibleFilePath)
                                ? this.GetThumbnail(convertValues, shellThumbnailKind, possibleFilePath, true)
                                : this.GetIcon(convertValues.FileExtension, ShellIconKind.ExtraLarge);
          }
          else
          {
            var possibleFilePath = convertValues.LocalFilePath;
            imageSource = this.GetThumbnail(convertValues, shellThumbnailKind, possibleFilePath, true);
          }
        }
        else
        {
          // An unrecognised parameter yields null rather than a guessed image.
          return null;
        }
      }
      catch (Exception)
      {
        // ignored
      }

      return imageSource;
    }

    /// <summary>Try parse <see cref="ShellIconKind"/> given <see cref="string"/> <paramref name="value"/>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="shellIconKind">The <see cref="ShellIconKind"/> to be returned.</param>
    /// <returns><c>true</c> if <see cref="string"/> is parseable as <see cref="ShellIconKind"/>, <c>false</c> otherwise.</returns>
    private static bool TryParseShellIconKind(string value, out ShellIconKind shellIconKind)
    {
      // Matching is case-insensitive; the "ShellIconKind." prefix must be present, so "Large"
      // alone does not match.
      value = value.ToLower();
      switch (value)
      {
        case "shelliconkind.jumbo":
          shellIconKind = ShellIconKind.Jumbo;
          break;
        case "shelliconkind.extralarge":
          shellIconKind = ShellIconKind.ExtraLarge;
          break;
        case "shelliconkind.large":
          shellIconKind = ShellIconKind.Large;
          break;
        case "shelliconkind.small":
          shellIconKind = ShellIconKind.Small;
          break;
        default:
          // The out value must be assigned; Small here carries no meaning since false is returned.
          shellIconKind = ShellIconKind.Small;
          return false;
      }

      return true;
    }

    /// <summary>Try parse <see cref="ShellThumbnailKind"/> given <see cref="string"/> <paramref name="value"/>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="shellThumbnailKind">The <see cref="ShellThumbnailKind"/> to be returned.</param>
    /// <returns><c>true</c> if <see cref="string"/> is parseable as <see cref="ShellThumbnailKind"/>, <c>false</c> otherwise.</returns>
    private static bool TryParseShellThumbnailKind(string value, out ShellThumbnailKind shellThumbnailKind)
    {
      value = value.ToLower();
      switch (value)
      {
        case "shellthumbnailkind.jumbo":
          shellThumbnailKind = ShellThumbnailKind.Jumbo;
          break;
        case "shellthumbnailkind.extralarge":
          shellThumbnailKind = ShellThumbnailKind.ExtraLarge;
          break;
        case "shellthumbnailkind.large":
          shellThumbnailKind = ShellThumbnailKind.Large;
          break;
        case "shellthumbnailkind.small":
          shellThumbnailKind = ShellThumbnailKind.Small;
          break;
        default:
          shellThumbnailKind = ShellThumbnailKind.Small;
          return false;
      }

      return true;
    }

    /// <summary>Returns a thumbnail image for an entity.</summary>
    /// <param name="convertValues">The values taken from the bound entity.</param>
    /// <param name="shellThumbnailKind">The <see cref="ShellThumbnailKind"/>.</param>
    /// <param name="possibleFilePath">The possible file path.</param>
    /// <param name="useThumbnailCache">Whether the cache should be used.</param>
    /// <returns>Returns a thumbnail image for an entity.</returns>
    private System.Windows.Media.ImageSource GetThumbnail(ConvertValues convertValues, ShellThumbnailKind shellThumbnailKind, string possibleFilePath, bool useThumbnailCache)
    {
      System.Windows.Media.ImageSource imageSource = null;

      // The key includes the last write time, so editing the file produces a new entry instead of
      // a stale thumbnail. A missing file gives a fixed placeholder time from FileInfo rather than
      // throwing, and the missing file is caught below.
      var cacheKey = new Tuple<string, string, DateTime, ShellThumbnailKind>(convertValues.FileExtension, convertValues.Checksum, new FileInfo(possibleFilePath).LastWriteTimeUtc, shellThumbnailKind);

      try
      {
        // With useThumbnailCache false the image is rebuilt, but the Add below runs only when no
        // entry existed, so an existing entry is never replaced and Add cannot throw on a
        // duplicate key.
        if (!this._cachedThumbnails.TryGetValue(cacheKey, out imageSource) || !useThumbnailCache)
        {
          if (string.IsNullOrEmpty(possibleFilePath) || !File.Exists(possibleFilePath))
          {
            throw new FileNotFoundException("File not found", possibleFilePath);
          }

          System.Drawing.Bitmap bitmap;
          // The comparison is case-sensitive, so ".ICO" goes through the shell thumbnail path.
          if (convertValues.FileExtension == ".ico")
          {
            switch (shellThumbnailKind)
            {
              case ShellThumbnailKind.Large:
                // Icon sizes per kind: Large 128, Jumbo 256, all others 48 pixels.
                bitmap = new System.Drawing.Icon(possibleFilePath, 128, 128).ToBitmap();
                break;
              case ShellThumbnailKind.Jumbo:
                bitmap = new System.Drawing.Icon(possibleFilePath, 256, 256).ToBitmap();
                break;
              default:
                bitmap = new System.Drawing.Icon(possibleFilePath, 48, 48).ToBitmap();
                break;
            }
          }
          else
          {
            bitmap = ShellThumbnail.GetShellThumbnail(possibleFilePath, shellThumbnailKind);
            var g = System.Drawing.Graphics.FromImage(bitmap);
            // The overlay icon is sized to the thumbnail and drawn at its bottom-right corner.
            // Example: a 256x256 thumbnail gets the extra-large icon at (208, 208), 48 pixels in
            // from each edge. Below 32 pixels no overlay is drawn.
            if (bitmap.Width >= 128 && bitmap.Height >= 128)
            {
              g.DrawImage(
                ShellIcon.GetShellIcon(convertValues.FileExtension, ShellIconKind.ExtraLarge),
                new System.Drawing.Point(bitmap.Width - 48, bitmap.Height - 48));
            }
            else if (bitmap.Width >= 64 && bitmap.Height >= 64)
            {
              g.DrawImage(ShellIcon.GetShellIcon(convertValues.FileExtension, ShellIconKind.Large), new System.Drawing.Point(bitmap.Width - 32, bitmap.Height - 32));
            }
            else if (bitmap.Width >= 32 && bitmap.Height >= 32)
            {
              g.DrawImage(ShellIcon.GetShellIcon(convertValues.FileExtension, ShellIconKind.Small), new System.Drawing.Point(bitmap.Width - 16, bitmap.Height - 16));
            }

            g.Save();
          }

          var bitmapImage = new BitmapImage();
          // The stream stays open because the BitmapImage reads from it; disposing it here would
          // leave the image without data.
          var memoryStream = new MemoryStream();
          bitmap.Save(memoryStream, ImageFormat.Png);
          memoryStream.Position = 0;
          bitmapImage.BeginInit();
          bitmapImage.StreamSource = memoryStream;
          bitmapImage.EndInit();
          if (imageSource == null)
          {
            this._cachedThumbnails.Add(cacheKey, bitmapImage);
          }

          imageSource = bitmapImage;
        }
      }
      catch (Exception)
      {
        // Any failure, including a missing file, falls back to the extra-large extension icon,
        // which is cached under the thumbnail key so the failing file is not retried until its key
        // changes.
        var icon = this.GetIcon(convertValues.FileExtension, ShellIconKind.ExtraLarge);
        if (imageSource == null)
        {
          this._cachedThumbnails.Add(cacheKey, icon);
        }

        imageSource = icon;
      }

      return imageSource;
    }

    /// <summary>Returns a bitmap given a <paramref name="fileExtension"/> and a <paramref name="shellIconKind"/>.</summary>
    /// <param name="fileExtension">The file extension.</param>
    /// <param name="shellIconKind">The <see cref="ShellIconKind"/>.</param>
    /// <returns>Returns a bitmap given a <paramref name="fileExtension"/> and a <paramref name="shellIconKind"/>.</returns>
    private System.Windows.Media.ImageSource GetIcon(string fileExtension, ShellIconKind shellIconKind)
    {
      var cacheKey = new Tuple<string, ShellIconKind>(fileExtension, shellIconKind);
      // Icons are cached per extension and size for the lifetime of the converter; Instance shares
      // one cache across all bindings.
      if (!this._cachedIcons.TryGetValue(cacheKey, out var bitmapImage))
      {
        var bitmap = ShellIcon.GetShellIcon(fileExtension, shellIconKind);
        // A null shell icon is not cached, so it is requested again on the next call and null is
        // returned.
        if (bitmap != null)
        {
          var newBitmapImage = new BitmapImage();
          var memoryStream = new MemoryStream();
          bitmap.Save(memoryStream, ImageFormat.Png);
          memoryStream.Position = 0;
          newBitmapImage.BeginInit();
          newBitmapImage.StreamSource = memoryStream;
          newBitmapImage.EndInit();
          if (bitmapImage == null)
          {
            this._cachedIcons.Add(cacheKey, newBitmapImage);
          }

          bitmapImage = newBitmapImage;
        }
      }

      return bitmapImage;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotImplementedException();
    }

    private struct ConvertValues
    {
      public string FileExtension { get; set; }

      public string FileNameWithoutExtension { get; set; }

      public string WorkingFolderPath { get; set; }

      public string LocalFilePath { get; set; }

      public string Checksum { get; set; }
    }
  }
}
