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
/// <see cref="RepresentsRship"/> class.
/// </summary>
public class RepresentsRshipDialogDataService :
    EntityViewDataServiceBase<RepresentsRshipDialogData,
        RepresentsRship>
{
// ReSharper disable RedundantBaseQualifier
    #region Class methods

    /// <summary>
    /// Copies the fields of the given instance
    /// to the given <see cref="RepresentsRshipDialogData"/> object.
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
        RepresentsRshipDialogData resultViewData,
        object parentEntity, RepresentsRship sourceEntity,
        Type entityType, int depth, IEnumerable<Filter> filter)
    {
        // Computed but the element query below uses the full depth.
        int subDepth = Math.Max(0, depth - 1);
        DatabaseUser user = session.GetDatabaseUser();

        // User-specific tab layout for this dialog type, loaded for both existing and new
        // relationships.
        resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, user, resultViewData.GetType());

        if (sourceEntity != null)
        {
            // Read the number of children of children
            if (depth == 1)
            {
                EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                // These counts are fetched, but the result is discarded.
                base.GetGrandChildCounts(session, entityId);
            }

            // Simple value properties
            resultViewData.Name = sourceEntity.Instance.Name;
            // Note lives on the relationship, while Name lives on the wrapped instance.
            resultViewData.Note = sourceEntity.Note;

            // Middle object(s)
            resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);

            // A relationship with no parent actor leaves OwnerEntityId unset.
            if ((sourceEntity.ParentActor) != null)
            {
                resultViewData.OwnerEntityId =
                    EntityService.GetEntityId(session, sourceEntity.ParentActor);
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

            // A new relationship's element data is started from the parent so it knows its owner.
            resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>
                (session, parentEntity, entityType, depth, filter);
        }
    }

    /// <summary>
    /// Copies the fields of the given
    /// <see cref="RepresentsRshipDialogData"/> object
    /// to the targetEntity.
    /// </summary>
    /// <param name="session">The current Riasession.</param>
    /// <param name="targetEntity">The target entity.</param>
    /// <param name="sourceViewData">The view data.</param>
    protected override void CopyToEntity(RiaSession session,
        RepresentsRship targetEntity,
        RepresentsRshipDialogData sourceViewData)
    {
        // Stores the user's tab layout before the entity fields are applied.
        SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

        // Must match where CopyFromEntity reads the name, the wrapped instance.
        targetEntity.Instance.Name = sourceViewData.Name;
        targetEntity.Note = sourceViewData.Note;

        // Middle entity/entities
        if (sourceViewData.Element != null)
        {
            // Skipped when null, which leaves the instance's element fields unchanged.
            ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
        }

        // Saves the relationship after its fields are applied.
        session.SaveOrUpdate(targetEntity);
    }

    /// <summary>
    /// Factory method to create a new domain entity of type
    /// <see cref="RepresentsRship"/>.
    /// </summary>
    /// <param name="session">The current Riasession.</param>
    /// <param name="parentEntity">Parent domain entity.</param>
    /// <returns>A new entity instance.</returns>
    protected override RepresentsRship CreateEntity(RiaSession session,
        object parentEntity)
    {
        RepresentsRship result = null;

        // An actor parent is set as ParentActor and is tested before the general IElement case.
        if (parentEntity is IActor)
        {
            var parentActor = (IActor) parentEntity;
            result = new RepresentsRship(session);
            result.ParentActor = parentActor;
        }
        else if (parentEntity is IElement)
        {
            var parentElement = (IElement)parentEntity;
            result = new RepresentsRship(session);
            result.Instance.Parent = parentElement;
        }
        else if (typeof (IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
        {
            // Wrappers are resolved to their instance and handled again. A null parent throws, and
            // an unmatched type returns null.
            result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
        }

        return result;
    }

    #endregion Class methods
// ReSharper restore RedundantBaseQualifier
}

#endregion Proxy class
}
