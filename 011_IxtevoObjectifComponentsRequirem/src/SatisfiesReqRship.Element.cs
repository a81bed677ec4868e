/*
 * Exposes the dependency's client end as an IElement by reading and writing
 * Instance.ClientElement, and does nothing when no Instance is held.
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
      /// Gets an object that represents the <see cref="ClientElement"/> of <see cref="SatisfiesReqRship"/>.
      /// </summary>
      [Subsets(typeof(IDependsRelationship), "ClientElement")]
      public virtual global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement Element
      {
         get
         {
            // The typed element comes from GetClientElementAs rather than from ClientElement
            // directly, and a missing Instance yields null.
            return (Instance == null) ? null : Instance.GetClientElementAs<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement>();
         }

         set
         {
            if(Instance == null)
               return;

            // A null value always clears the client element, even when it is already null.
            if ((value == null))
            {               
               Instance.ClientElement = null;
               return;
            }

            // The value is assigned only when it differs from the current element by Equals, so
            // setting the current element again leaves ClientElement untouched.
            if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value))
            {
               Instance.ClientElement = value;
            }
         }
      }
   }
}
