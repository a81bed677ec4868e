/*
 * Maps a tile content kind to an icon DataTemplate looked up by key in the application resources.
 * The kinds are grouped into four families (organization, project, program and portfolio), and
 * each family shares one resource key. A value that cannot be cast to UserBoardTileContentKind, or
 * a kind outside these groups, gives null.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using System;
using System.Windows;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Converters
{
    public class TileContentKindToIconConverter : System.Windows.Data.IValueConverter
    {
        public static TileContentKindToIconConverter Instance = new TileContentKindToIconConverter();
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Unboxing throws for null or for a value of another type. The catch turns that
                // into a null result, which leaves the target without an icon.
                var contentKind = (UserBoardTileContentKind)value;
                return GetIconTemplateForContentKind(contentKind);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Starts from null, so kinds not listed in the switch fall through without a match and
        /// return null.
        /// </summary>
        private DataTemplate GetIconTemplateForContentKind(
            UserBoardTileContentKind contentKind)
        {
            DataTemplate result = null;

            switch (contentKind)
            {
                case UserBoardTileContentKind.OrganizationGraph:
                case UserBoardTileContentKind.OrganizationSituation:
                    // TryFindResource returns null rather than throwing when the key is absent.
                    // The as cast also gives null when the resource found is not a DataTemplate.
                    result = Application.Current.TryFindResource("UserBoardOrganizationIcon") as DataTemplate;
                    break;

                case UserBoardTileContentKind.ProjectGraph:
                case UserBoardTileContentKind.ProjectSituation:
                case UserBoardTileContentKind.ProjectEvent:
                    result = Application.Current.TryFindResource("UserBoardProjectIcon") as DataTemplate;
                    break;

                case UserBoardTileContentKind.ProgramGraph:
                case UserBoardTileContentKind.ProgramSituation:
                case UserBoardTileContentKind.ProgramEvent:
                    result = Application.Current.TryFindResource("UserBoardProgramIcon") as DataTemplate;
                    break;

                case UserBoardTileContentKind.PortfolioGraph:
                case UserBoardTileContentKind.PortfolioSituation:
                case UserBoardTileContentKind.PortfolioEvent:
                    result = Application.Current.TryFindResource("UserBoardPortfolioIcon") as DataTemplate;
                    break;
            }

            return result;
        }
    }
}
