/*
 * Opens, or prepares for download, the source code file of the block operation behind a
 * PortBlockOperationRship view model. Both methods query the BlockOperationViewModel by the
 * context's BlockOperationId and then use its SourceCodeId. Execute opens the file through
 * FileProductService, and GetFileInfoForDownload returns DownloadService's file info. When the
 * block operation has no SourceCodeId, both post a localized warning to the output and do nothing
 * else. When the query itself returns null, neither posts anything.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

using LocalizationService = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService;

#pragma warning disable
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands {
    [CommandPosition(700)]
    [CommandRequiredAccessRight(Kind=Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.ChangeState)]
    public class PortBlockOperationRshipViewOpenCodeFileCommand : ViewModelCommand<PortBlockOperationRshipViewModel> 
    {
        public override void Execute(PortBlockOperationRshipViewModel contextViewModel, object contextView) {

            // Get the code dont on server
            BlockOperationViewModel fileOfBloc = ViewModelService.QueryViewModel<BlockOperationViewModel>(contextViewModel.BlockOperationId);
            if (fileOfBloc != null)
            {
                if (fileOfBloc.SourceCodeId != null)
                {
                    FileProductService.OpenFileWithVisualStudioCode(fileOfBloc.SourceCodeId);
                }
                else
                {
                    OutputProvider.Instance.AddMessage(MessageType.Warning, LocalizationService.Localize("BlockComponent_Exceptions_NoSourceCodeFile"));
                }
            }
        }
        
        /// <summary>
        /// Returns null both when there is no block operation and when it has no source file, so
        /// callers can't tell the two apart from the result. Only the second case also posts the
        /// warning.
        /// </summary>
        public FileInfoViewModel GetFileInfoForDownload(PortBlockOperationRshipViewModel contextViewModel)
        {
            BlockOperationViewModel fileOfBloc = ViewModelService.QueryViewModel<BlockOperationViewModel>(contextViewModel.BlockOperationId);
            if (fileOfBloc != null)
            {
                if (fileOfBloc.SourceCodeId != null)
                {
                    return DownloadService.GetFileInfoForDownload(fileOfBloc.SourceCodeId);
                }
                else
                {
                    OutputProvider.Instance.AddMessage(MessageType.Warning, LocalizationService.Localize("BlockComponent_Exceptions_NoSourceCodeFile"));
                }
            }
            return null;
        }
    }
}
