namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
    using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>Represents a data service that handles ReqIfExchangeDialogData</summary>
    public class ReqIfExchangeDialogDataService : EntityAndRevisionViewDataServiceBase<ReqIfExchangeDialogData, ReqIfExchange, ReqIfExchangeRevision>
    {
        /// <summary>Copies an entity into its equivalent view data</summary>
        /// <param name="session">Session context of the operation</param>
        /// <param name="resultViewData">Target view data</param>
        /// <param name="parentEntity">The parent entity of the entity to copy</param>
        /// <param name="sourceEntity">Source entity</param>
        /// <param name="entityType">Actual type of the source entity</param>
        /// <param name="depth">Depth of the query</param>
        /// <param name="filter">Specifies data subsets to be returned</param>
        protected override void CopyFromEntity(RiaSession session, ReqIfExchangeDialogData resultViewData, object parentEntity, ReqIfExchange sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter /* notnull */ )
        {
            // The child depth never drops below zero. It is kept to match the other services,
            // though no child query here uses it.
            int childDepth = Math.Max(0, depth - 1);

            // Tab positions are loaded for the current database user and this view data type, even
            // when a new exchange is being set up.
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, session.GetDatabaseUser(), resultViewData.GetType());

            // A null source entity means a new exchange is being shown, so only the owner id and a
            // fresh element are set up.
            if (sourceEntity != null)
            {
                // Get grandchild counts if needed
                if (depth == 1)
                {
                    EntityId sourceEntityId = session.GetEntityId(sourceEntity);
                    // The counts are fetched at depth 1 but not kept, because this dialog has no
                    // child collection to pass them to.
                    GetGrandChildCounts(session, sourceEntityId);
                }

                // Copy simple properties
                resultViewData.ReqIfToolId = sourceEntity.ReqIfToolId;
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Description = sourceEntity.Description;

                // Copy owned objects
                resultViewData.Element = session.QueryViewData<ElementViewData>(sourceEntity.Instance, entityType, depth, filter);

                // Set the owner entity id if applicable
                if (sourceEntity.Package != null)  //Root object
                {
                    // A root exchange records its package as owner; an exchange nested under an
                    // element leaves the owner id unset here.
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Package); //If the current entity is a package we reference it as Owner
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
                }

                // Init owned objects
                resultViewData.Element = session.InitViewData<ElementViewData>(parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>Copies an entity revision into its equivalent view data</summary>
        /// <param name="session">Session context of the operation</param>
        /// <param name="resultViewData">Target view data</param>
        /// <param name="parentEntity">The parent entity of the entity to copy</param>
        /// <param name="sourceEntity">Source entity</param>
        /// <param name="depth">Depth of the query</param>
        /// <param name="filter">Specifies data subsets to be returned</param>
        protected override void CopyFromEntityRevision(RiaSession session, ReqIfExchangeDialogData resultViewData, object parentEntity, ReqIfExchangeRevision sourceEntity, int depth, IEnumerable<Filter> filter /* notnull */ )
        {
            int childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                // Get grandchild counts if needed
                if (depth == 1)
                {
                    // Revisions have no tab settings and no owner id, so only the stored values
                    // are copied.
                    EntityId sourceEntityId = session.GetEntityId(sourceEntity);
                    GetGrandChildCounts(session, sourceEntityId);
                }

                // Copy simple properties
                resultViewData.ReqIfToolId = sourceEntity.ReqIfToolId;
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Description = sourceEntity.Description;

                // Copy owned objects
                resultViewData.Element = session.QueryViewData<ElementViewData>(sourceEntity.Instance, depth, filter);
            }
        }

        /// <summary>Copies values of view data to an entity</summary>
        /// <param name="session">Session context of the operation</param>
        /// <param name="targetEntity">Target entity</param>
        /// <param name="sourceViewData">Source view data</param>
        protected override void CopyToEntity(RiaSession session, ReqIfExchange targetEntity, ReqIfExchangeDialogData sourceViewData)
        {
            // Set additional properties
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

            // Set simple properties
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Description = sourceViewData.Description;

            // Update owned objects
            if (sourceViewData.Element != null)
            {
                session.UpdateViewData(targetEntity.Instance, sourceViewData.Element);
            }

            // The exchange is saved after its element is updated, so both changes persist together
            // in the same session.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// The parent decides where the exchange is attached. A package sets it as root, an element
        /// becomes its parent, and a wrapper is unwrapped and resolved again. Any other parent
        /// returns null. A null parent throws on GetType.
        /// </summary>
        protected override ReqIfExchange CreateEntity(RiaSession session, object parentEntity)
        {
            ReqIfExchange entity = null;
            if (parentEntity is IPackage)
            {
                IPackage package = (IPackage)parentEntity;
                entity = new ReqIfExchange(session);
                entity.Package = package;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                entity = new ReqIfExchange(session);
                entity.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }
    }
}
