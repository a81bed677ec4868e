/*
 * Presents one stored revision of a domain element as a read-only, typed view of a Kanban board.
 * The constructor keeps a session and the revision, and each property reads from that revision.
 * Id, Version, Name, StereoType and AllProperties pass straight through, and StateGroups is looked
 * up by name in DomainElementProperties. Activity and Package follow the referenced and parent
 * elements. They return such an element directly when it already has the wanted type and otherwise
 * query it through the stored session at the element's ContextRevisionPointId.
 * ViewGroupReferenceItems filters the revision's client relationships by subtype and wraps each
 * match through EntityService.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions {
    
    
    [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperRevisionAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision))]
    [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.RevisionOfDomainEntityWrapper(typeof(global::Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoard))]
    public class KanbanBoardRevision : global::Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision {
        
        /// <summary>
        /// Kept from the constructor for the lookups made in Activity, Package and
        /// ViewGroupReferenceItems.
        /// </summary>
        protected global::Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession {
            get;
            private set;
        }
        
        /// <summary>
        /// The wrapped revision; only the constructor sets it, and the constructor refuses null.
        /// </summary>
        public global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision Instance {
            get;
            private set;
        }
        
        /// <summary>
        /// Returns the revision's Id, or 0 when there is no revision; Version below follows the
        /// same rule.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
        public long Id {
            get {
                if ((this.Instance != null)) {
                    return this.Instance.Id;
                }
                return 0;
            }
        }
        
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
        public long Version {
            get {
                if ((this.Instance != null)) {
                    return this.Instance.Version;
                }
                return 0;
            }
        }
        
        /// <summary>
        /// Hands back the wrapped revision as a plain object through the base class's GetInstance.
        /// </summary>
        public override object GetInstance() {
            return this.Instance;
        }
        
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
        public string Name {
            get {
                return this.Instance.Name;
            }
        }
        
        /// <summary>
        /// Passes through the revision's stereotype. The attribute's string names the
        /// IElementRevision member this property maps to, and AllProperties below works the same
        /// way.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "StereoType")]
        public global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereoType {
            get {
                return this.Instance.StereoType;
            }
        }
        
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "AllProperties")]
        public global::System.Collections.ObjectModel.ReadOnlyCollection<global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPropertyRevision> AllProperties {
            get {
                return this.Instance.AllProperties;
            }
        }
        
        /// <summary>
        /// A null session or revision throws ArgumentNullException naming the parameter. The
        /// extension methods create a board revision only when the fetched revision's SubtypeName
        /// equals the full KanbanBoard type name. A revision of another subtype therefore gives
        /// null or is left out of the returned list.
        /// </summary>
        public KanbanBoardRevision(global::Ixtevo.RiaFramework.RiaServices.RiaSession session, global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision instance) {
            if ((session == null)) {
                throw new global::System.ArgumentNullException("session");
            }
            if ((instance == null)) {
                throw new global::System.ArgumentNullException("instance");
            }
            this.RiaSession = session;
            this.Instance = instance;
        }
        
        /// <summary>
        /// Follows the revision's ReferencedElement. It returns null when there is no revision or
        /// no referenced element, and the element itself when it already is an ActivityRevision.
        /// Otherwise it queries an ActivityRevision by the element's Id and ContextRevisionPointId,
        /// so the activity is read at the revision point the reference carries.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ReferencedElement")]
        public virtual global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityRevision Activity {
            get {
                global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision entityInstance = this.Instance?.ReferencedElement;
                if ((entityInstance == null)) {
                    return null;
                }
                global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityRevision asInstance = (entityInstance as global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityRevision);
                if ((asInstance != null)) {
                    return asInstance;
                }
                return global::Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityRevision>(this.RiaSession, entityInstance.Id, entityInstance.ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Takes the same steps as Activity, but starts from the parent element and asks for an
        /// IPackageRevision.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner")]
        public virtual global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision Package {
            get {
                global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision entityInstance = this.Instance?.Parent;
                if ((entityInstance == null)) {
                    return null;
                }
                global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision asInstance = (entityInstance as global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision);
                if ((asInstance != null)) {
                    return asInstance;
                }
                return global::Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision>(this.RiaSession, entityInstance.Id, entityInstance.ContextRevisionPointId);
            }
        }
        
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGr" +
            "oupReferenceItemRevision")]
        public virtual global::System.Collections.Generic.IList<global::Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> ViewGroupReferenceItems {
            get {
                // A new list is built on every read, so changes a caller makes to it do not reach
                // the revision.
                global::System.Collections.Generic.IList<global::Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> list = new global::System.Collections.Generic.List<global::Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper>();
                // With no revision the null-conditional leaves this null, and the empty list is
                // returned rather than null.
                global::System.Collections.ObjectModel.ReadOnlyCollection<global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDependsRelationshipRevision> origList = this.Instance?.Clients;
                if ((origList == null)) {
                    return list;
                }
                // OfType drops client relationships that are not IDomainDependencyRevision, and
                // Where keeps only those whose SubtypeName is the ViewGroupReferenceItem type
                // name. For example, clients made of one plain relationship and two dependencies,
                // of which one has that subtype, give a list with one item.
                foreach (global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision elem in global::System.Linq.Enumerable.Where(global::System.Linq.Enumerable.OfType<global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision>(origList), p => (p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.Vi" +
                            "ewGroupReferenceItem"))) {
                    // Each match is wrapped by EntityService.GetWrapperInstance, which gets the
                    // revision wrapper's type name as a string and the session kept by this
                    // object.
                    list.Add(global::Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevi" +
                                "sions.ViewGroupReferenceItemRevision", elem));
                }
                return list;
            }
        }
        
        /// <summary>
        /// Reads the first DomainElementProperties entry named "StateGroups" and ignores later
        /// entries with the same name. A missing entry or a null ValueAsString yields an empty
        /// string rather than null.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute()]
        public string StateGroups {
            get {
                string returnValue = "";
                global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementPropertyRevision item = global::System.Linq.Enumerable.FirstOrDefault(this.Instance.DomainElementProperties, p => (p.PropertyName == "StateGroups"));
                if (((item != null) 
                            && (item.ValueAsString != null))) {
                    returnValue = item.ValueAsString;
                }
                return returnValue;
            }
        }
    }
}
