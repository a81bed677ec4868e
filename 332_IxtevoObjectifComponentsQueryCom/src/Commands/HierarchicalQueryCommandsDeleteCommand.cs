/*
 * Provides the delete command for hierarchical query entities. It sits at position 100 and
 * requires delete access. Running the command and deciding whether it can run are left to the
 * generic delete base. This class supplies localized confirmation texts, each with an English
 * fallback, and lookups of the element name and references for the entity the command was invoked
 * on. It also turns the reference check on.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    [CommandPosition(100)]
    [GenericeCommandForEntityType(typeof(HierarchicalQuery))]
    [CommandRequiredAccessRight(AccessKind.Delete)]
    public class HierarchicalQueryCommandsDeleteCommand : GenericDeleteViewCmd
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
            var result = LocalizationService.Localize("HierarchicalQueryCommandsDeleteCommand_ConfirmCaption");
            // Any localized caption that starts with '@' is treated as having no usable
            // translation, and the fixed English caption is used instead.
            if (result.StartsWith("@"))
            {
                result = "Delete Query?";
            }

            return result;
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            var result = LocalizationService.Localize("HierarchicalQueryCommandsDeleteCommand_ConfirmQuestion");
            // This uses the same '@' rule as the caption: a question starting with '@' falls back
            // to the fixed English text.
            if (result.StartsWith("@"))
            {
                result = "Do you really want to delete the query?";
            }

            return result;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // The name is looked up for DevianceContextEntityId, the entity the command targets,
            // rather than for the view model's own entity. The bool reports whether a name was
            // found.
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
        }

        /// <summary>
        /// This returns true on every call, so every hierarchical query delete asks the base for
        /// the reference check.
        /// </summary>
        public override bool DeleteWithReferencesCheck => true;

        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            // This uses the same target entity as TryGetElementName and fills both the name and
            // the list of referencing elements in one call.
            return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName,
                out referenceNameWithStereoType);
        }
    }
}
