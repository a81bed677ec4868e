/*
 * Passes the stereotype straight through to Instance.StereoType in both directions.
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
      /// Covers getters/setters for the Stereotype.
      /// </summary>
      [Subsets(typeof(IElement), "StereoType")]
      public IStereoType StereoType
      {
         get
         {
            // Unlike the other accessors there is no Instance null check here, so a null Instance
            // makes both get and set throw NullReferenceException.
            return this.Instance.StereoType;
         }

         set
         {
            // Any value, null included, is written exactly as given, with no Equals check before
            // the assignment.
            this.Instance.StereoType = value;
         } 
      }

   }
}
