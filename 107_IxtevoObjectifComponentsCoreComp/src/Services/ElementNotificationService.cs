/*
 * Registers or unregisters an element for notifications by calling an operation through
 * ViewModelService.ExecuteOperation, addressed by the service and operation id strings in the
 * private properties. Both public methods show a busy cursor for the call and reset it in a
 * finally block, so the cursor is restored even when the operation throws. The context view model
 * is sent as the only input, the operation result is discarded and executeAsync is passed straight
 * through.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services
{
    public class ElementNotificationService
    {
        private static string BrowserServiceId
        {
            get { return ("Ixtevo.Objectif.Components.CoreComponent.CoreServices.ElementNotificationService"); }
        }
        private static string AddElementToObserveElementsOperationId
        {
            get { return ("AddElementToObserveElements"); }
        }
        private static string RemoveElementFromObserveElementsOperationId
        {
            get { return ("RemoveElementFromObserveElements"); }
        }

        public static void ObserveElement(ViewModel contextViewModel, EntityId entityIdToObserve, bool executeAsync = false)
        {
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ViewModel));

                ViewModelService.ExecuteOperation(BrowserServiceId, AddElementToObserveElementsOperationId,
                    contextViewModel, entityIdToObserve, new[] { contextViewModel }, Enumerable.Empty<ViewModel>(), executeAsync);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
        /// <summary>
        /// Same as ObserveElement except for the operation id, so the two must keep the same
        /// argument order.
        /// </summary>
        public static void RemoveElementFromObserveElements(ViewModel contextViewModel, EntityId entityIdToObserve, bool executeAsync = false)
        {
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ViewModel));

                ViewModelService.ExecuteOperation(BrowserServiceId, RemoveElementFromObserveElementsOperationId,
                    contextViewModel, entityIdToObserve, new[] { contextViewModel }, Enumerable.Empty<ViewModel>(), executeAsync);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
