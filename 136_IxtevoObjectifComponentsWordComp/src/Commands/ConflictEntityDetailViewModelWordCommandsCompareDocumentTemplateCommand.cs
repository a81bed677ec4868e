/*
 * Opens a Word comparison of the two sides of a replication conflict on a DocumentTemplate
 * element. It follows the same path as the document compare command but uses a template-specific
 * operation and the loader's template compare. Execute goes from the detail view model to the
 * parent conflict browser and its conversation, fetches conflict info, sets mode flags from the
 * browser's import type and hands the info to the loader. Exceptions inside that block become a
 * localized error entry instead of propagating. CanExecute requires one of five import types, a
 * DocumentTemplate stereotype and a Checksum attribute.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.WordComponent.WordViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ConflictEntityDetailViewModel")]
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ConflictEntityDetailViewModelWordCommandsCompareDocumentTemplateCommand : ViewModelCommand<ViewModel>
    {
        private string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ConflictEntityInfoService"; }
        }

        private string OperationId
        {
            get { return "GetDocumentTemplateConflictEntityInfo"; }
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var conflictEntity = contextViewModel as ConflictEntityDetailViewModel;
            // A detail view model of another type, or one with no conflict entity, makes the
            // command do nothing.
            if (conflictEntity == null || conflictEntity.ConflictEntity == null)
            {
                return;
            }

            var conflictBrowser = conflictEntity.ConflictEntity.GetParentViewModel<ConflictBrowserViewModel>();
            if (conflictBrowser == null)
            {
                // Raised before the try block, so this case is not turned into a user error entry.
                throw new ArgumentException("Couldn't find ConflictBrowserViewModel");
            }

            var conversation = conflictBrowser.Conversation;
            if (conversation == null)
            {
                // With no conversation there is no context for the operation, so the command
                // stops.
                return;
            }

            try
            {
                var conflictEntityInfo = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, conflictEntity.ConflictEntity, conflictEntity.ConflictEntity, new List<ViewModel>(), false, conversation) as ConflictEntityInfoViewModel;
                if (conflictEntityInfo == null)
                {
                    return;
                }

                // The browser's import type decides these flags. Both revision conflict types map
                // to IsRevisionCompare and each remaining type to one flag, so at most one flag is
                // set.
                conflictEntityInfo.IsRevisionCompare = conflictBrowser.ImportType == ImportType.ConflictOnRevisions || conflictBrowser.ImportType == ImportType.ConflictOnRevisionWithCurrentVersion;
                conflictEntityInfo.IsVariantToOriginal = conflictBrowser.ImportType == ImportType.OriginalFromVariant;
                conflictEntityInfo.IsOriginalToVariant = conflictBrowser.ImportType == ImportType.VariantFromOriginal;
                conflictEntityInfo.IsTemplateToProject = conflictBrowser.ImportType == ImportType.ProjectFromTemplate;

                // Any exception thrown here or by the fetch above is caught below and reported
                // with the same history-compare message the document command uses.
                WordViewService.DocumentLoader.CompareDocumentTemplates(conflictEntityInfo, conversation, true);
            }
            catch (Exception)
            {
                string message = LocalizationService.BuildMessage("WordComponent_Exceptions_UnableToCompareHistoryDocument");
                RiaFramework.RiaViewModel.ErrorProvider.Instance.AddError(new RiaFramework.RiaViewModel.GeneralError(message, ""));
            }
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            var conflictEntity = contextViewModel as ConflictEntityDetailViewModel;
            if (conflictEntity == null)
            {
                return false;
            }

            if (!IsValidImportType(conflictEntity.ImportType) || !IsDocumentOrTemplate(conflictEntity.ConflictEntity))
            {
                return false;
            }

            // Only conflicts that list a Checksum attribute can be compared.
            return conflictEntity.Attributes.Any(a => a.Name == "Checksum");
        }

        private bool IsValidImportType(ImportType type)
        {
            // Accepts the same five import types as the document compare command, in a different
            // order.
            return type == ImportType.VariantFromOriginal || type == ImportType.OriginalFromVariant || type == ImportType.ConflictOnRevisions || type == ImportType.ProjectFromTemplate || type == ImportType.ConflictOnRevisionWithCurrentVersion;
        }

        private bool IsDocumentOrTemplate(ConflictEntityViewModel entity)
        {
            if (entity == null || entity.StereoTypeHierarchy == null)
            {
                return false;
            }

            // Accepts "DocumentTemplate" or a hierarchy whose last segment is DocumentTemplate,
            // such as "Package|DocumentTemplate". A plain "Document" hierarchy fails, so this
            // command and the document compare command do not overlap.
            return entity.StereoTypeHierarchy == "DocumentTemplate" || entity.StereoTypeHierarchy.EndsWith("|DocumentTemplate");
        }
    }
}
