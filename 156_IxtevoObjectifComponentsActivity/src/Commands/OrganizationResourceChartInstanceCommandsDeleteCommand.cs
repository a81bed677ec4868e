/*
 * Deletes an organization resource chart instance through the generic delete flow, supplying a
 * localized confirmation caption and a question that names the element. References to other
 * entities are checked before deletion. The element name and references are resolved for the
 * context entity id rather than taken from the view model itself.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationResourceChartInstance")]
    public class OrganizationResourceChartInstanceCommandsDeleteCommand : GenericDeleteViewCmd
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            return LocalizationService.Localize(@"ChartInstanceDeleteCommand_ConfirmCaption");
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            string name;
            // Prefers the name resolved for the context entity id. When that lookup fails, the
            // view model's own name fills the same placeholder of the localized question.
            if (contextViewModel.TryGetElementName(DevianceContextEntityId, out name))
            {
                return string.Format(LocalizationService.Localize(@"ChartInstanceDeleteCommand_ConfirmQuestion"), name);
            }
            else
            {
                return string.Format(LocalizationService.Localize(@"ChartInstanceDeleteCommand_ConfirmQuestion"), contextViewModel.TryGetName());
            }
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// If true, the standard behavior will check the entity data of the model service result for references to other entities and return the references in a cancellable message.
        /// </summary>
        public override bool DeleteWithReferencesCheck => true;

        /// <summary>
        /// Supplies the name and referencing elements for the context entity id to the reference
        /// check that DeleteWithReferencesCheck enables.
        /// </summary>
        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }
}
