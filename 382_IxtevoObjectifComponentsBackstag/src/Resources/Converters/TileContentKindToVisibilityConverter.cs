/*
 * Shows or collapses an element depending on whether a tile's content kind belongs to a family
 * named in the converter parameter string. The parameter is lowercased and searched for
 * substrings, so a single parameter such as "project,portfolio" can enable several families at
 * once.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using System;
using System.Windows;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Converters {
    public class TileContentKindToVisibilityConverter : System.Windows.Data.IValueConverter
    {
        public static TileContentKindToVisibilityConverter Instance = new TileContentKindToVisibilityConverter();
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var contentKind = (UserBoardTileContentKind)value;
            // A null or non-string parameter always gives Collapsed. The value is unboxed without
            // a check, so it must be a UserBoardTileContentKind.
            if (parameter is string && this.GetIsVisible(contentKind, ((string)parameter).ToLowerInvariant()))
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Matching is a plain substring search on the lowercased parameter. Because the family
        /// names checked here are lowercase, the parameter's original casing does not matter.
        /// </summary>
        private bool GetIsVisible(UserBoardTileContentKind contentKind, string allowedTiles)
        {
            switch (contentKind)
            {
                case UserBoardTileContentKind.ProjectGraph:
                case UserBoardTileContentKind.ProjectSituation:
                case UserBoardTileContentKind.ProjectEvent:
                    return allowedTiles.Contains("project");

                case UserBoardTileContentKind.OrganizationGraph:
                case UserBoardTileContentKind.OrganizationSituation:
                    return allowedTiles.Contains("organization");

                case UserBoardTileContentKind.ProgramGraph:
                case UserBoardTileContentKind.ProgramSituation:
                case UserBoardTileContentKind.ProgramEvent:
                    return allowedTiles.Contains("program");

                case UserBoardTileContentKind.PortfolioGraph:
                case UserBoardTileContentKind.PortfolioSituation:
                case UserBoardTileContentKind.PortfolioEvent:
                    return allowedTiles.Contains("portfolio");

                // Kinds outside the four families are never visible, whatever the parameter says.
                default:
                    return false;
            }
        }
    }
}
