/*
 * Builds EntityContextViewModel instances initialized from an entity id and an optional owner id.
 */
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services
{
    public static class EntityContextViewService
    {
        #region Public Methods

        public static EntityContextViewModel CreateEntityContextView(EntityId entityId)
        {
            // Passes a null owner id on to Init.
            return CreateEntityContextView(entityId, null);
        }

        public static EntityContextViewModel CreateEntityContextView(EntityId entityId, EntityId ownerId)
        {
            var entityContextViewModel = new EntityContextViewModel();
            entityContextViewModel.Init(entityId, ownerId);
            return entityContextViewModel;
        }

        #endregion
    }
}
