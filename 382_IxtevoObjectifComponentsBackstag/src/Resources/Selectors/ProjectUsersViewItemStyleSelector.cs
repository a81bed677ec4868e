namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Selectors
{
    using System.Windows;
    using System.Windows.Controls;

    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;

    /// <summary>
    /// Selects a <see cref="Style">TreeViewItem Style</see> for the <see cref="TreeView"/>.
    /// </summary>
    public class ProjectUsersViewItemStyleSelector : StyleSelector
    {
        #region Public methods

        /// <summary>
        /// Selects a <see cref="Style">TreeViewItem Style</see> for the <see cref="TreeView"/>.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="container">The container.</param>
        /// <returns>
        /// The selected <see cref="Style"/>.
        /// </returns>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            Style result = null;

            // Only TreeViewItem containers get a specific style. Any other container, or a style
            // that is not found, falls back to the base selector.
            if (container is TreeViewItem treeViewItem)
            {
                if (treeViewItem.DataContext is ProjectGroupMemberGroupViewModel)
                {
                    // Let the item be stylized as a ProjectGroupMemberGroup
                    result = treeViewItem.TryFindResource("ProjectGroupMemberGroupItemStyle") as Style;
                }
                else if (treeViewItem.DataContext is ProjectGroupMemberUserViewModel)
                {
                    // Let the item be stylized as a ProjectGroupMemberUser
                    result = treeViewItem.TryFindResource("ProjectGroupMemberUserItemStyle") as Style;
                }
            }

            return result ?? base.SelectStyle(item, container);
        }
        #endregion

        #region Static fields and constants

        /// <summary>
        /// The instance.
        /// </summary>
        public static ProjectUsersViewItemStyleSelector Instance = new ProjectUsersViewItemStyleSelector();
        #endregion
    }
}
