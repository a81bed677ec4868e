using System;
using System.Collections.Generic;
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
/// <see cref="RepresentsLink"/> class.
/// </summary>
public class RepresentsLinkDialogDataService :
    EntityViewDataServiceBase<RepresentsLinkDialogData, RepresentsLink>
{
// ReSharper disable RedundantBaseQualifier
    #region Class methods

    /// <summary>
    /// Copies the fields of the given instance
    /// to the given <see cref="RepresentsLinkDialogData"/> object.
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
        RepresentsLinkDialogData resultViewData,
        object parentEntity, RepresentsLink sourceEntity,
        Type entityType, int depth, IEnumerable<Filter> filter)
    {
        // One level shallower for the nested relationship, clamped at 0; depth 3 gives 2.
        int subDepth = Math.Max(0, depth - 1);
        object parent = parentEntity;

        if (sourceEntity != null)
        {
            // Read the number of children of children
            GrandChildCounts grandChildCounts = null;
            // Counts are only fetched at depth 1 and handed to the relationship query so it can
            // report children beyond the cut-off; otherwise null is passed.
            if (depth == 1)
            {
                EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                grandChildCounts = GetGrandChildCounts(session, entityId);
            }

            // Middle object(s)
            if ((sourceEntity.RepresentsRship != null))
            {
                // A link without a relationship leaves SemanticElement null, and saving that
                // unchanged clears the relationship.
                resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<RepresentsRshipDialogData>(session, sourceEntity.RepresentsRship, subDepth, filter, grandChildCounts);
            }

            // A link with no diagram leaves OwnerEntityId unset.
            if (sourceEntity.UseCaseDiagram != null)
            {
                resultViewData.OwnerEntityId =
                    EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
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

            // A new link always starts with a new relationship, initialized from the same parent.
            resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<RepresentsRshipDialogData>
                (session, parent, subDepth, filter);
        }
    }

    /// <summary>
    /// Copies the fields of the given
    /// <see cref="RepresentsLinkDialogData"/> object
    /// to the targetEntity.
    /// </summary>
    /// <param name="session">The current Riasession.</param>
    /// <param name="targetEntity">The target entity.</param>
    /// <param name="sourceViewData">The view data.</param>
    protected override void CopyToEntity(RiaSession session,
        RepresentsLink targetEntity,
        RepresentsLinkDialogData sourceViewData)
    {
        // Null detaches the relationship from the link without deleting it.
        if (sourceViewData.SemanticElement == null)
        {
            targetEntity.RepresentsRship = null;
        }
        else
        {
            // A new relationship is inserted first, and then the stored entity is loaded by the
            // returned ID so the link refers to a persisted object.
            if (sourceViewData.SemanticElement.IsTransient)
            {
                EntityId id = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                targetEntity.RepresentsRship = EntityService.QueryEntity<
                    RepresentsRship>(session, id);
            }
            else
            {
                // The relationship is reloaded only when none is set or the ID changed, and the
                // update still runs for an unchanged one.
                if (targetEntity.RepresentsRship == null ||
                    sourceViewData.SemanticElement.EntityId !=
                    EntityService.GetEntityId(session, targetEntity.RepresentsRship))
                {
                    targetEntity.RepresentsRship = EntityService.QueryEntity<
                        RepresentsRship>(session,
                        sourceViewData.SemanticElement.EntityId);
                }
                // Applies the dialog's edits to the relationship entity itself.
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
            }
        }

        // Reached on every branch, so clearing or replacing the relationship is stored.
        session.SaveOrUpdate(targetEntity);
    }

    /// <summary>
    /// Factory method to create a new domain entity of type
    /// <see cref="RepresentsLink"/>.
    /// </summary>
    /// <param name="session">The current Riasession.</param>
    /// <param name="parentEntity">Parent domain entity.</param>
    /// <returns>A new entity instance.</returns>
    protected override RepresentsLink CreateEntity(RiaSession session,
        object parentEntity)
    {
        RepresentsLink result = null;

        // A diagram is checked before the general IElement test so it becomes the UseCaseDiagram
        // owner rather than the instance parent.
        if (parentEntity is UseCaseDiagram)
        {
            var diagram = (UseCaseDiagram) parentEntity;
            result = new RepresentsLink(session);
            result.UseCaseDiagram = diagram;
        }
        else if (parentEntity is IElement)
        {
            var parentElement = (IElement)parentEntity;
            result = new RepresentsLink(session);
            result.Instance.Parent = parentElement;
        }
        else if (typeof (IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
        {
            // Unwraps and handles the instance again. A null parent throws here, and an unmatched
            // type returns null.
            result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
        }

        return result;
    }

    #endregion Class methods
// ReSharper restore RedundantBaseQualifier
}

#endregion Proxy class
}
