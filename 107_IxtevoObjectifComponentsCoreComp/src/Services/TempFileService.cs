/*
 * Gets a temporary file path from the core server service. It runs the GetTempFilePath operation
 * against the application's view model, casts the result to TempFileViewModel and returns its
 * FilePath, asserting it as non-null.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services {
    public static class TempFileService {
        public static string GetTempFilePath() {
            ViewModel application = ApplicationService.Application.ToViewModel();
            return ((TempFileViewModel)ViewModelService.ExecuteOperation(
                "Ixtevo.Objectif.Components.CoreComponent.CoreServices.CoreService",
                "GetTempFilePath",
                application,
                application,
                Enumerable.Empty<ViewModel>()
            )).FilePath!;
        }
    }
}
