/*
 * Converts a depends relationship between a client element and a server element into dialog view
 * data, and writes dialog edits back onto a relationship. CopyFromEntity reads the relationship's
 * stereotype, names and linked ids. When there is no relationship yet, it records only the
 * parent's id as owner. CopyToEntity resolves the ids the client sends back into entities and
 * saves. CreateEntity builds a new relationship under a parent element, unwrapping entity wrappers
 * first.
 */
using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    public class SelectRelationshipDialogDependsRelationshipViewDataService : EntityViewDataServiceBase<SelectRelationshipDialogDependsRelationshipViewData, IDependsRelationship>
    {
        protected override void CopyFromEntity(RiaSession session, SelectRelationshipDialogDependsRelationshipViewData resultViewData, object parentEntity, IDependsRelationship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // A null source entity means a relationship is about to be created, so only the owner
            // can be filled in.
            if (sourceEntity != null)
            {
                //StereoType
                if (sourceEntity.StereoType != null)
                {
                    // The hierarchy is built only when a stereotype is set; otherwise
                    // StereoTypeHierarchy keeps the view data's default.
                    resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
                }
                //End StereoType

                resultViewData.DependsRelationshipName = sourceEntity.Name;

                //Client
                if (sourceEntity.ClientElement != null)
                {
                    resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.ClientElement);
                    resultViewData.ClientElementName = sourceEntity.ClientElement.Name;
                }
                //End Client

                //StereoType
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                //End StereoType

                //Server
                if (sourceEntity.ServerElement != null)
                {
                    // The view data's Name holds the server element's name, while the
                    // relationship's own name goes into DependsRelationshipName above.
                    resultViewData.Name = sourceEntity.ServerElement.Name;
                    resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.ServerElement);
                }
                //End Server

                //Owner
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
                //End Owner
            }
            else if (parentEntity != null)
            {
                // For a new relationship the parent's id becomes the owner, so the client knows
                // where the relationship will be created.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Only the client, server and stereotype references are written back, each found again by
        /// its id. The relationship name is not copied back.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, IDependsRelationship targetEntity, SelectRelationshipDialogDependsRelationshipViewData sourceViewData)
        {
            //Client
            targetEntity.ClientElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ClientElementId);
            //End Client

            //Server
            targetEntity.ServerElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ServerElementId);
            //End Server

            //StereoType
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            //End StereoType

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Returns null when the parent is neither an IElement nor an entity wrapper.
        /// </summary>
        protected override IDependsRelationship CreateEntity(RiaSession session, object parentEntity)
        {
            IDependsRelationship entity = null;

            if (parentEntity is IElement parentElement)
            {
                entity = new IDependsRelationship
                {
                    Parent = parentElement
                };
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the method is called again on the wrapped instance,
                // so a wrapped IElement ends up in the first branch.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }
    }
}
