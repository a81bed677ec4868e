/*
 * Turns a single requirement element into the view data used in requirement lists such as those of
 * the comparison dialog: stereotype hierarchy, ids, name, state and owner. A missing source still
 * gets a hierarchy, taken from the global stereotype registered under the requirement wrapper's
 * full type name, and an owner id from the parent. Saving only persists the element, and creation
 * adds a new element to an IElement parent or to the instance behind a domain entity wrapper.
 */
#region

using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

#endregion

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
    public class SatisfiedRequirementViewDataService :
        EntityViewDataServiceBase
        <SatisfiedRequirementViewData, IElement>
    {
        protected override void CopyFromEntity(
          RiaSession session,
          SatisfiedRequirementViewData resultViewData,
          object parentEntity,
          IElement sourceEntity,
          Type entityType,
          int depth,
          IEnumerable<Filter> filter)
        {
            // The hierarchy is always filled: from the element's own stereotype when it has one,
            // otherwise from the global requirement stereotype. The fallback covers both no
            // element and an element without a stereotype.
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy =
                  sourceEntity.StereoType.GetStereoTypeHierarchy( session );
            }
            else
            {
                // The lookup is by full type name, and the result is used without a null check, so
                // that stereotype must exist for the session.
                IStereoType stereoType =
                  session.GetGlobalStereoTypeByName( "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement" );
                resultViewData.StereoTypeHierarchy =
                  stereoType.GetStereoTypeHierarchy( session );
            }

            if (sourceEntity != null)
            {
                resultViewData.RequirementId = session.GetEntityId( sourceEntity );
            }

            // Name, stereotype, state and owner come from the element; with no element only the
            // owner id is set, from the parent.
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId =
                      session.GetEntityId( sourceEntity.StereoType );
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.CurrentState != null)
                {
                    resultViewData.CurrentStateIcon =
                      sourceEntity.CurrentState.Icon;
                    resultViewData.CurrentStateId =
                      session.GetEntityId( sourceEntity.CurrentState );
                    resultViewData.CurrentStateName = sourceEntity.CurrentState.Name;
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId( sourceEntity.Owner );
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId( parentEntity );
                }
            }
        }

        /// <summary>
        /// Copies nothing from the view data; it only saves or updates the element.
        /// </summary>
        protected override void CopyToEntity(
          RiaSession session,
          IElement targetEntity,
          SatisfiedRequirementViewData sourceViewData)
        {
            session.SaveOrUpdate( targetEntity );
        }

        /// <summary>
        /// An IElement parent receives the new element in its owned elements, and wrappers are
        /// unwrapped and handled recursively. Anything else returns null, and a null parent throws
        /// at GetType.
        /// </summary>
        protected override IElement CreateEntity(RiaSession session, object parentEntity)
        {
            IElement createdEntity = null;

            if (parentEntity is IElement)
            {
                IElement parent = ( IElement ) parentEntity;

                createdEntity = new IElement();
                parent.AddItemToOwnedElements( createdEntity );
            }
            else
            {
                if (typeof( IDomainEntityWrapper ).IsAssignableFrom( parentEntity.GetType() ))
                {
                    createdEntity = CreateEntity( session, ( ( IDomainEntityWrapper ) parentEntity ).GetInstance() );
                }
            }

            return createdEntity;
        }
    }
}
