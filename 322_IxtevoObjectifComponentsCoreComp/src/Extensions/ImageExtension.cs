/*
 * Lets the user pick an image file and returns its bytes resized to fit a maximum width and
 * height, 100 by 100 by default.
 */
using Microsoft.Win32;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions
{
  public static class ImageExtension
  {
    public static bool TryGetIcon(out byte[] photoAsByteArray)
    {
      return TryGetIcon(100, 100, out photoAsByteArray);
    }

    public static bool TryGetIcon(int maxWidth, int maxHeight, out byte[] photoAsByteArray)
    {
      photoAsByteArray = null;
      var dlg = new OpenFileDialog
                {
                  InitialDirectory = ApplicationService.GetComamndIconsPath(),
                  RestoreDirectory = true,
                  Filter = "Image Files | *.jpg; *.jpeg; *.png; *.gif"
                };
      // ShowDialog returns a nullable bool, so both cancel (false) and null return false, leaving
      // the out array null.
      if (dlg.ShowDialog() != true)
        return false;

      // Reading the file and fitting it within the given bounds is done by ImageService.
      photoAsByteArray = ImageService.ReadAndResizeImage(dlg.FileName, maxWidth, maxHeight);
      return true;
    }
  }
}
