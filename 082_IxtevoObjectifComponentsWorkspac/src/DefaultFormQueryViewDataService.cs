namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
   using System.Collections.Generic;
   using Ixtevo.RiaFramework.RiaFilter;
   using Ixtevo.RiaFramework.RiaServices;
   using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;

   /// <summary>
   /// Uses object as the entity type and leaves CopyFromEntity empty, so the view data is returned
   /// with only whatever defaults it has.
   /// </summary>
   public class DefaultFormQueryViewDataService : EntityViewDataServiceBase<DefaultFormQueryViewData, object>
   {
      /// <summary>
      /// Copies from entity.
      /// </summary>
      /// <param name="session">
      /// The session.
      /// </param>
      /// <param name="resultViewData">
      /// The result View Data.
      /// </param>
      /// <param name="parentEntity">
      /// The parent Entity.
      /// </param>
      /// <param name="sourceEntity">
      /// The source Entity.
      /// </param>
      /// <param name="entityType">
      /// Type of the entity.
      /// </param>
      /// <param name="depth">
      /// The depth.
      /// </param>
      /// <param name="filter">
      /// filters which are applied on the entity.
      /// </param>
      protected override void CopyFromEntity(RiaSession session, DefaultFormQueryViewData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
      {
      }
   }
}
