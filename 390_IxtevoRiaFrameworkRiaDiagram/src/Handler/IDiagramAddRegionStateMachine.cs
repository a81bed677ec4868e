using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
    public interface IDiagramAddRegionStateMachine
    {
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="diagramViewModel">The diagram to be initialized.</param>
        void Init(DiagramViewModel diagramViewModel);

        /// <summary>
        /// Creates a temp group and inserts it to the view model and the diagram.
        /// </summary>
        /// <returns>The temp group</returns>
        RegionViewModel GetOrCreateTempRegion();

        /// <summary>
        ///  Sets the position of the temporary Group.
        /// </summary>
        /// <param name="rectangle"></param>
        void SetTempRegionPosition(Rectangle rectangle);

        /// <summary>
        /// Creates a Group dialog.
        /// </summary>
        /// <returns></returns>
        ViewModel GetOrCreateRegionDialog();

        /// <summary>
        /// Deletes the temp Group from diagram if it exists.
        /// </summary>
        void DeleteTempRegionFromDiagram();

        /// <summary>
        /// Cancels this instance.
        /// </summary>
        void Cancel();

        /// <summary>
        /// Checks whether the user has the right to create a semantic element.
        /// </summary>
        bool HasRightToCreateSemanticElement();

        /// <summary>
        /// Saves the time region view models.
        /// </summary>
        void SaveValues();

        /// <summary>
        /// Lets the caller check whether the temp region as drawn can be saved, before calling
        /// SaveValues.
        /// </summary>
        bool IsTempRegionValid();
    }
}
