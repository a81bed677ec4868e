/*
 * Offers creation of an operator on a system class. Execute initialises a method dialog for the
 * class with DialogModelQueryDepth, sets its kind to operator, clears IsDirty and shows it.
 * CanExecute enables the command only when the base check passes and the class's assigned language
 * reports that it knows operator elements.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Const = Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    [CommandPosition(400)]
    public class SystemClassViewCreateOperatorCommand : CreateViewWithDialogCmd<SystemClassViewModel, MethodDialogModel, MethodViewModel>
    {
        public SystemClassViewCreateOperatorCommand() : base("Methods")
        { }
        
        protected override bool GetExecuteAsync(SystemClassViewModel contextViewModel, MethodDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(SystemClassViewModel contextViewModel, object contextView)
        {
            var dialog = ViewModelService.InitViewModel<MethodDialogModel>(contextViewModel, DialogModelQueryDepth);
            dialog.Kind = MethodKind.METHODKIND_OPERATOR;
            // IsDirty is reset after Kind is assigned, so the dialog opens with the operator kind
            // preset and no pending changes flagged.
            dialog.IsDirty = false;

            ViewModelService.ViewService.ShowDialog(dialog, contextView);
        }

        public override bool CanExecute(SystemClassViewModel contextViewModel)
        {
            if (!base.CanExecute(contextViewModel))
                return false;

            // Classes whose language does not know OPERATOR elements do not get this command.
            return LC.GetLanguage(contextViewModel.AssignedLanguage).KnowsElementsOfType(Const.LanguageElementType.OPERATOR);
        }
    }
}
