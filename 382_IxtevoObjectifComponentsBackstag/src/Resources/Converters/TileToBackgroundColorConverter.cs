/*
 * Picks a background brush for a board tile. The single-value Convert maps a
 * UserBoardTileContentKind to a themed brush looked up in the application resources. The
 * multi-value Convert prefers an explicit colour stored as a long in the second value, or in the
 * third when the second yields zero. It builds an ARGB brush from that number and falls back to
 * the kind's brush otherwise. Both paths end with UndefinedColorBrush when no brush is found, and
 * neither direction converts back.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml;
using Brushes = Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Brushes;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Converters
{
    /// <summary>
    /// Converts the tile to background color.
    /// </summary>
    /// <seealso cref="System.Windows.Data.IValueConverter" />
    public class TileToBackgroundColorConverter : IValueConverter,
        IMultiValueConverter
    {
        /// <summary>
        /// The instance
        /// </summary>
        public static TileToBackgroundColorConverter Instance = new
            TileToBackgroundColorConverter();

        /// <summary>
        /// A value that is not a UserBoardTileContentKind, including null, fails the cast. The
        /// catch then returns the undefined brush.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            try
            {
                var contentKind =
                    (UserBoardTileContentKind)value;

                // Kinds without a mapping, or resources that are not a SolidColorBrush, yield null
                // here and fall back to the undefined brush.
                return GetColorForContextKind(contentKind)
                    ?? Application.Current
                        .TryFindResource(Brushes.UndefinedColorBrush);
            }
            catch (Exception)
            {
                return Application.Current
                    .TryFindResource(Brushes.UndefinedColorBrush);
            }
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Expects the content kind at index 0 and a long or long? colour at index 1, with an
        /// optional fallback colour at index 2.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter,
            CultureInfo culture)
        {
            // An empty array gets the undefined brush before any index is read.
            if (!values.Any())
            {
                return Application.Current
                    .TryFindResource(Brushes.UndefinedColorBrush);
            }

            // Default is Project
            var contentKind = UserBoardTileContentKind.Project;

            // Any first value that is not a content kind leaves the Project default in place.
            if (values[0] is UserBoardTileContentKind)
            {
                contentKind = (UserBoardTileContentKind)values[0];
            }

            // Zero means "no colour set", so a stored colour whose 32-bit value is 0 (fully
            // transparent black) always falls through to the next source.
            var brushValue = GetIntValue(values[1]);

            if (brushValue == 0 && values.Length > 2)
            {
                brushValue = GetIntValue(values[2]);
            }

            if (brushValue != 0)
            {
                // On a little-endian machine GetBytes puts the least significant byte first, so
                // the int is read as 0xAARRGGBB. For example, 0xFF336699 gives bytes {0x99, 0x66,
                // 0x33, 0xFF}, which becomes A=FF, R=33, G=66, B=99.
                var bytes = BitConverter.GetBytes(brushValue);

                return new SolidColorBrush(
                    Color.FromArgb(bytes[3], bytes[2],
                         bytes[1], bytes[0]));
            }

            return GetColorForContextKind(contentKind)
                ?? Application.Current
                .TryFindResource(Brushes.UndefinedColorBrush);
        }

        /// <summary>
        /// Returns the colour number from a boxed long or a non-null long?. Every other value,
        /// including null or an int, gives 0.
        /// </summary>
        private static int GetIntValue(object value)
        {
            if (value is long)
            {
                // The unchecked cast keeps only the low 32 bits, which hold the four ARGB bytes.
                return (int)(long)value;
            }

            if (value is long?)
            {
                var longValue = (long?)value;

                if (longValue.HasValue)
                {
                    return (int)longValue.Value;
                }
            }

            return 0;
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
            object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Looks up the themed brush for a tile kind. Tutorial-related kinds share one brush and
        /// template-related kinds share another.
        /// </summary>
        private SolidColorBrush GetColorForContextKind(
            UserBoardTileContentKind contentKind)
        {
            SolidColorBrush returnValue = null;

            switch (contentKind)
            {
                case UserBoardTileContentKind.Project:
                    returnValue = Application.Current.TryFindResource(
                        Brushes.ProjectColorBrush) as SolidColorBrush;
                    break;
                case UserBoardTileContentKind.Tutorial:
                case UserBoardTileContentKind.TutorialProject:
                case UserBoardTileContentKind.TutorialProjectTemplate:
                    returnValue = Application.Current.TryFindResource(
                    Brushes.TutorialProjectColorBrush) as SolidColorBrush;
                    break;
                case UserBoardTileContentKind.Template:
                case UserBoardTileContentKind.ProjectTemplate:
                case UserBoardTileContentKind.ProjectTemplateTutorial:
                    returnValue = Application.Current.TryFindResource(
                    Brushes.ProjectTemplateColorBrush) as SolidColorBrush;
                    break;
                case UserBoardTileContentKind.Organization:
                    returnValue = Application.Current.TryFindResource(
                    Brushes.OrganisationColorBrush) as SolidColorBrush;
                    break;
                case UserBoardTileContentKind.OrganizationTemplate:
                    returnValue = Application.Current.TryFindResource(
                        Brushes.OrganisationTemplateColorBrush)
                        as SolidColorBrush;
                    break;
                case UserBoardTileContentKind.Programme:
                    returnValue = Application.Current.TryFindResource(
                        Brushes.ProgrammeColorBrush) as SolidColorBrush;
                    break;

                case UserBoardTileContentKind.Portfolio:
                    returnValue = Application.Current.TryFindResource(
                        Brushes.PortfolioColorBrush) as SolidColorBrush;
                    break;
            }

            // Stays null for kinds not listed in the switch, leaving the fallback to the callers.
            return returnValue;
        }
    }
}
