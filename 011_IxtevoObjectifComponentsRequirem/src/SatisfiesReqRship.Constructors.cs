/*
 * Builds a SatisfiesReqRship wrapper either around an existing IDomainDependency or around a newly
 * created one, and keeps the session that the other accessors pass to every wrapper they create.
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
      /// Initializes a new instance of the <see cref="T:SatisfiesReqRship"/> class.
      /// </summary>
      /// <param name="session">The session.</param>
      /// <param name="instance">The instance.</param>
      /// <exception cref="System.ArgumentNullException">session</exception>
      public SatisfiesReqRship(global::Ixtevo.RiaFramework.RiaServices.RiaSession session, IDomainDependency instance)
      {
         if (session == null)
            throw new ArgumentNullException("session");

         // Both arguments are checked before any state is set, so a failed call leaves no
         // half-built wrapper.
         if (instance == null)
            throw new ArgumentNullException("instance");

         this.RiaSession = session;
         // Instance holds what EntityService.UnproxyEntity returns rather than the passed object
         // itself, so GetInstance and every accessor work on that returned entity.
         this.Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="SatisfiesReqRship"/> class.
      /// </summary>
      /// <param name="session">The session.</param>
      /// <exception cref="System.ArgumentNullException">session</exception>
      public SatisfiesReqRship(global::Ixtevo.RiaFramework.RiaServices.RiaSession session)
      {
         if (session == null)
            throw new ArgumentNullException("session");

         this.RiaSession = session;
         this.Instance = new IDomainDependency();
         // The string equals this class's full name, and the getters in this class tell entities
         // apart by exact SubtypeName comparison, so this tag is what marks the new dependency as
         // a SatisfiesReqRship.
         this.Instance.SubtypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.SatisfiesReqRship";
      }
   }
}
