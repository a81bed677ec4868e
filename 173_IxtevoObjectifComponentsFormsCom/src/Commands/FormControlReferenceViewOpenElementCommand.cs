/*
 * Opens the query relationship target behind a form control reference: Execute resolves the target
 * through FormControlPropertyHelper, rechecks it with the same rules as CanExecute, runs the
 * target's default command, and falls back to the go-to-definition command when that returns
 * false.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Helpers;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands;

[CommandRequiredAccessRight(AccessKind.Read)]
[CommandPosition(1500)]
public class FormControlReferenceViewOpenElementCommand :
    ViewModelCommand<FormControlReferenceViewModel>
{
    public override void Execute(FormControlReferenceViewModel? contextViewModel, object? contextView)
    {
        if (contextViewModel == null)
            return;
        
        var target = FormControlPropertyHelper.GetQueryRelationshipTargetViewModel(contextViewModel);
        
        if (target == null || !CanExecute(target))
            return;

        // A false result means no default command ran, so the reference's definition is opened
        // instead.
        if (!target.ExecuteDefaultCommand(contextViewModel))
            new FormControlReferenceViewGotoDefinitionCommand().Execute(contextViewModel, contextView);
    }

    public override bool CanExecute(FormControlReferenceViewModel? contextViewModel)
    {
        var target = FormControlPropertyHelper.GetQueryRelationshipTargetViewModel(contextViewModel);
        return  target != null && CanExecute(target);
    }

    /// <summary>
    /// Rejects a null target, a target whose TargetEntityId is not an EntityId, and a stub for a
    /// deleted revision, then defers to CanOpenOrGoToDefinition.
    /// </summary>
    public bool CanExecute(QueryRelationshipTargetViewModel relationshipTarget)
    {
        if (relationshipTarget?.TargetEntityId is not EntityId entityId)
            return false;

        if (entityId is RevisionEntityId { IsDeletedRevisionStub: true })
            return false;
        
        return relationshipTarget.CanOpenOrGoToDefinition();
    }
}
