/*
 * Chooses a data template for items in a hierarchical flow view. End steps, other flow steps and
 * flows each get a template looked up by its configured resource name, and any other item gets the
 * base selector's result.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseXaml.Resources.Selectors
{
	public class HierarchicalFlowOrStepTemplateSelector : DataTemplateSelector
    {
        private DataTemplate _stepTemplate;
        public string StepTemplateName { get; set; }

        private DataTemplate _flowTemplate;
        public string FlowTemplateName { get; set; }

        private DataTemplate _endStepTemplate;
        public string EndStepTemplateName { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate template = null;
            var frameworkElement = container as FrameworkElement;

            // Each template is looked up once from the first container and cached on this
            // selector; a lookup that returns null is tried again on the next call.
            if (_flowTemplate is null)
            {
                _flowTemplate = frameworkElement.TryFindResource(FlowTemplateName) as DataTemplate;
            }

            if (_stepTemplate is null)
            {
                _stepTemplate = frameworkElement.TryFindResource(StepTemplateName) as DataTemplate;
            }

            if (_endStepTemplate is null)
            {
                _endStepTemplate = frameworkElement.TryFindResource(EndStepTemplateName) as DataTemplate;
            }

            // End steps are tested first because they are also UseCaseFlowStepViewModel instances;
            // if this came after the plain step check, they would get the step template.
            if (item is UseCaseFlowStepViewModel viewModel && viewModel.FlowStepKind == FlowStepKind.End)
            {
                template = _endStepTemplate;
            }
            else if (item is UseCaseFlowStepViewModel)
            {
                template = _stepTemplate;
            }
            else if (item is UseCaseFlowViewModel)
            {
                template = _flowTemplate;
            }

            // Null when the item matched no branch or its resource was not found.
            return template ?? base.SelectTemplate(item, container);
        }
    }
}
