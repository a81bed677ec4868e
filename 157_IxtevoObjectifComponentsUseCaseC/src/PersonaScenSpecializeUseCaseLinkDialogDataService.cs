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
/// <see cref="PersonaScenSpecializeUseCaseLink"/> class.
/// </summary>
public class PersonaScenSpecializeUseCaseLinkDialogDataService :
    EntityViewDataServiceBase<PersonaScenSpecializeUseCaseLinkDialogData,
        PersonaScenSpecializeUseCaseLink>
{
// ReSharper disable RedundantBaseQualifier
    #region Class methods

    /// <summary>
    /// Copies the fields of the given instance
    /// to the given <see cref="PersonaScenSpecializeUseCaseLinkDialogData"/> object.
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
        PersonaScenSpecializeUseCaseLinkDialogData resultViewData,
        object parentEntity, PersonaScenSpecializeUseCaseLink sourceEntity,
        Type entityType, int depth, IEnumerable<Filter> filter)
    {
        // Children are read one level shallower than this object, clamped so a depth of 0 never
        // passes -1 down; a depth of 2 gives 1, and 0 or 1 both give 0.
        int subDepth = Math.Max(0, depth - 1);
        object parent = parentEntity;

        if (sourceEntity != null)
        {
            // Read the number of children of children
            GrandChildCounts grandChildCounts = null;
            // Grandchild counts are only fetched when exactly one level is requested, so the
            // nested relationship can report how many children lie below the cut-off; at any other
            // depth null is passed on.
            if (depth == 1)
            {
                EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                grandChildCounts = GetGrandChildCounts(session, entityId);
            }

            // Middle object(s)
            if ((sourceEntity.PersonaScenSpecializeUseCaseRshp != null))
            {
                // When the link has no relationship, SemanticElement is left as it is, so the
                // dialog sees null and a later save clears the link's relationship.
                resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<PersonaScenSpecializeUseCaseRshpDialogData>(session, sourceEntity.PersonaScenSpecializeUseCaseRshp, subDepth, filter, grandChildCounts);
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

            // A new link always starts with a fresh relationship built from the same parent, so
            // the dialog can create both in one save.
            resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<PersonaScenSpecializeUseCaseRshpDialogData>
                (session, parent, subDepth, filter);
        }
    }

    /// <summary>
    /// Copies the fields of the given
    /// <see cref="PersonaScenSpecializeUseCaseLinkDialogData"/> object
    /// to the targetEntity.
    /// </summary>
    /// <param name="session">The current Riasession.</param>
    /// <param name="targetEntity">The target entity.</param>
    /// <param name="sourceViewData">The view data.</param>
    protected override void CopyToEntity(RiaSession session,
        PersonaScenSpecializeUseCaseLink targetEntity,
        PersonaScenSpecializeUseCaseLinkDialogData sourceViewData)
    {
        // A null SemanticElement detaches the relationship from the link; the relationship entity
        // itself is not deleted here.
        if (sourceViewData.SemanticElement == null)
        {
            targetEntity.PersonaScenSpecializeUseCaseRshp = null;
        }
        else
        {
            // A transient relationship does not exist yet, so it is inserted first and then loaded
            // by its new ID, because the link must point at the stored entity rather than at the
            // view data.
            if (sourceViewData.SemanticElement.IsTransient)
            {
                EntityId id = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                targetEntity.PersonaScenSpecializeUseCaseRshp = EntityService.QueryEntity<
                    PersonaScenSpecializeUseCaseRshp>(session, id);
            }
            else
            {
                // The relationship is reloaded only when the link has none or the dialog now names
                // a different one, which avoids a query when the relationship is unchanged.
                if (targetEntity.PersonaScenSpecializeUseCaseRshp == null ||
                    sourceViewData.SemanticElement.EntityId !=
                    EntityService.GetEntityId(session, targetEntity.PersonaScenSpecializeUseCaseRshp))
                {
                    targetEntity.PersonaScenSpecializeUseCaseRshp = EntityService.QueryEntity<
                        PersonaScenSpecializeUseCaseRshp>(session,
                        sourceViewData.SemanticElement.EntityId);
                }
                // The relationship's own fields are saved whether or not it was swapped in.
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
            }
        }

        // Runs on every path, including after clearing, so a detached relationship is stored too.
        session.SaveOrUpdate(targetEntity);
    }

    /// <summary>
    /// Factory method to create a new domain entity of type
    /// <see cref="PersonaScenSpecializeUseCaseLink"/>.
    /// </summary>
    /// <param name="session">The current Riasession.</param>
    /// <param name="parentEntity">Parent domain entity.</param>
    /// <returns>A new entity instance.</returns>
    protected override PersonaScenSpecializeUseCaseLink CreateEntity(RiaSession session,
        object parentEntity)
    {
        PersonaScenSpecializeUseCaseLink result = null;

        // A diagram parent owns the link through UseCaseDiagram, while any other element becomes
        // the instance parent; the diagram test must come first in case a diagram is also an
        // IElement.
        if (parentEntity is UseCaseDiagram)
        {
            var diagram = (UseCaseDiagram) parentEntity;
            result = new PersonaScenSpecializeUseCaseLink(session);
            result.UseCaseDiagram = diagram;
        }
        else if (parentEntity is IElement)
        {
            var parentElement = (IElement)parentEntity;
            result = new PersonaScenSpecializeUseCaseLink(session);
            result.Instance.Parent = parentElement;
        }
        else if (typeof (IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
        {
            // Wrappers are unwrapped and handled again with their domain instance. A null parent
            // reaches GetType here and throws; any other unmatched parent returns null.
            result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
        }

        return result;
    }

    #endregion Class methods
// ReSharper restore RedundantBaseQualifier
}

#endregion Proxy class
}
