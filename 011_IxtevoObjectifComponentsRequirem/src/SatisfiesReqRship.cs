namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
   using global::System;
   using global::Ixtevo.RiaFramework.RiaServices;
   using global::Ixtevo.RiaFramework.RiaServices.EntityWrapper;
   using global::Ixtevo.Objectif.Components.EntityComponent.Entities;
   using global::Ixtevo.RiaFramework.RiaEntityAttributes;

   /// <summary>
   /// This object represents the properties and methods of a SatisfiesReqRship.
   /// </summary>
   [DomainEntityWrapperAttribute(typeof(IDomainDependency))]
   public partial class SatisfiesReqRship : AbstractDomainEntityWrapper
   {
      /// <summary>
      /// Gets the RiaSession of this instance.
      /// </summary>
      protected global::Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession { get; private set; }

      /// <summary>
      /// Returns the underlying SatisfiesReqRship instance.
      /// </summary>
      /// <remarks>
      /// Call this method if you are writing additional business logic for the <see cref="SatisfiesReqRship"/> entity and 
      /// need to call the default generated members.
      /// </remarks>
      public IDomainDependency Instance { get; private set; }

      /// <summary>
      /// Obtains the SatisfiesReqRship administrated by this AbstractDomainEntityWrapper.
      /// </summary>
      /// <returns>The SatisfiesReqRship administrated by this AbstractDomainEntityWrapper</returns>
      /// <remarks>
      /// This method is used, when referencing the SatisfiesReqRship by other AbstractDomainEntityWrappers.
      /// </remarks>
      public override object GetInstance()
      {
         return this.Instance;
      }

      /// <summary>
      /// Validates if the <see cref="SatisfiesReqRship"/> is New.
      /// </summary>
      public override bool IsEntityTransient
      {
         get
         {
            // Both constructors assign Instance, so this reads it without a null check.
            return this.Instance.IsEntityTransient;
         }
      }

      /// <summary>
      /// Validates if the <see cref="SatisfiesReqRship"/> is Persistent.
      /// </summary>
      /// <remarks>
      /// An entity is considered persistent if it is associated with a repository.
      /// </remarks>
      public override bool IsEntityPersistent
      {
         get
         {
            // This is answered by the wrapped instance; the wrapper keeps no state of its own.
            return this.Instance.IsEntityPersistent;
         }
      }

      /// <summary>
      /// Validate if the <see cref="SatisfiesReqRship"/> is deleted.
      /// </summary>
      public override bool IsEntityDeleted
      {
         get
         {
            return this.Instance.IsEntityDeleted;
         }
      }

      /// <summary>
      /// Gets the Id of the <see cref="SatisfiesReqRship"/>.
      /// </summary>
      [DomainElementInstancePropertyAttribute]
      public long Id
      {
         get
         {
            // Returns 0 when no instance is wrapped, so 0 cannot be told apart from a missing
            // entity.
            return this.Instance != null ? this.Instance.Id: 0;
         }
      }

      /// <summary>
      /// Get the version of the <see cref="SatisfiesReqRship"/>.
      /// </summary>
      [DomainElementInstancePropertyAttribute]
      public long Version
      {
         get
         {
            // Returns 0 without an instance, the same as Id.
            return this.Instance != null ? this.Instance.Version : 0;
         }
      }
   }
}
