/*
 * Holds two template selectors: one picks flow or step templates for a hierarchical flow view, the
 * other picks templates for slice elements by runtime type name. Both resolve templates by
 * resource name from the container on first use, cache them per selector instance, and fall back
 * to the base selector when nothing matches.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseXaml.Resources.Selectors
{
	public class HierarchicalFlowTemplateItemTemplateSelector : DataTemplateSelector
    {
        private DataTemplate _StepTemplate;
        public string StepTemplateName { get; set; }
        
        private DataTemplate _FlowTemplate;
        public string FlowTemplateName { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate template = null;
            var frameworkElement = container as FrameworkElement;

            if (_FlowTemplate is null)
            {
                _FlowTemplate = frameworkElement.TryFindResource(FlowTemplateName) as DataTemplate;
            }

            if (_StepTemplate is null)
            {
                _StepTemplate = frameworkElement.TryFindResource(StepTemplateName) as DataTemplate;
            }

            // End steps are not told apart here: every UseCaseFlowStepViewModel gets the step
            // template.
            if (item is UseCaseFlowStepViewModel)
            {
                template = _StepTemplate;
            }
            else if (item is UseCaseFlowViewModel)
            {
                template = _FlowTemplate;
            }

            return template ?? base.SelectTemplate(item, container);
        }
    }

    /// <summary>
    /// Maps slice use case stories and requirement slice verifying test cases to their own
    /// templates.
    /// </summary>
    public class SliceElementsTemplateSelector : DataTemplateSelector
    {
        private DataTemplate _SliceUseCaseTemplate;
        public string SliceUseCaseTemplate { get; set; }
        
        private DataTemplate _SliceTestCaseTemplate;
        public string SliceTestCaseTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate template = null;
            var frameworkElement = container as FrameworkElement;

            // The string properties hold resource keys, not templates; the resolved templates are
            // cached in the matching fields.
            if (_SliceTestCaseTemplate is null)
            {
                _SliceTestCaseTemplate = frameworkElement.TryFindResource(SliceTestCaseTemplate) as DataTemplate;
            }

            if (_SliceUseCaseTemplate is null)
            {
                _SliceUseCaseTemplate = frameworkElement.TryFindResource(SliceUseCaseTemplate) as DataTemplate;
            }
            
            // The comparison uses the exact FullName, so a subclass of either type does not match
            // and falls through to the base selector.
            if (item.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SliceUseCaseStoryViewModel")
            {
                template = _SliceUseCaseTemplate;
            }
            else if (item.GetType().FullName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.RequirementSliceVerifyingTestCaseModel")
            {
                template = _SliceTestCaseTemplate;
            }
            
            return template ?? base.SelectTemplate(item, container);
        }
    }
}
