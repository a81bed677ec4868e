using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
#region Proxy class

/// <summary>
/// ViewData service for the
/// <see cref="PersonaScenSpecializeUseCaseRshp"/> class.
/// </summary>
public class PersonaScenSpecializeUseCaseRshpDialogDataService :
    EntityViewDataServiceBase<PersonaScenSpecializeUseCaseRshpDialogData,
        PersonaScenSpecializeUseCaseRshp>
{
// ReSharper disable RedundantBaseQualifier
    #region Class methods

    /// <summary>
    /// Copies the fields of the given instance
    /// to the given <see cref="PersonaScenSpecializeUseCaseRshpDialogData"/> object.
    /// </summary>
    /// <param name="session">The current Riasession.</param>
    /// <param name="resultViewData">The target view data object.</param>
    /// <param name="parentEntity">A parent entity
    /// required by certain service functions.</param>
    /// <param name="sourceEntity">The source entity.</param>
    /// <param name="entityType">The type of the source entity.</param>
    /// <param name="depth">The number of levels to be contained in the result.</param>
    /// <param name="filter">Filter criteria for certain properties.</param>
    protected override void CopyFromEntity(RiaSession session,
        PersonaScenSpecializeUseCaseRshpDialogData resultViewData,
        object parentEntity, PersonaScenSpecializeUseCaseRshp sourceEntity,
        Type entityType, int depth, IEnumerable<Filter> filter)
    {
        // Kept one level shallower than the requested depth and never below 0; the element view
        // data below is given the full depth instead.
        int subDepth = Math.Max(0, depth - 1);
        DatabaseUser user = session.GetDatabaseUser();

        // Tab positions are loaded per user and per view data type, whether or not an entity
        // exists, so a new dialog opens with the user's saved layout.
        resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, user, resultViewData.GetType());

        if (sourceEntity != null)
        {
            // Read the number of children of children
            if (depth == 1)
            {
                EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                // The counts are fetched, but their result is not passed on to anything.
                base.GetGrandChildCounts(session, entityId);
            }

            // Simple value properties
            resultViewData.Name = sourceEntity.Instance.Name;
            // Name comes from the wrapped instance, while Note is read from the relationship
            // itself.
            resultViewData.Note = sourceEntity.Note;

            // Middle object(s)
            resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);

            // A relationship without a parent scenario leaves OwnerEntityId unset.
            if (sourceEntity.ParentPersonaScenario != null)
            {
                resultViewData.OwnerEntityId =
                    EntityService.GetEntityId(session, sourceEntity.ParentPersonaScenario);
            }
        }
        else
        {
            // parentEntity could be a Model or a Diagram

            if (parentEntity != null)
            {
                // If there is a non-null parentEntity, copy its ID in the viewdata
                // for later use in the view. This is necessary for links because
                // otherwise, there would be no way to find out what package (or similar)
                // they will be inserted to.

                resultViewData.OwnerEntityId =
                    EntityService.GetEntityId(session, parentEntity);
            }

            // For a new relationship the element view data is started from the parent, so the new
            // element begins with its owner context.
            resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>
                (session, parentEntity, entityType, depth, filter);
        }
    }

    /// <summary>
    /// Copies the fields of the given
    /// <see cref="PersonaScenSpecializeUseCaseRshpDialogData"/> object
    /// to the targetEntity.
    /// </summary>
    /// <param name="session">The current Riasession.</param>
    /// <param name="targetEntity">The target entity.</param>
    /// <param name="sourceViewData">The view data.</param>
    protected override void CopyToEntity(RiaSession session,
        PersonaScenSpecializeUseCaseRshp targetEntity,
        PersonaScenSpecializeUseCaseRshpDialogData sourceViewData)
    {
        // Tab layout is stored before the entity fields, and this happens even when the element
        // view data is null.
        SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

        // Name is stored on the wrapped instance, which matches where CopyFromEntity reads it.
        targetEntity.Instance.Name = sourceViewData.Name;
        targetEntity.Note = sourceViewData.Note;

        // Middle entity/entities
        if (sourceViewData.Element != null)
        {
            // A null Element leaves the instance's other element fields untouched instead of
            // clearing them.
            ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
        }

        // Saves the relationship after the name, note and element fields have been applied.
        session.SaveOrUpdate(targetEntity);
    }

    /// <summary>
    /// Factory method to create a new domain entity of type
    /// <see cref="PersonaScenSpecializeUseCaseRshp"/>.
    /// </summary>
    /// <param name="session">The current Riasession.</param>
    /// <param name="parentEntity">Parent domain entity.</param>
    /// <returns>A new entity instance.</returns>
    protected override PersonaScenSpecializeUseCaseRshp CreateEntity(RiaSession session,
        object parentEntity)
    {
        PersonaScenSpecializeUseCaseRshp result = null;

        // A scenario parent is set as ParentPersonaScenario, while other elements become the
        // instance parent; the more specific test comes first.
        if (parentEntity is PersonaScenario)
        {
            var parentScenario = (PersonaScenario) parentEntity;
            result = new PersonaScenSpecializeUseCaseRshp(session);
            result.ParentPersonaScenario = parentScenario;
        }
        else if (parentEntity is IElement)
        {
            var parentElement = (IElement)parentEntity;
            result = new PersonaScenSpecializeUseCaseRshp(session);
            result.Instance.Parent = parentElement;
        }
        else if (typeof (IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
        {
            // Wrappers are unwrapped and resolved again. A null parent throws on GetType, and any
            // other unmatched parent returns null.
            result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
        }

        return result;
    }

    #endregion Class methods
// ReSharper restore RedundantBaseQualifier
}

#endregion Proxy class
}
