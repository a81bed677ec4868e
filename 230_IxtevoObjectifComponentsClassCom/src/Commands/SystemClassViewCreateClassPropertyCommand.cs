using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Const = Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    /// <summary>
    /// Creates a new class property through a dialog under the class's "ClassProperties"
    /// collection.
    /// </summary>
    [CommandPosition(600)]
    public class SystemClassViewCreateClassPropertyCommand
        : CreateViewWithDialogCmd<SystemClassViewModel, ClassPropertyDialogModel, ClassPropertyViewModel>
    {
        #region ViewCommand

        /// <summary>
        /// Constructor
        /// </summary>
        public SystemClassViewCreateClassPropertyCommand() : base("ClassProperties")
        {
        }

        /// <summary>
        /// Initializes the dialog model and displays the dialog.
        /// </summary>
        public override void Execute(SystemClassViewModel contextViewModel, object contextView)
        {
            // The base flow initialises the dialog model with the class as its context, so the new
            // property is created under that class, and handles the dialog result.
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Checks if property can be created
        /// </summary>
        /// <returns>Returns false if property cannot be created; otherwise true</returns>
        public override bool CanExecute(SystemClassViewModel contextViewModel)
        {
            // Base checks come first; the command is also only offered when the class's assigned
            // language knows class properties.
            if (!base.CanExecute(contextViewModel))
            {
                return false;
            }

            return LC.GetLanguage(contextViewModel.AssignedLanguage)
                .KnowsElementsOfType(Const.LanguageElementType.PROPERTY);
        }

        #endregion
    }
}
