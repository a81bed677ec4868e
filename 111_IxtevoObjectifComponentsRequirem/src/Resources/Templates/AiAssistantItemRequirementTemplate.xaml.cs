/*
 * Code-behind for a resource dictionary template that shows AI assistant requirement items inside
 * expanders. Single clicks on an expander's header or content flip the nearest enclosing Expander.
 * When an expander is initialized for a qualifying item, it starts a similarity query in the
 * background and copies the returned similarity items into the item's view model.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.RichTextEditor;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Resources.Templates
{
    public partial class AiAssistantItemRequirementTemplate : ResourceDictionary
    {
        private void OnExpander_ColorCodeMarkerHeader_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The second click of a double click is ignored, so a double click toggles the
            // expander once, on its first click, instead of twice back to where it started.
            if (e.ClickCount == 2)
            {
                return;
            }
            ToggleExpanderIsExpanded(sender);
        }

        private void OnExpander_ColorCodeMarkerContent_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                return;
            }
            ToggleExpanderIsExpanded(sender);
        }

        private void ToggleExpanderIsExpanded(object eventSender)
        {
            try
            {
                // The sender is walked up to its nearest Expander ancestor; a sender that is not a
                // UIElement, or that has no Expander above it, is left alone.
                if (!(eventSender is UIElement uiElement)) return;
                if (!(uiElement.TryFindParent<Expander>() is { } expander)) return;
                expander.IsExpanded = !expander.IsExpanded;
            }
            catch
            {
            }
        }
        private void OnHyperlinkRequestNavigate_Click(object sender, RequestNavigateEventArgs e)
        {

        }

        private void Expander_Initialized(object sender, System.EventArgs e)
        {
            // The view model comes from the sender's DataContext, so the handler does nothing for
            // a context of any other type.
            if (!(((ContentControl) sender).DataContext is AiAssistantItemRequirementViewModel model)) return;
            
            // Only items whose EntityId is null are queried, and only while the quality assessment
            // feature is enabled.
            if(model.EntityId != null ||  !ApplicationService.IsQualityAssessmentFeatureEnabled)
                return;

            var inputViewModels = new List<ViewModel> {model};

            // The service operation runs on a task without awaiting, so initialization is not
            // blocked, and the query receives the parent view model plus a one-item input list
            // holding this model.
            _ = Task.Run(() => ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementAiAssistantService", "QuerySimilarElements", model.ParentViewModel, inputViewModels, Enumerable.Empty<ViewModel>(), false))
                .ContinueWith(task =>
                {
                    // A faulted query is dropped, and a result of any other type leaves the
                    // model's similarity items unchanged.
                    if(task.IsFaulted)
                        return;
                    if (task.Result is AiAssistantItemRequirementViewModel resultModel)
                    {
                        model.SetSimilarityItems(resultModel.SimilarityItems);
                    }
                });
        }
    }
}
