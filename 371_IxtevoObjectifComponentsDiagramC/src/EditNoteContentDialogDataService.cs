/*
 * Moves the text of a note node between the note-editing dialog data and the entity, and creates
 * new note nodes under a parent. Reading copies the note text and resolves an owner id from the
 * first diagram reference that is set. Writing copies the text back and passes the node to the
 * session to save. Creation compares the parent's runtime type name against a fixed list of
 * diagram wrapper types. It then falls back to a parent that is an element, and finally unwraps
 * any other domain wrapper and tries again on its instance.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDataServices;

public class EditNoteContentDialogDataService : EntityViewDataServiceBase<EditNoteContentDialogData, NoteNode>
{
    #region Copy
    override protected void CopyFromEntity(RiaSession session, EditNoteContentDialogData resultViewData,
        object parentEntity, NoteNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
        // With a null source the note text is left alone, and only the parent, if there is one,
        // supplies the owner id.
        if (sourceEntity != null)
        {
            resultViewData.Note = sourceEntity.Note;
            // The diagram references are tested in a fixed order, and only the first one that is
            // not null supplies OwnerEntityId. If a node has none of them set, OwnerEntityId keeps
            // whatever value it already had. The order is the same as the type-name checks in
            // CreateEntity.
            if (sourceEntity.UseCaseDiagram != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
            }
            else if (sourceEntity.PackageDiagram != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PackageDiagram);
            }
            else if (sourceEntity.BlockDiagram != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
            }
            else if (sourceEntity.InternalBlockDiagram != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.InternalBlockDiagram);
            }
            else if (sourceEntity.ClassDiagram != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ClassDiagram);
            }
            else if (sourceEntity.GoalDiagram != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GoalDiagram);
            }
            else if (sourceEntity.SystemContextDiagram != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.SystemContextDiagram);
            }
            else if (sourceEntity.ActivityDiagram != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityDiagram);
            }
            else if (sourceEntity.ProcessStateMachineDiagram != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ProcessStateMachineDiagram);
            }
            else if (sourceEntity.RequirementsDiagram != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
            }
        }
        else if (parentEntity != null)
        {
            // This is reached only when there is no source node; if the source and the parent are
            // both null, nothing is written.
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }
    }

    /// <summary>
    /// Overwrites the node's text with the dialog's text and then passes the node to the session to
    /// save. The dialog's OwnerEntityId is not applied back to the entity.
    /// </summary>
    override protected void CopyToEntity(RiaSession session, NoteNode targetEntity, EditNoteContentDialogData sourceViewData)
    {
        targetEntity.Note = sourceViewData.Note;
        session.SaveOrUpdate(targetEntity);
    }

    /// <summary>
    /// Returns null when parentEntity is null or matches none of the branches below. For example, a
    /// PackageDiagram wrapper parent fails the first test and matches the second. The result is a
    /// new NoteNode whose owner wrapper is that diagram.
    /// </summary>
    override protected NoteNode CreateEntity(RiaSession session, object parentEntity)
    {
        NoteNode result = null;

        // This is an exact, case-sensitive match on the runtime type's full name. A subclass of
        // one of these diagram types therefore fails every name test and falls through to the
        // later branches.
        if ((parentEntity != null) && ("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram" == parentEntity.GetType().FullName))
        {
            // Each matched parent is cast to AbstractDomainEntityWrapper before it is set as the
            // owner. The diagram branches differ only in the type name they test.
            var parentUseCaseDiagram =
                (AbstractDomainEntityWrapper) parentEntity;
            result = new NoteNode (session);
            result.SetOwnerWrapper (parentUseCaseDiagram);
        }
        else if ((parentEntity != null) && ("Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram" == parentEntity.GetType().FullName))
        {
            var parentPackageDiagram =
                (AbstractDomainEntityWrapper) parentEntity;
            result = new NoteNode (session);
            result.SetOwnerWrapper (parentPackageDiagram);
        }
        else if ((parentEntity != null) && ("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram" == parentEntity.GetType().FullName))
        {
            var parentBlockDiagram =
                (AbstractDomainEntityWrapper) parentEntity;
            result = new NoteNode (session);
            result.SetOwnerWrapper (parentBlockDiagram);
        }
        else if ((parentEntity != null) && ("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram" == parentEntity.GetType().FullName))
        {
            var parentInternalBlockDiagram =
                (AbstractDomainEntityWrapper) parentEntity;
            result = new NoteNode (session);
            result.SetOwnerWrapper (parentInternalBlockDiagram);
        }
        else if ((parentEntity != null) && ("Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram" == parentEntity.GetType().FullName))
        {
            var parentClassDiagram =
                (AbstractDomainEntityWrapper) parentEntity;
            result = new NoteNode (session);
            result.SetOwnerWrapper (parentClassDiagram);
        }
        else if ((parentEntity != null) && ("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram" == parentEntity.GetType().FullName))
        {
            var parentGoalDiagram =
                (AbstractDomainEntityWrapper) parentEntity;
            result = new NoteNode (session);
            result.SetOwnerWrapper (parentGoalDiagram);
        }
        else if ((parentEntity != null) && ("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram" == parentEntity.GetType().FullName))
        {
            var parentSystemContextDiagram =
                (AbstractDomainEntityWrapper) parentEntity;
            result = new NoteNode (session);
            result.SetOwnerWrapper (parentSystemContextDiagram);
        }
        else if ((parentEntity != null) && ("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram" == parentEntity.GetType().FullName))
        {
            var parentActivityDiagram =
                (AbstractDomainEntityWrapper) parentEntity;
            result = new NoteNode (session);
            result.SetOwnerWrapper (parentActivityDiagram);
        }
        else if ((parentEntity != null) && ("Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram" == parentEntity.GetType().FullName))
        {
            var parentProcessStateMachineDiagram =
                (AbstractDomainEntityWrapper) parentEntity;
            result = new NoteNode (session);
            result.SetOwnerWrapper (parentProcessStateMachineDiagram);
        }
        else if ((parentEntity != null) && ("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram" == parentEntity.GetType().FullName))
        {
            var parentRequirementsDiagram =
                (AbstractDomainEntityWrapper) parentEntity;
            result = new NoteNode (session);
            result.SetOwnerWrapper (parentRequirementsDiagram);
        }
        else if (parentEntity is IElement)
        {
            // A parent that is an element becomes the parent of the node's underlying instance
            // instead of being set as an owner wrapper.
            IElement parentIElement = (IElement) parentEntity;
            result = new NoteNode (session);
            result.Instance.Parent  = parentIElement;
        }
        else if ((parentEntity != null) && typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
        {
            // Other wrappers are unwrapped, and the method recurses on the wrapped instance, so an
            // instance that is an IElement goes to the branch above. The listed diagram wrappers
            // never reach this point, because their name tests come first. A wrapper whose
            // instance matches nothing still yields null.
            result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
        }
        return result;
    }
    #endregion
}
