namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
  using System;
  using System.Linq;
  using System.Windows.Controls;
  using System.Windows.Data;

  using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

  /// <summary>Defines <see cref="HasContentTemplateToBoolConverter"/>.</summary>
  public class HasContentTemplateToBoolConverter : IValueConverter
  {
    /// <summary>The static instance.</summary>
    public static HasContentTemplateToBoolConverter Instance = new HasContentTemplateToBoolConverter();

    /// <summary>Returns whether the <paramref name="value"/> is not <c>null</c> and other <paramref name="parameter"/>.</summary>
    /// <param name="value">The <see cref="ContentControl"/> to be checked.</param>
    /// <param name="targetType">Not used.</param>
    /// <param name="parameter">Optional <see cref="string"/> parameter.</param>
    /// <param name="culture">Ignored.</param>
    /// <returns>Returns whether the <paramref name="value"/> is not <c>null</c> and other <paramref name="parameter"/>.</returns>
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      if (value is ContentControl contentControl)
      {
        if (contentControl.ContentTemplate == null)
        {
          return false;
        }

        // With a string parameter the template counts only when the active profile has an active
        // component with that exact namespace; without a profile or parameter, having a template
        // is enough.
        if (parameter != null && parameter is string @string && ApplicationService.ActiveProfile != null)
        {
          var activeProfile = ApplicationService.ActiveProfile.ToProfileViewModel();
          // Returns false when the profile cannot be converted to a view model.
          return activeProfile?.ProfileComponents.FirstOrDefault(cur => cur.ComponentNamespace == @string && cur.IsActive) != null;
        }

        return true;
      }

      return false;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
