/*
 * Wraps one revision of a ReqDescriptiveUrl element, holding the session and the
 * IDomainElementRevision given to the constructor. Identity, name, stereotype and property values
 * are read straight from that instance. The Requirement property walks to the instance's parent
 * and returns it as a RequirementRevision only when the parent's subtype is the Requirement
 * wrapper type.
 */
using System;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
   [DomainEntityWrapperRevision(typeof (IDomainElementRevision))]
   [RevisionOfDomainEntityWrapper(typeof (RequirementEntityWrappers.ReqDescriptiveUrl))]
   public class ReqDescriptiveUrlRevision : AbstractDomainEntityWrapperRevision
   {
      protected RiaSession RiaSession { get; private set; }

      /// <summary>
      /// This is set only by the constructor, which rejects null, so the members below that
      /// dereference it directly never see null after construction.
      /// </summary>
      public IDomainElementRevision Instance { get; private set; }

      [DomainElementInstanceProperty] public Int64 Id => Instance?.Id ?? 0;

      [DomainElementInstanceProperty] public Int64 Version => Instance?.Version ?? 0;

      public override Object GetInstance()
      {
         return Instance;
      }

      [DomainElementInstanceProperty] public String Name => Instance.Name;

      [Subsets(typeof (IElementRevision), "StereoType")]
      public IStereoTypeRevision StereoType => Instance.StereoType;

      [Subsets(typeof (IElementRevision), "AllProperties")]
      public ReadOnlyCollection<IPropertyRevision> AllProperties => Instance.AllProperties;

      public ReqDescriptiveUrlRevision(RiaSession session, IDomainElementRevision instance)
      {
         if (session == null)
            throw new ArgumentNullException("session");

         if (instance == null)
            throw new ArgumentNullException("instance");

         RiaSession = session;

         Instance = instance;
      }

      [Subsets(typeof (IElementRevision), "Owner",
         "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")]
      public virtual RequirementRevision Requirement
      {
         get
         {
            // A revision with no parent has no owning requirement, so the result is null.
            var parent = Instance?.Parent;
            if (parent == null)
               return null;
            // A parent that already is an IDomainElementRevision is used as is. Otherwise it is
            // looked up through EntityService.QueryEntity with the parent's id and its context
            // revision point id.
            var owner = parent as IDomainElementRevision ?? EntityService.QueryEntity<IDomainElementRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
            // If no owner is found, or the owner has another subtype, the result is null. A match
            // builds a new RequirementRevision on every read.
            if (owner != null && owner.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
            {
               return new RequirementRevision(RiaSession, owner);
            }

            return null;
         }
      }
   }
}
