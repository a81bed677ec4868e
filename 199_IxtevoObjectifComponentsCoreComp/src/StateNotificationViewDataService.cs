using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    /// <summary>
    /// Default IViewDataService implementation for StateNotificationViewData.
    /// </summary>
    public class StateNotificationViewDataService : EntityViewDataServiceBase<StateNotificationViewData, IState>
    {
        #region Protected Methods


        /// <summary>
        /// This method copies the properties from the transient IState entity to the StateNotificationViewData
        /// </summary>    
        protected override void CopyFromEntity(RiaSession session, StateNotificationViewData resultViewData, object parentEntity, IState sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // A null source means a new element is being prepared, so only the owner id is filled
            // in, taken from the parent.
            if (sourceEntity != null)
            {
                resultViewData.Icon = sourceEntity.Icon;
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.Owner != null)
                {
                    // The owner is optional; when it is null, OwnerEntityId keeps whatever value
                    // the view data already had.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// This method copies the properties from the StateNotificationViewData to the transient IState entity.
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="targetEntity">The transient IState entity instance to copies to.</param>
        /// <param name="sourceViewData">The StateNotificationViewData instance to copies from.</param>
        protected override void CopyToEntity(RiaSession session, IState targetEntity, StateNotificationViewData sourceViewData)
        {
            // No fields are copied back from the view data; the entity is only saved or updated in
            // the session.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// This method is used to create a new IState transient entity instance.
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="parentEntity">The parent entity object.</param>
        /// <returns>IState</returns>
        protected override IState CreateEntity(RiaSession session, object parentEntity)
        {
            IState entity = null;
            // A state machine parent links the state through StateMachine and does not add it to
            // owned elements.
            if (parentEntity is IStateMachine parentStateMachine)
            {
                entity = new IState();
                entity.StateMachine = parentStateMachine;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                entity = new IState();
                parentElement.AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the call recurses on the inner instance. If no branch
                // matches, null is returned, and a null parent throws on GetType.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }
        #endregion
    }
}
