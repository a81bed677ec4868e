using System.Windows;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.TreeListView
{
    /// <summary>
    /// Provides all styles of tree list view
    /// </summary>
    public class Styles
    {
        /// <summary>
        /// Describes available style keys
        /// </summary>
        public enum StyleKeys
        {
            /// <summary>
            /// Each member is the ResourceId of a ComponentResourceKey owned by Styles. Renaming a
            /// member changes the key and detaches any resource registered under it.
            /// </summary>
            TreeListViewScrollViewerStyle,
            TreeListViewGridViewColumnHeaderStyle,
            TreeListViewGridViewColumnHeaderContentStyle,
            TreeListViewGridViewRowHeaderStyle
        }

        #region Style Keys

        /// <summary>
        /// Gets the style for the list view's scroll view.
        /// </summary>
        public static ComponentResourceKey TreeListViewScrollViewerStyle
        {
            // A new key is built on every access. ComponentResourceKey compares by type and
            // ResourceId, so separate instances still find the same resource.
            get { return new ComponentResourceKey(typeof(Styles), StyleKeys.TreeListViewScrollViewerStyle); }
        }

        /// <summary>
        /// Gets the style for the list view's grid view column header.
        /// </summary>
        public static ComponentResourceKey TreeListViewGridViewColumnHeaderStyle
        {
            get
            {
                // A style is found here only if its XAML key uses typeof(Styles) together with
                // this enum member.
                return new ComponentResourceKey(typeof (Styles),
                    StyleKeys.TreeListViewGridViewColumnHeaderStyle);
            }
        }

        /// <summary>
        /// Gets the style for the list view's grid view column header's content presenter.
        /// </summary>
        public static ComponentResourceKey TreeListViewGridViewColumnHeaderContentStyle
        {
            get
            {
                return new ComponentResourceKey(typeof (Styles),
                    StyleKeys.TreeListViewGridViewColumnHeaderContentStyle);
            }
        }

        /// <summary>
        /// Gets the style for the list view's grid view row header.
        /// </summary>
        public static ComponentResourceKey TreeListViewGridViewRowHeaderStyle
        {
            get
            {
                return new ComponentResourceKey(typeof (Styles),
                    StyleKeys.TreeListViewGridViewRowHeaderStyle);
            }
        }

        #endregion //Style Keys
    }
}
