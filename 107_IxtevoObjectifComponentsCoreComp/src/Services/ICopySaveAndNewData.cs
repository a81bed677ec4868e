using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services
{
    /// <summary>
    /// Data flows from the source view model into this target, never the other way.
    /// </summary>
    public interface ICopySaveAndNewData
    {
        /// <summary>
        /// Method to copy data from a source view model. The view model calling this method is the target one.
        /// </summary>
        /// <param name="sourceViewModel">The view model to copy the data from.</param>
        void CopyData(ViewModel sourceViewModel);
    }
}
