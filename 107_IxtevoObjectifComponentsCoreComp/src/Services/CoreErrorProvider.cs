using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services
{
    /// <summary>
    /// The error provider the client installs as ErrorProvider.Instance at start: errors are
    /// logged and shown in the output pane as ErrorProvider does.
    /// </summary>
    public class CoreErrorProvider : ErrorProvider
    {
    }
}
