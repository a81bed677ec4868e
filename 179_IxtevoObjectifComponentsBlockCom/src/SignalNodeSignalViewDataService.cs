/*
 * Maps a Signal entity, or a SignalRevision, into a SignalNodeSignalViewData for a node view, and
 * writes the edited name and stereotype back into a Signal. CopyFromEntity and
 * CopyFromEntityRevision follow the same steps. They fetch the filtered signal properties through
 * GetItems and compute the stereotype custom color. At depth 1 they fetch grand child counts once,
 * then copy name, stereotype and current state, and hand the property items to
 * ViewDataServiceFactory to build the child view data. Only the entity path sets OwnerEntityId.
 * CreateEntity attaches a new Signal by testing the parent's type in a fixed order, and
 * CopyToEntity does nothing for query-only view data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices {
    #region SignalNodeSignalViewDataService


    /// <summary>
    /// Service class for SignalNodeSignalViewData.
    /// </summary>
    public class SignalNodeSignalViewDataService : EntityAndRevisionViewDataServiceBase<SignalNodeSignalViewData, Signal, SignalRevision> {
        ///<summary>
        ///Copies the data from the business entity.
        ///</summary>
        protected override void CopyFromEntity(RiaSession session, SignalNodeSignalViewData resultViewData, object parentEntity, Signal sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)  {
            int newDepth = Math.Max(0,depth-1);
            // Starts as an empty list so the variable is never null, and is replaced only when a
            // source entity exists.
            IEnumerable<SignalProperty> signalPropertiesItems = new List<SignalProperty>();
            if ( sourceEntity != null ) signalPropertiesItems = GetItems(session,sourceEntity.SignalProperties,"SignalProperties",filter);
            if ( sourceEntity != null ) resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Instance,session);

            // When both sourceEntity and parentEntity are null, the view data keeps only the color
            // and defaults set so far.
            if (sourceEntity != null) {
                // moving grand child counts evaluation out of the loop (speed optimization)
                GrandChildCounts grandChildCounts = null;
                // only needed, if viewdata should be lazy  (speed optimization)
                if (depth == 1) {
                    // The counts are fetched once for the whole Signal and then passed to the
                    // child collection below. At any depth other than 1 they stay null.
                    EntityId   sourceEntityId = EntityService.GetEntityId(session,sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
                // A Signal without a stereotype leaves StereoTypeId and StereoTypeName at their
                // defaults.
                if (sourceEntity.Instance.StereoType != null) {
                    resultViewData.StereoTypeId   = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // Icon, id and name of the current state are copied only together, so all three
                // stay unset when there is no current state.
                if ( sourceEntity.Instance.CurrentState != null ) {
                    resultViewData.CurrentStateIcon = sourceEntity.Instance.CurrentState.Icon;
                    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.Instance.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.Instance.CurrentState.Name;
                }
                // No children specified, so do not save them
                resultViewData.SignalProperties       = ViewDataServiceFactory.QueryViewDataCollection<SignalNodeSignalPropertyViewData>(session, signalPropertiesItems, depth, filter, grandChildCounts);
                // Package takes precedence over ParentAsPattern. If both are null, OwnerEntityId
                // is left unset.
                if ( sourceEntity.Package != null ) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if ( sourceEntity.ParentAsPattern != null ) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else if (parentEntity != null) {
                // With no entity yet, such as a Signal about to be created, the owner is taken
                // from the parent that was passed in.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        ///<summary>
        ///Copies the editable data to the business entity.
        ///</summary>
        protected override void CopyToEntity(RiaSession session, Signal targetEntity, SignalNodeSignalViewData sourceViewData) {
            // Query-only view data returns before anything is touched: no revision, no assignment
            // and no save.
            if (sourceViewData.IsQueryOnly) {
                return;
            }
            // This comparison runs before the name is assigned below, so an automatic revision is
            // requested only when the incoming name differs from the stored one.
            if (targetEntity.Name != sourceViewData.Name) {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetEntity);
            }
            // set default StereoType to "Signal" if a new Entity was created
            // otherwise we have a null reference
            if (sourceViewData.StereoTypeId == null) {
                // The default id is written back into the view data itself, so the caller's object
                // also carries the "Signal" stereotype afterwards.
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("Signal"));
            }
            targetEntity.Instance.Name       = sourceViewData.Name;
            // The stereotype id is resolved into an IStereoType entity within the same session
            // before it is assigned.
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

            // Persists the Signal through the session after both the name and the stereotype are
            // set.
            session.SaveOrUpdate(targetEntity);
        }

        ///<summary>
        ///Create entity.
        ///</summary>
        ///<param name="session">Current session.</param> 
        ///<param name="parentEntity">Parent entity.</param> 
        protected override Signal CreateEntity(RiaSession session, object parentEntity) {
            Signal result = null;
            // Branch order decides the attachment. A parent that is an IPackage becomes Package
            // even if it also matches a later type, then Pattern goes to ParentAsPattern and
            // IElement to Instance.Parent.
            if ( typeof(IPackage).IsAssignableFrom(parentEntity.GetType()) ) {
                IPackage parentEntityAsIPackage = (IPackage)parentEntity;
                result = new Signal(session);
                result.Package = parentEntityAsIPackage;
            }
            else if ( typeof(Pattern).IsAssignableFrom(parentEntity.GetType()) ) {
                Pattern parentEntityAsPattern = (Pattern)parentEntity;
                result = new Signal(session);
                result.ParentAsPattern = parentEntityAsPattern;
            }
            else if ( typeof(IElement).IsAssignableFrom(parentEntity.GetType()) ) {
                IElement parentEntityAsIElement = (IElement)parentEntity;
                result = new Signal(session);
                result.Instance.Parent = parentEntityAsIElement;
            }
            else if ( typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()) ) {
                // A wrapper is unwrapped and the unwrapped instance goes through the same type
                // checks again, so wrappers around wrappers are handled as well.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            // Null when the parent matches none of the four branches.
            return result;
        }

        /// <summary>
        /// Copies data from the business entity revision.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, SignalNodeSignalViewData resultViewData, object parentEntity, SignalRevision sourceEntity, int depth, IEnumerable<Filter> filter) {
            int newDepth = Math.Max(0,depth-1);

            // get signalProperties
            IEnumerable<SignalPropertyRevision> signalPropertiesItems = new List<SignalPropertyRevision>();
            if (sourceEntity != null) {
                // Same steps as CopyFromEntity, but on revision types: the properties here are
                // SignalPropertyRevision items taken from the revision.
                signalPropertiesItems = GetItems(session, sourceEntity.SignalProperties, "SignalProperties", filter);
            }
            if(sourceEntity!=null) {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Instance, session);
            }
            if(sourceEntity!=null) {
                // moving grand child counts evaluation out of the loop (speed optimization)
                GrandChildCounts grandChildCounts = null;
                // only needed, if viewdata should be lazy  (speed optimization)
                if(depth == 1) {
                    // The grand child counts are looked up by the revision's own id, not by the id
                    // of the current Signal.
                    EntityId   sourceEntityId = EntityService.GetEntityId(session,sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;
                if(sourceEntity.Instance.StereoType != null) {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if(sourceEntity.Instance.CurrentState != null) {
                    resultViewData.CurrentStateIcon = sourceEntity.Instance.CurrentState.Icon;
                    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.Instance.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.Instance.CurrentState.Name;
                }
                // No children specified, so do not save them
                resultViewData.SignalProperties = ViewDataServiceFactory.QueryViewDataCollection<SignalNodeSignalPropertyViewData>(session, signalPropertiesItems,  depth,  filter, grandChildCounts);
            }
        }
    }
    #endregion // SignalNodeSignalViewDataService
}
