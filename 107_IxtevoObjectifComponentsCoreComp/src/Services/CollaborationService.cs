/*
 * Starts chat sessions for an entity by invoking service operations through
 * ViewModelService.ExecuteOperation, addressed by the service and operation id strings in the
 * private properties. Each creation method shows a busy cursor, passes a freshly built input that
 * carries the messenger's ConnectionId, and returns the operation's result view model. The cursor
 * is reset in a finally block, so it is restored even when an exception is thrown.
 * CreatChatWithUser chooses the target service from the context entity's type id, while
 * ShowChatUserDialog displays a returned view model and then drops it from the view model factory.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services
{
    public class CollaborationService
    {
        private static string BrowserServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.CollaborationService"; }
        }
        private static string CreateChatWithCreatorOperationId
        {
            get { return "CreateChatWithCreator"; }
        }
        private static string ServiceIdForRequirementService
        {
            get { return "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementService"; }
        }
        private static string CreateChatForRequirementOperationId
        {
            get { return "CreateChatForRequirement"; }
        }
        private static string ServiceIdForActivityService
        {
            get { return "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityCollaborationService"; }
        }
        private static string CreateChatForActivityOperationId
        {
            get { return "CreateChatForActivity"; }
        }
        private static string CreateChatForReviewOperationId
        {
            get { return "CreateChatForReview"; }
        }


        public static ViewModel CreatChatWithCreator(ViewModel contextViewModel, EntityId entityId)
        {
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ViewModel));

                var inputViewModels = GetInputViewModels();

                // The caller's connection id travels as the only input view model, and the output
                // list is empty.
                return ViewModelService.ExecuteOperation(BrowserServiceId, CreateChatWithCreatorOperationId,
                    contextViewModel, entityId, inputViewModels, Enumerable.Empty<ViewModel>());
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public static ViewModel CreatChatWithUser(ViewModel contextViewModel, EntityId entityId)
        {
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ViewModel));

                var inputViewModels = GetInputViewModels();

                var returnValue = new ViewModel();
                // The three type checks are exact string matches and exclude one another. A
                // context of any other type returns the empty ViewModel created above rather than
                // null.
                if (contextViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
                {
                    returnValue = ViewModelService.ExecuteOperation(ServiceIdForRequirementService, CreateChatForRequirementOperationId, contextViewModel,
                        entityId, inputViewModels, Enumerable.Empty<ViewModel>());
                }

                if (contextViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
                {
                    returnValue = ViewModelService.ExecuteOperation(ServiceIdForActivityService, CreateChatForActivityOperationId, contextViewModel,
                        entityId, inputViewModels, Enumerable.Empty<ViewModel>());
                }

                if (contextViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Review")
                {
                    // Reviews go to the same service as CreatChatWithCreator, only with a
                    // different operation id.
                    returnValue = ViewModelService.ExecuteOperation(BrowserServiceId, CreateChatForReviewOperationId, contextViewModel,
                        entityId, inputViewModels, Enumerable.Empty<ViewModel>());
                }

                return returnValue;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// This is an iterator, so the ResultViewModel is built only when the operation enumerates
        /// the sequence, and a fresh one is built each time. It reads the messenger's ConnectionId
        /// at that moment.
        /// </summary>
        protected static IEnumerable<ViewModel> GetInputViewModels()
        {
            var resultViewModel = new ResultViewModel();
            resultViewModel.InitNew(null);
            resultViewModel.StringResult = ApplicationService.Messenger.ConnectionId;
            yield return resultViewModel;
        }

        internal static void ShowChatUserDialog(ViewModel viewModelToShow, ViewModel contextViewModel)
        {
            try
            {
                ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Busy, null);

                if (viewModelToShow != null)
                {
                    ViewModelService.ViewService.ShowDialog(viewModelToShow, contextViewModel);
                }
            }
            finally
            {
                // Runs whether or not showing the dialog succeeded, and also when viewModelToShow
                // is null, so the view model is removed from the factory either way.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
