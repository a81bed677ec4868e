/*
 * Maps the dependency's server end to a Requirement wrapper by reading and writing
 * Instance.ServerElement.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;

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
      /// Covers getters/setters for the Requirement.
      /// </summary>
      [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
      public virtual Requirement Requirement
      {
         get
         {
            if(Instance == null)
            {
              return null;
            }

            // The server element is read as IDomainElement so that its SubtypeName can be checked.
            // A server element tagged with any other subtype yields null, not a wrapper. Each
            // successful read creates a new Requirement object around it.
            IDomainElement domainElement = Instance.GetServerElementAs<IDomainElement>();
            return (domainElement != null && domainElement.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement") ? new Requirement(this.RiaSession, domainElement) : null;
         }

         set
         {
            if(Instance == null)
            {
               return;
            }

            // A null value clears ServerElement and stops.
            if (value == null)
            {
                Instance.ServerElement = null;
                return;
            }

            // Both the comparison and the assignment use value.Instance, the wrapped entity, never
            // the Requirement wrapper itself. The write is skipped when that entity already Equals
            // the current ServerElement.
            if(Instance.ServerElement  == null || !Instance.ServerElement.Equals(value.Instance))
            {
               Instance.ServerElement = value.Instance;
            }
         }
      }
   }
}
