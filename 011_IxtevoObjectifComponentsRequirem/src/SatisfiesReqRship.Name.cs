/*
 * Adds the Name property to the partial SatisfiesReqRship class and forwards every read and write
 * to the wrapped Instance. The wrapper keeps no copy of the name itself.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
   using global::System;
   using global::System.Collections.Generic;
   using global::System.Collections.ObjectModel;
   using global::System.Linq;
   using global::System.Threading;
   using global::Ixtevo.RiaFramework.RiaServices;
   using global::Ixtevo.RiaFramework.RiaEntityAttributes;
   using global::Ixtevo.RiaFramework.RiaServices.EntityWrapper;
   using global::Ixtevo.Objectif.Components.EntityComponent.Entities;

   partial class SatisfiesReqRship
   {
      /// <summary>
      /// Covers getters/setters for the Name.
      /// </summary>
      [DomainElementInstancePropertyAttribute]
      public string Name
      {
         get
         {
            // Unlike Note, this reads Instance without a null guard.
            return this.Instance.Name;
         }

         set
         {
            // The value reaches the entity as given, and null or empty text is not rejected here.
            this.Instance.Name = value;
         } 
      }

   }
}
