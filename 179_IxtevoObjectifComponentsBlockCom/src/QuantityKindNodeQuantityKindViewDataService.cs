using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    /// <summary>
    /// Implementation of 'EntityViewDataServiceBase' used to convert 'QuantityKind' entities
    /// to 'QuantityKindNodeQuantityKindViewData' ViewData objects and back and 'QuantityKindRevision' entities to
    /// 'QuantityKindNodeQuantityKindViewData' objects.
    /// </summary>
    public class QuantityKindNodeQuantityKindViewDataService : EntityAndRevisionViewDataServiceBase<QuantityKindNodeQuantityKindViewData, QuantityKind, QuantityKindRevision>
    {
        /// <summary>
        /// CopyFromEntity copies the entity object data onto the ViewData object. In inherited classes it is overridden, and when the base class method is called
        /// all the basic object data is copied to the viewdata.
        /// </summary>
        /// <param name="session">Session used for calls to Riaservices. </param>
        /// <param name="resultViewData">Result ViewData object to fill with data. </param>
        /// <param name="parentEntity">Parent entity of the entity. </param>
        /// <param name="sourceEntity">Source entity to copy data from. </param>
        /// <param name="entityType">EntityType for the object. </param>
        /// <param name="depth">Query depth for the ViewData object. </param>
        /// <param name="filter">Filter.</param>
        protected override void CopyFromEntity(RiaSession session, QuantityKindNodeQuantityKindViewData resultViewData, object parentEntity, QuantityKind sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {

            // A null source leaves every field at its default except the owner, which is then
            // taken from the parent.
            if(sourceEntity != null)
            {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Instance, session);
            }
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                // Symbol is copied alongside the name and saved back in CopyToEntity, so it
                // round-trips between client and entity.
                resultViewData.Symbol = sourceEntity.Symbol;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.Instance.CurrentState != null)
                {
                    resultViewData.CurrentStateIcon = sourceEntity.Instance.CurrentState.Icon;
                    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.Instance.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.Instance.CurrentState.Name;
                }


                // Set the owner EntityId. Note: If this type is top type and revisionable
                // RevisionOwningEntity cannot be set since package belongs to a revision.
                if (sourceEntity.Package != null)
                {
                    // Package takes precedence over ParentAsPattern; when neither is set
                    // OwnerEntityId stays unset.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }

            }
            else if(parentEntity != null)
            {
                // With no source entity, as for a new object, the owner comes from the parent
                // passed in.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// CopyToEntity is used to copy data from ViewData object to an entity object.
        /// </summary>
        /// <param name="session">Session used for the call to RiaServices.</param>
        /// <param name="targetEntity">Target entity.</param>
        /// <param name="sourceViewData">Source ViewData object.</param>
        protected override void CopyToEntity(RiaSession session, QuantityKind targetEntity, QuantityKindNodeQuantityKindViewData sourceViewData)
        {
            // Query-only view data is never saved back or revisioned.
            if (sourceViewData.IsQueryOnly) return;
            
            // The comparison must come before the name is assigned below, or the rename would go
            // unseen and no revision be requested.
            if (targetEntity.Name != sourceViewData.Name)
            {
                // The revision is queued for transaction commit, so it is created only if the
                // transaction commits.
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetEntity);
            }
            if (sourceViewData.StereoTypeId == null)
            { 
                 // A missing stereotype falls back to the global "QuantityKind" stereotype, and
                 // its id is also written into the view data.
                 sourceViewData.StereoTypeId = EntityService.GetEntityId(session , session.GetGlobalStereoTypeByName("QuantityKind"));
            }
            
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.Symbol = sourceViewData.Symbol;
            session.SaveOrUpdate(targetEntity);
            
        }

        /// <summary>
        /// CreateEntity is used to create entity objects.
        /// </summary>
        /// <param name="session">Session to use for RiaServices.</param>
        /// <param name="parentEntity">Parent of the entity object.</param>
        /// <returns>QuantityKind.</returns>
        protected override QuantityKind CreateEntity(RiaSession session, object parentEntity)
        {
            QuantityKind returnValue = null;
            // Package is tested first, then Pattern, then IElement, so the first matching type
            // decides where the new entity hangs.
            if(parentEntity is IPackage)
            {
                IPackage tmp = (IPackage) parentEntity;
                returnValue = new QuantityKind(session);
                returnValue.Package = tmp;
            }
            else if (parentEntity is Pattern)
            {
                Pattern tmp = (Pattern)parentEntity;
                returnValue = new QuantityKind(session);
                returnValue.ParentAsPattern = tmp;
            }
            else if(parentEntity is IElement)
            {
                IElement tmp = (IElement) parentEntity;
                returnValue = new QuantityKind(session);
                returnValue.Instance.Parent = tmp;
            }
            else if (typeof (IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the call repeated with its instance; an unmatched
                // type returns null.
                returnValue = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }
            return returnValue;
        }

        /// <summary>
        /// CopyFromEntity copies the QuantityKindRevision object data onto the new QuantityKindNodeQuantityKindViewData object.
        /// </summary>
        /// <param name="session"> Session used for calls to Riaservices. </param>
        /// <param name="resultViewData">Result ViewData object to fill with data. </param>
        /// <param name="parentEntity">Parent entity of the entity. </param>
        /// <param name="sourceEntity">Source entity to copy data from. </param>
        /// <param name="depth">Query depth for the ViewData object. </param>
        /// <param name="filter">Revision filter.</param>
        protected override void CopyFromEntityRevision(RiaSession session, QuantityKindNodeQuantityKindViewData resultViewData, object parentEntity, QuantityKindRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {

            // The revision version sets no OwnerEntityId, so an archived view carries no owner.
            if(sourceEntity != null)
            {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Instance, session);
            }
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Symbol = sourceEntity.Symbol;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.Instance.CurrentState != null)
                {
                    resultViewData.CurrentStateIcon = sourceEntity.Instance.CurrentState.Icon;
                    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.Instance.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.Instance.CurrentState.Name;
                }
            }
        }
    }

}
