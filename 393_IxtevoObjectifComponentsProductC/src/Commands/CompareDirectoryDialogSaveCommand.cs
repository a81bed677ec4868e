/*
 * Confirms and closes the compare-directory dialog. Execute gathers the dialog model's children
 * and keeps the compare directory and file entries that are both removed and selected. When there
 * are any, PromptDeletedProducts asks a confirm-or-cancel question built from localized delete
 * texts, and the view closes only on OK. With no such entries it closes at once. The static
 * helpers build quoted names and bulleted name lists capped at a maximum count.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    [CommandPosition(900)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class CompareDirectoryDialogSaveCommand : ViewModelCommand<CompareDirectoryDialogModel>
    {
        /// <summary>
        /// A cancelled prompt leaves the dialog open, so the selection can still be changed before
        /// saving again.
        /// </summary>
        public override void Execute(CompareDirectoryDialogModel contextViewModel, object contextView)
        {
            var compareDirectoryViewModels = contextViewModel.GetAllChildren(true);

            var removedElements = new List<ViewModel>();
            // An entry counts only when it is both removed and selected; removed but unselected
            // entries stay out of the prompt.
            removedElements.AddRange(compareDirectoryViewModels.OfType<CompareDirectoryViewModel>()
                .Where(dir => dir.IsRemoved && dir.IsSelected));
            removedElements.AddRange(compareDirectoryViewModels.OfType<CompareFileViewModel>()
                .Where(file => file.IsRemoved && file.IsSelected));

            if (removedElements.Any())
            {
                if (PromptDeletedProducts(removedElements))
                {
                    ViewModelService.ViewService.CloseView(contextView, true);
                }
            }
            else
            {
                ViewModelService.ViewService.CloseView(contextView, true);
            }
        }

        /// <summary>
        /// Returns true only when the dialog ends with OK. One entry gets the singular caption and
        /// text, more get the plural ones, and a localized hint follows after one blank line.
        /// </summary>
        private bool PromptDeletedProducts(IList<ViewModel> productsToDelete)
        {
            string caption, content;
            if (productsToDelete.Count() > 1)
            {
                caption = LocalizationService.Localize("DeleteElementService_ConfirmQuestion_Caption_MultiTarget");
                content = productsToDelete.GetMultiElementDeleteMessageContent("DeleteElementService_ConfirmQuestion_Content_MultiTarget", "DeleteElementService_ConfirmQuestion_Content_MultiTarget_RefHint");
                content += System.Environment.NewLine + System.Environment.NewLine + LocalizationService.Localize("CompareDirectoryDialog_DeleteHint_MultiTarget");
            }
            else
            {
                // Execute calls this only with a non-empty list, so on this branch the list holds
                // exactly one entry.
                var deletedProduct = productsToDelete.FirstOrDefault();
                caption = LocalizationService.Localize("DeleteElementService_ConfirmQuestion_Caption_SingleTarget");
                content = deletedProduct.GetSingleElementDeleteMessageContent("DeleteElementService_ConfirmQuestion_Content_SingleTarget");
                // Any entry that is not a CompareFileViewModel gets the directory hint.
                var hintKey = deletedProduct is CompareFileViewModel ? "CompareDirectoryDialog_DeleteHint_File" : "CompareDirectoryDialog_DeleteHint_Directory";
                content += System.Environment.NewLine + System.Environment.NewLine + LocalizationService.Localize(hintKey);
            }

            return ViewModelService.ViewService.ConfirmOrCancel(content, caption) == DialogResult.OK;
        }

        /// <summary>
        /// Falls back step by step: the quoted TryGetName result, then the quoted element name,
        /// then the localized entity type name, and last the cached stereotype name. Returns null
        /// when the entity id or its stereotype id is missing.
        /// </summary>
        private static string GetItemName(ViewModel item)
        {
            var name = item.TryGetName();

            if (!string.IsNullOrEmpty(name))
            {
                return QuotedString(name);
            }

            var result = item.TryGetElementName(out name);
            if (result && !string.IsNullOrEmpty(name))
            {
                return QuotedString(name);
            }

            if (item.EntityId == null || item.EntityId.StereoTypeId == null)
            {
                return null;
            }

            var typeName = LocalizationService.Localize(item.EntityId.EntityTypeId);
            // A localized type name starting with "@" is passed over in favour of the stereotype
            // name.
            if (!string.IsNullOrEmpty(typeName) && !typeName.StartsWith("@"))
            {
                return typeName;
            }

            return ApplicationService.WorkspaceMenu.GetStereotypeNameFromCache(item.EntityId.StereoTypeId);
        }

        /// <summary>
        /// Items without a name are dropped. The list is cut to maxCount lines plus a "[…]" marker
        /// when there are too many or some were dropped: 12 named items give 10 lines and the
        /// marker, and 5 items with one unnamed give 4 lines and the marker.
        /// </summary>
        private static string GetItemNames(IEnumerable<ViewModel> items, int maxCount = 10)
        {
            var retVal = items.Select(GetItemName)
                              .Where(name => !string.IsNullOrEmpty(name))
                              .Select(PrependDot)
                              .ToList();

            if (retVal.Count() > maxCount || items.Count() > retVal.Count())
            {
                retVal = retVal.Take(maxCount).ToList();
                retVal.Add("[\u2026]");
            }

            return string.Join(System.Environment.NewLine, retVal);
        }

        private static string QuotedString(string name) => string.Join(string.Empty, "\"", name, "\"");

        private static string PrependDot(string name) => string.Join(string.Empty, "• ", name);
    }
}
