/*
 * Exposes one revision of a cumulative-flow-diagram data point as read-only, typed accessors over
 * a wrapped IDomainElementRevision. The constructor stores the session and the instance. Every
 * accessor then reads from that instance on each call, and nothing is cached. Plain values are
 * found by name in DomainElementProperties and fall back to null or an empty string when absent.
 * ParentElement resolves the owner either by a direct cast or by a query through the stored
 * session.
 */
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions
{ 
    /// <summary>
    /// Revision wrapper for the CumulativeFlowDiagramDataPoint stereotype.
    /// This class is automatically generated, do not modify manually.
    /// </summary>
    [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperRevisionAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision))]
    [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagramDataPoint))]
    public class CumulativeFlowDiagramDataPointRevision : global::Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision
    {
        #region Implementation
        /// <summary>
        /// Used only by ParentElement, to load the owning element in the same session when the
        /// parent reference is not already an element revision.
        /// </summary>
        protected global::Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession { get; private set; }
        /// <summary> 
        /// Returns the API for direct instance manipulation.
        /// </summary>
        public global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision Instance { get; private set; }

        /// <summary>
        /// Returns the Id of the instance 
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute]
        public long Id
        {
          get 
          {
            // Yields 0 rather than throwing when no instance is held; with an instance whose Id is
            // 42 it returns 42.
            return Instance != null ? Instance.Id : 0;
          }
        }
        /// <summary>
        /// Returns the Revision of the instance 
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute]
        public long Version
        {
          get 
          {
            return Instance != null ? Instance.Version : 0;
          }
        }

        /// <summary>
        /// Hands the wrapped revision to base-class code as an untyped object; it is the same
        /// reference exposed through Instance.
        /// </summary>
        public override object GetInstance() 
        {
          return Instance;
        }
        #endregion

        /// <summary>
        /// Name of the instance 
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute]
        public string Name
        {
            get 
            {
                // Unlike Id and Version, this getter and the next two read Instance without a null
                // check and rely on the constructor having set it.
                return Instance.Name;
            }
        }

        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "StereoType")]
        public global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereoType
        {
            get 
            {
                return Instance.StereoType;
            }
        }

        /// <summary>
        /// Returns all properties of the instance
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "AllProperties")]
        public global::System.Collections.ObjectModel.ReadOnlyCollection<global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPropertyRevision> AllProperties
        {
            get 
            {
                return Instance.AllProperties;
            }
        }

        /// <summary>
        /// A null session or instance throws ArgumentNullException before anything is stored;
        /// because both setters are private, Instance stays non-null for the object's lifetime.
        /// </summary>
        public CumulativeFlowDiagramDataPointRevision(global::Ixtevo.RiaFramework.RiaServices.RiaSession session, global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision instance)
        {
            if (session == null)
                throw new global::System.ArgumentNullException("session");
            if (instance == null)
                throw new global::System.ArgumentNullException("instance");
            this.RiaSession = session;
            this.Instance = instance;
        }

        /// <summary>
        /// Date to which data is refering.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute]
        public global::System.Nullable<global::System.DateTime> Date
        {
            get 
            {
                global::System.Nullable<global::System.DateTime> ret = null;
                // Matches the exact, case-sensitive name "Date" on every read; if several
                // properties share that name, only the first one counts.
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Date");
                // A missing property and a property with no date value both leave the result null,
                // so a caller cannot tell the two apart.
                if (prop != null && prop.ValueAsDateTime != null)
                {
                    ret = prop.ValueAsDateTime;
                }
                return ret;
            }
        }

        /// <summary>
        /// Contains data serialized in states
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute]
        public string StateNamesWithWorkload
        {
            get 
            {
                // Defaults to an empty string, not null: a missing property or a null string value
                // both return "", while a stored value is returned unchanged.
                string ret = "";
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "StateNamesWithWorkload");
                if (prop != null && prop.ValueAsString != null)
                {
                    ret = prop.ValueAsString;
                }
                return ret;
            }
        }

        /// <summary>
        /// Returns a reference to the element which owns this element. This might be a package or another element.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner")]
        public virtual global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision ParentElement
        {
          get 
          {
            // Null-conditional access returns null when the instance has no parent reference,
            // instead of throwing.
            var parentRef = Instance?.Parent;
            if (parentRef == null)
              return null;

            // A reference that already is an element revision is returned as is, and no entity
            // service query runs.
            var parent = parentRef as global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision;
            if(parent != null)
            {
              return parent;
            }   
            // Otherwise the element is loaded by the reference's Id at the revision point that the
            // reference carries.
            return global::Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision>(this.RiaSession, parentRef.Id, parentRef.ContextRevisionPointId);

          }
        }
    }
}
