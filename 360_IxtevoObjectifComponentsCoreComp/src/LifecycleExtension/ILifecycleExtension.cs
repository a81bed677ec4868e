using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.LifecycleExtension
{
    /// <summary>
    /// This interface provides possibility to define actions that are executed before and after some more basic 
    /// operations, like creation or update of the entities.
    /// </summary>
    public interface ILifecycleExtension
    {
        /// <summary>
        /// Returns the type for which the extensions is defined.
        /// </summary>
        /// 
        /// <returns>
        /// Returns the type for which the extensions is defined.
        /// </returns>
        Type EntityType { get; }


        /// <summary>
        /// Returns true if the extension operates on the given context entity.
        /// <para>
        /// IsValid can change the context instance, e.g. by loading it from the database if necessary.
        /// </para>
        /// </summary>
        /// 
        /// <param name="session">
        /// Riasession.
        /// </param>
        /// 
        /// <param name="contextEntity">
        /// Context element or wrapper instance.
        /// </param>
        bool IsValid(RiaSession session, object contextEntity);



        /// <summary>
        /// Runs before the entity is created. Changes to inputViewData affect the create.
        /// </summary>
        void ExecutePreCreateOperation(RiaSession session, object contextEntity, ViewData inputViewData);



        /// <summary>
        /// Runs after creation, with the same input view data.
        /// </summary>
        void ExecutePostCreateOperation(RiaSession session, object contextEntity, ViewData inputViewData);



        /// <summary>
        /// Runs after an update. There is no pre-update hook.
        /// </summary>
        void ExecutePostUpdateOperation(RiaSession session, object contextEntity, ViewData inputViewData);



        /// <summary>
        /// Enables adding custom logic after all post operations have been executed.
        /// </summary>
        /// <param name="session">Current RIA session</param>
        /// <param name="insertedEntityIds">Inserted entities for current session</param>
        /// <param name="updatedEntityIds">Updated entities for current session</param>
        /// <param name="deletedEntityIds">Deleted entities for current session</param>
        void ExecuteExtensionPostExecutionOperations(RiaSession session, ICollection<EntityId> insertedEntityIds, ICollection<EntityId> updatedEntityIds, ICollection<EntityId> deletedEntityIds);
    }
}
