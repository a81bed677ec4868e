using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Utils
{
   public static class RankingUtil
   {
      #region [ Public Methods ]

      /// <summary>
      /// Determines whether the entity with the specified entity id is rankable.
      /// </summary>
      /// <param name="entityId">The entity id.</param>
      /// <returns><c>true</c> if the entity is rankable, <c>false</c> otherwise.</returns>
      public static bool IsRankingableEntity(EntityId entityId)
      {
         // A null id counts as not rankable. Only requirements, use cases and references to them
         // qualify, matched by exact type id.
         return entityId != null &&
                    (entityId.EntityTypeId == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement" ||
                    entityId.EntityTypeId == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference" ||
                    entityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase" ||
                    entityId.EntityTypeId == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference");
      }

      #endregion
   }
}
