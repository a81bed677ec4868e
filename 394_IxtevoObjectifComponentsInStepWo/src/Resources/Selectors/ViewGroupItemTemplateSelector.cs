/*
 * Chooses the data template for each entry of a view group. The template resource keys are set as
 * properties, and each template is resolved from the container's resources on first use and
 * cached. The item's view model type then picks one of the cached templates, and any other item
 * falls back to the base selector.
 */
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;

using System.Windows;

using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceXaml.Resources.Selectors
{
    public class ViewGroupItemTemplateSelector :
        DataTemplateSelector
    {
        #region Properties

        /// <summary>
        /// Each Name property is a resource key passed to TryFindResource on the container. A
        /// missing key, or a resource that is not a DataTemplate, leaves the matching cache field
        /// null.
        /// </summary>
        public string ReferenceItemTemplateName
        {
            get;
            set;
        }

        public string CommandItemTemplateName
        {
            get;
            set;
        }

        public string LinkItemTemplateName
        {
            get;
            set;
        }

        public string PatternItemTemplateName
        {
            get;
            set;
        }

        public string SeparatorItemTemplateName
        {
            get;
            set;
        }

        public string ViewGroupChildTemplateName
        {
            get;
            set;
        }

        #endregion

        #region Members

        /// <summary>
        /// Cache fields for the templates. A field that stays null is looked up again on every
        /// call, so a resource that turns up later can still be found.
        /// </summary>
        private DataTemplate _referenceItemTemplate;
        private DataTemplate _commandItemTemplate;
        private DataTemplate _linkItemTemplate;
        private DataTemplate _patternItemTemplate;
        private DataTemplate _separatorItemTemplate;
        private DataTemplate _viewGroupChildTemplate;

        #endregion

        #region DataTemplateSelector Members

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate dataTemplate = null;
            // The direct cast throws InvalidCastException if the container is not a
            // FrameworkElement.
            FrameworkElement element = (FrameworkElement)container;

            // Templates are cached from whichever container asks first. Later items reuse them
            // even if their own container's resource scope would resolve a different template.
            if (this._referenceItemTemplate == null)
            {
                this._referenceItemTemplate = element.TryFindResource(this.ReferenceItemTemplateName) as DataTemplate;
            }

            if (this._commandItemTemplate == null)
            {
                this._commandItemTemplate = element.TryFindResource(this.CommandItemTemplateName) as DataTemplate;
            }

            if (this._linkItemTemplate == null)
            {
                this._linkItemTemplate = element.TryFindResource(this.LinkItemTemplateName) as DataTemplate;
            }

            if (this._patternItemTemplate == null)
            {
                this._patternItemTemplate = element.TryFindResource(this.PatternItemTemplateName) as DataTemplate;
            }

            if (this._separatorItemTemplate == null)
            {
                this._separatorItemTemplate = element.TryFindResource(this.SeparatorItemTemplateName) as DataTemplate;
            }

            if (this._viewGroupChildTemplate == null)
            {
                this._viewGroupChildTemplate = element.TryFindResource(this.ViewGroupChildTemplateName) as DataTemplate;
            }




            // The tests run in order and the first match wins, which matters only if one of these
            // view model types derives from another.
            if (item is ViewGroupCommandItemViewModel)
            {
                dataTemplate = this._commandItemTemplate;
            }
            else if (item is ViewGroupLinkItemViewModel)
            {
                dataTemplate = this._linkItemTemplate;
            }
            else if (item is ViewGroupPatternItemViewModel)
            {
                dataTemplate = this._patternItemTemplate;
            }
            else if (item is ViewGroupReferenceItemViewModel)
            {
                dataTemplate = this._referenceItemTemplate;
            }
            else if (item is ViewGroupSeparatorItemViewModel)
            {
                dataTemplate = this._separatorItemTemplate;
            }
            else if (item is ViewGroupViewModel || item is NavigationBarDialogViewGroupViewModel)
            {
                // The workspace group view model and the dialog group view model both use the
                // child-group template.
                dataTemplate = this._viewGroupChildTemplate;
            }

            // A null template, from an unlisted type or an unresolved key, defers to
            // DataTemplateSelector, which returns null by default.
            return dataTemplate ?? base.SelectTemplate(item, container);
        }

        #endregion
    }
}
