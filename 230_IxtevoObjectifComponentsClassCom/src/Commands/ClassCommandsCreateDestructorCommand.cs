/*
 * Offers a create command on classes that opens the method dialog already filled in as a
 * destructor. CanExecute looks up the class's assigned language from the context view model, a
 * class diagram node, or the class view model queried by DevianceContextEntityId. It enables the
 * command only if that language is set, the base checks succeed and the language supports method
 * elements. Execute fills the dialog through InitDialog and shows it for the context view.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    /// <summary>
    /// Defines the <see cref="ClassCommandsCreateDestructorCommand" />
    /// </summary>
    [CommandPosition(2500)]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.IMethod")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IClass")]
    public class ClassCommandsCreateDestructorCommand : GenericCreateViewWithDialogCmd<MethodDialogModel>
    {
        /// <summary>
        /// The GetExecuteAsync
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <param name="inputViewModel">The inputViewModel<see cref="MethodDialogModel"/></param>
        /// <returns>The <see cref="bool"/></returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, MethodDialogModel inputViewModel)
        {
            // Keeps the generic create command's decision on asynchronous execution.
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// The Execute
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <param name="contextView">The contextView<see cref="object"/></param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The destructor defaults are set in InitDialog before the dialog is shown.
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
            // Loads a method dialog model for the deviating context entity, to the query depth the
            // base command defines.
            var dialogModel = ViewModelService.InitViewModel<MethodDialogModel>(DevianceContextEntityId, DialogModelQueryDepth);
            dialogModel.Kind = MethodKind.METHODKIND_DESTRUCTOR;
            dialogModel.Declaration.SemanticName = "Destructor";
            // Puts a tilde before the identifier form of the class name and adds empty
            // parentheses; an identifier value of Customer gives ~Customer().
            dialogModel.Declaration.DeclarationAsString = "~" + Services.ElementName.Create(dialogModel.ClassName).ToIdentifier().Value + "()";
            // Resets the dirty flag after the fields are filled in, so the dialog counts as
            // unchanged until the user edits it.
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

            // Remains empty if no source below yields a language, which disables the command.
            var assignedLanguage = string.Empty;
            if (contextViewModel is SystemClassViewModel model)
            {
                assignedLanguage = model.AssignedLanguage;
            }
            else if (contextViewModel is ClassDiagramClassNodeViewModel classDiagramModel)
            {
                // For a class node on a diagram, the language is read from its class.
                assignedLanguage = classDiagramModel.Class.AssignedLanguage;
            }
            else if (DevianceContextEntityId != null)
            {
                // As a last resort the class view model is queried by entity id at depth zero; if
                // the query returns null, the language stays empty.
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
            // The base checks are consulted only once a language is known.
            if (!base.CanExecute(contextViewModel))
            {
                return false;
            }
            // The command is enabled only for languages that know method elements.
            return LC.GetLanguage(assignedLanguage).KnowsElementsOfType(LanguageElementType.METHOD);
        }
    }
}
