/*
 * Offers a create command on classes that opens the method dialog already filled in as a
 * constructor. CanExecute takes the class's assigned language from the context view model or,
 * failing that, from the class view model found by DevianceContextEntityId. The command is enabled
 * only when that language is set, the base checks pass and the language knows method elements.
 * Execute builds the dialog through InitDialog and shows it for the context view.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    /// <summary>
    /// Defines the <see cref="ClassCommandsCreateConstructorCommand" />
    /// </summary>
    [CommandPosition(2400)]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.IMethod")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IClass")]
    public class ClassCommandsCreateConstructorCommand : GenericCreateViewWithDialogCmd<MethodDialogModel>
    {
        /// <summary>
        /// The GetExecuteAsync
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <param name="inputViewModel">The inputViewModel<see cref="MethodDialogModel"/></param>
        /// <returns>The <see cref="bool"/></returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, MethodDialogModel inputViewModel)
        {
            // Leaves the choice of asynchronous execution to the generic create command.
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// The Execute
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <param name="contextView">The contextView<see cref="object"/></param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // InitDialog supplies the constructor defaults before the dialog appears, so the user
            // starts from a ready declaration.
            var dialogModel = InitDialog(contextViewModel);
            ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
        }

        /// <summary>
        /// The InitDialog
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <returns>The <see cref="MethodDialogModel"/></returns>
        public override MethodDialogModel InitDialog(ViewModel contextViewModel)
        {
            // Loads a method dialog model bound to the deviating context entity, to the query
            // depth the base command defines.
            var dialogModel = ViewModelService.InitViewModel<MethodDialogModel>(DevianceContextEntityId, DialogModelQueryDepth);
            dialogModel.Kind = MethodKind.METHODKIND_CONSTRUCTOR;
            dialogModel.Declaration.SemanticName = "Constructor";
            // Builds the declaration from the identifier form of the class name followed by empty
            // parentheses; an identifier value of Customer yields Customer().
            dialogModel.Declaration.DeclarationAsString = Services.ElementName.Create(dialogModel.ClassName).ToIdentifier().Value + "()";
            // Clears the dirty flag after filling in the fields, so the defaults alone do not mark
            // the dialog as changed.
            dialogModel.IsDirty = false;
            return dialogModel;
        }

        /// <summary>
        /// The CanExecute
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }

            // Stays empty unless one of the three sources below supplies a language, and an empty
            // value disables the command at the check further down.
            var assignedLanguage = string.Empty;
            if (contextViewModel is SystemClassViewModel model)
            {
                assignedLanguage = model.AssignedLanguage;
            }
            else if (contextViewModel is ClassDiagramClassNodeViewModel classDiagramModel)
            {
                // A class node on a diagram carries its language on the class it wraps.
                assignedLanguage = classDiagramModel.Class.AssignedLanguage;
            }
            else if (DevianceContextEntityId != null)
            {
                // When neither known view model type matches, the class view model is queried by
                // entity id at depth zero; a null result leaves the language empty.
                var deviantInstance = ViewModelService.QueryViewModel<SystemClassViewModel>(DevianceContextEntityId, 0);
                if (deviantInstance != null)
                {
                    assignedLanguage = deviantInstance.AssignedLanguage;
                }
            }
            if (assignedLanguage == string.Empty)
            {
                return false;
            }
            // The base checks run only after a language has been found.
            if (!base.CanExecute(contextViewModel))
            {
                return false;
            }
            // The command stays disabled for languages that do not know method elements.
            return LC.GetLanguage(assignedLanguage).KnowsElementsOfType(LanguageElementType.METHOD);
        }
    }
}
