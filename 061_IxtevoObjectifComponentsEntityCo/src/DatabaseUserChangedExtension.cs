using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using NHibernate;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
   /// <summary>
   /// Provide an extension point for "Databaseuser" entities.
   /// </summary>
   public class DatabaseUserChangedExtension : EntityExtensionBase<DatabaseUser>
   {
      /// <summary>
      /// Returns the Identifier of this extension which is OnPostUpdate.
      /// </summary>
      /// <returns>The identifier of this extension</returns>
      public override EntityExtensionType GetExtensionType()
      {
         return EntityExtensionType.UpdateEntityProperty;
      }

      /// <summary>
      /// Executed after the entity is updated 
      /// </summary>
      /// <param name="session">Current NHibernate session</param>
      /// <param name="entity">The DatabaseUser for which we execute this extension method</param>
      /// <param name="propertyName">Name of the modified property</param>
      public override void OnUpdate(ISession session, DatabaseUser entity, string propertyName)
      {
         //59838: Cache not updated after administrator has granted/revoked Administrator rights on a user
         if (propertyName == "IsAdministrator")
         {
            AccessScope.ElementHierarchyAccessScope.RefreshCache();
            AccessScope.StateAccessScope.RefreshCache();
         }
      }
   }
}
