using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
   using NHibernate;
   using RiaFramework.RiaServices.AccessScope;
   using RiaFramework.RiaServicesNHibernate;

   /// <summary>
   /// The data lifecycle extension for <see cref="FunctionalScope"/> entities
   /// </summary>
   public class FunctionalScopeLifecycleExtension : EntityExtensionBase<FunctionalScope>
   {
      public override RiaFramework.RiaServices.EntityExtensionType GetExtensionType()
      {
         return EntityExtensionType.DeleteEntity | EntityExtensionType.SaveEntity;
      }

      public override void OnSave(ISession session, FunctionalScope entity)
      {
         // #852731 - Functional scope stereotypeConfiguration cache not refreshed
         AccessScope.StereoTypeAccessScope.RefreshCacheForContextElement(entity);
      }

      /// <summary>
      /// Runs before the delete, while the scope can still be referenced for the refresh.
      /// </summary>
      public override void OnDelete(ISession session, FunctionalScope entity)
      {
         // #852731 - Functional scope stereotypeConfiguration cache not refreshed
         AccessScope.StereoTypeAccessScope.RefreshCacheForContextElement(entity);
      }
   }
}
