/*
 * Exposes one revision of a cumulative flow diagram as read-only accessors over a wrapped
 * IDomainElementRevision, and holds the session used for lookups. Settings come from named entries
 * in DomainElementProperties: one boolean that defaults to false, and four state-name strings that
 * default to empty. References are resolved on each get. The referenced element is offered both as
 * an activity and as a package, and the parent is offered as a package. Dependency clients of one
 * subtype are wrapped as view group reference item revisions. No result is cached, so repeated
 * reads repeat the lookups and queries.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions
{ 
    /// <summary>
    /// Revision wrapper for the CumulativeFlowDiagram stereotype.
    /// This class is automatically generated, do not modify manually.
    /// </summary>
    [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperRevisionAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision))]
    [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagram))]
    public class CumulativeFlowDiagramRevision : global::Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision
    {
        #region Implementation
        /// <summary>
        /// Used by ContextActivity, ContextPackage, ParentPackage and ViewGroupReferenceItems to
        /// query or wrap related entities within the same session.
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
            // Returns 0 when no instance is held; otherwise it passes the instance's Id through
            // unchanged.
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
        /// Returns the same wrapped revision as Instance, typed as object for the base class.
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
        /// Rejects a null session or instance with ArgumentNullException before storing anything.
        /// Because both setters are private, Instance stays non-null afterwards, and the Name,
        /// StereoType and AllProperties getters depend on that.
        /// </summary>
        public CumulativeFlowDiagramRevision(global::Ixtevo.RiaFramework.RiaServices.RiaSession session, global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision instance)
        {
            if (session == null)
                throw new global::System.ArgumentNullException("session");
            if (instance == null)
                throw new global::System.ArgumentNullException("instance");
            this.RiaSession = session;
            this.Instance = instance;
        }

        /// <summary>
        /// Display the requirements' count in the diagram.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute]
        public bool DisplayRequirementCount
        {
            get 
            {
                bool ret = false;
                // Looks up the property by its exact, case-sensitive name on every read; if names
                // repeat, only the first match counts.
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DisplayRequirementCount");
                // A missing property and one whose ValueAsBool is null both yield false, so an
                // unset value reads the same as false; a stored true returns true.
                if (prop != null && prop.ValueAsBool != null)
                {
                    ret = prop.ValueAsBool.Value;
                }
                return ret;
            }
        }

        /// <summary>
        /// State names considered into backlog category (beside)
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute]
        public string BacklogStateNames
        {
            get 
            {
                // All four state-name getters share one pattern: the value is returned exactly as
                // stored, and a missing property or a null string becomes "". This class does not
                // split, trim or validate the text.
                string ret = "";
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "BacklogStateNames");
                if (prop != null && prop.ValueAsString != null)
                {
                    ret = prop.ValueAsString;
                }
                return ret;
            }
        }

        /// <summary>
        /// State names considered into development category (in-progress)
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute]
        public string DevelopmentStateNames
        {
            get 
            {
                string ret = "";
                // Read independently of BacklogStateNames; nothing here checks that a state name
                // appears in only one of the four categories.
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DevelopmentStateNames");
                if (prop != null && prop.ValueAsString != null)
                {
                    ret = prop.ValueAsString;
                }
                return ret;
            }
        }

        /// <summary>
        /// State names considered into testing category (in-progress)
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute]
        public string TestingStateNames
        {
            get 
            {
                string ret = "";
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TestingStateNames");
                if (prop != null && prop.ValueAsString != null)
                {
                    ret = prop.ValueAsString;
                }
                return ret;
            }
        }

        /// <summary>
        /// State names considered into realized category
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute]
        public string RealizedStateNames
        {
            get 
            {
                string ret = "";
                // Same lookup as the other state-name getters, keyed on "RealizedStateNames".
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RealizedStateNames");
                if (prop != null && prop.ValueAsString != null)
                {
                    ret = prop.ValueAsString;
                }
                return ret;
            }
        }

        /// <summary>
        /// Context Activity on which the data is evaluated. Data gathers Activity and all it's sub activities.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ReferencedElement")]
        public virtual global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityRevision ContextActivity
        {
          get 
          {
            // Null when the instance has no referenced element; ContextPackage reads this same
            // reference.
            var referencedItem = Instance?.ReferencedElement;
            if (referencedItem == null)
                return null;
            
            // A reference that is already typed as an activity revision is returned directly, and
            // no query runs.
            var referencedItemContext = referencedItem as ActivityRevision;
            if(referencedItemContext != null)
            {
                return referencedItemContext;
            }
            // Otherwise the activity is fetched by the reference's Id at the revision point the
            // reference carries; the result is whatever the entity service returns for that type
            // and id.
            return RiaFramework.RiaServices.EntityService.QueryEntity<ActivityRevision>(this.RiaSession, referencedItem.Id, referencedItem.ContextRevisionPointId);
          }
        }

        /// <summary>
        /// Context Package on which the data is evaluated. Data gathers Package and all it's sub activities.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ReferencedElement")]
        public virtual global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision ContextPackage
        {
          get 
          {
            // Uses the same ReferencedElement as ContextActivity, offered here under the package
            // revision type.
            var referencedItem = Instance?.ReferencedElement;
            if (referencedItem == null)
                return null;
            
            // Tries a direct cast first; when the reference already implements IPackageRevision,
            // no query runs.
            var referencedItemContext = referencedItem as IPackageRevision;
            if(referencedItemContext != null)
            {
                return referencedItemContext;
            }
            // Fallback query by Id and ContextRevisionPointId, typed as IPackageRevision.
            return RiaFramework.RiaServices.EntityService.QueryEntity<IPackageRevision>(this.RiaSession, referencedItem.Id, referencedItem.ContextRevisionPointId);
          }
        }

        /// <summary>
        /// Returns the parent package. This property may be null.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner")]
        public virtual global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision ParentPackage
        {
          get 
          {
            // Reads the owner rather than the referenced element; returns null when the instance
            // has no parent.
            var parentRef = Instance?.Parent;
            if (parentRef == null)
              return null;

            var parent = parentRef as global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision;
            if(parent != null)
            {
              return parent;
            }   
            // When the parent reference is not itself a package revision, it is loaded as one from
            // the entity service at the reference's revision point.
            return global::Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision>(this.RiaSession, parentRef.Id, parentRef.ContextRevisionPointId);

          }
        }

        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision")]
        public virtual global::System.Collections.Generic.IList<global::Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> ViewGroupReferenceItems
        {
          get 
          {
            // A new list is built on every read. The getter returns an empty list rather than null
            // when there is no instance or no clients, and changes to the returned list do not
            // touch the instance.
            var refColl = new global::System.Collections.Generic.List<global::Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper>();
            var revisions = Instance?.Clients;
            if(revisions != null)
            {
              // Two filters apply in order. OfType keeps only clients that are dependency
              // revisions, then only those whose SubtypeName equals the view group reference item
              // name pass. For example, three clients of which two are dependencies and one of
              // those matches yield a single entry.
              foreach(var r in revisions.OfType<global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
              {
                // The wrapper type is named by a string and created by the entity service from
                // each matching dependency, one entry per dependency, in the order Clients yields
                // them.
                refColl.Add(global::Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision", r));
              }
            }
            return refColl;
          }
        }
    }
}
