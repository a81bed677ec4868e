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
      /// Covers getters for the allProperties of a <see cref="IProperty"/>.
      /// </summary>
      [Subsets(typeof(IElement), "AllProperties")]
      public ReadOnlyCollection<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
      {
         get
         {
            // The collection is read-only; changes go through the two methods below.
            return this.Instance.AllProperties;
         }
      }

      /// <summary>
      /// Adds an <see cref="IProperty"/> to the AllProperties collection in the Instance. This method should not be used, add elements using repository functionality.
      /// </summary>
      public void AddItemToAllProperties(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
      {
          // This only changes the instance's collection, and its comment says additions belong in
          // the repository.
          this.Instance.AddItemToAllProperties(item);
      }

      /// <summary>
      /// Removes an <see cref="IProperty"/> from the AllProperties collection in the Instance. This method should not be used, remove elements using repository functionality.
      /// </summary>
      public void RemoveItemFromAllProperties(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
      {
          this.Instance.RemoveItemFromAllProperties(item);
      }
   }
}
