/*
 * Presents one stored revision of a domain element as a read-only, typed view of a Kanban board
 * instance settings object. The constructor takes a session and the revision and keeps both, and
 * every property then reads from that revision. Id, Version, Name, StereoType and AllProperties
 * pass straight through. ViewUuid, OnlyShowAssociatedRequirements and SortingKind search the
 * revision's DomainElementProperties by name and fall back to a default when nothing is found.
 * User resolves the revision's parent element, and in this class the stored session is used only
 * when that parent has to be queried.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions {
    
    
    [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperRevisionAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision))]
    [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.RevisionOfDomainEntityWrapper(typeof(global::Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoardInstanceSettings))]
    public class KanbanBoardInstanceSettingsRevision : global::Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision {
        
        /// <summary>
        /// Kept from the constructor so that User can query the parent element through the same
        /// session.
        /// </summary>
        protected global::Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession {
            get;
            private set;
        }
        
        /// <summary>
        /// The wrapped revision that every property below reads from; only the constructor sets it,
        /// and the constructor refuses null.
        /// </summary>
        public global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision Instance {
            get;
            private set;
        }
        
        /// <summary>
        /// Returns the revision's Id, or 0 when there is no revision.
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
        
        /// <summary>
        /// Follows the same rule as Id and gives 0 when there is no revision.
        /// </summary>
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
        /// The attribute's string names the IElementRevision member this property maps to, and the
        /// value comes straight from the revision; AllProperties below works the same way.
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
        /// Both arguments are required, and a null one throws ArgumentNullException naming that
        /// parameter. The extension methods in this namespace create instances only after checking
        /// that the revision's SubtypeName is the full KanbanBoardInstanceSettings type name.
        /// </summary>
        public KanbanBoardInstanceSettingsRevision(global::Ixtevo.RiaFramework.RiaServices.RiaSession session, global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision instance) {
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
        /// Takes the first DomainElementProperties entry whose PropertyName is "ViewUuid", so any
        /// later entries with the same name are ignored. A missing entry and a null ValueAsString
        /// both give an empty string, never null.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute()]
        public string ViewUuid {
            get {
                string returnValue = "";
                global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementPropertyRevision item = global::System.Linq.Enumerable.FirstOrDefault(this.Instance.DomainElementProperties, p => (p.PropertyName == "ViewUuid"));
                if (((item != null) 
                            && (item.ValueAsString != null))) {
                    returnValue = item.ValueAsString;
                }
                return returnValue;
            }
        }
        
        /// <summary>
        /// Reads the nullable ValueAsBool of the first entry named
        /// "OnlyShowAssociatedRequirements". An absent entry and an entry with a null value both
        /// yield false, so neither case can be told apart from a stored false.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute()]
        public bool OnlyShowAssociatedRequirements {
            get {
                bool returnValue = false;
                global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementPropertyRevision item = global::System.Linq.Enumerable.FirstOrDefault(this.Instance.DomainElementProperties, p => (p.PropertyName == "OnlyShowAssociatedRequirements"));
                if ((item != null)) {
                    if ((item.ValueAsBool != null)) {
                        returnValue = item.ValueAsBool.Value;
                    }
                }
                return returnValue;
            }
        }
        
        /// <summary>
        /// Reads the nullable ValueAsLong of the first entry named "SortingKind", and a missing
        /// entry or null value gives 0L. For example, an entry holding 3 returns 3, while no entry
        /// returns 0, the same result as a stored 0.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute()]
        public long SortingKind {
            get {
                long returnValue = 0L;
                global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementPropertyRevision item = global::System.Linq.Enumerable.FirstOrDefault(this.Instance.DomainElementProperties, p => (p.PropertyName == "SortingKind"));
                if ((item != null)) {
                    if ((item.ValueAsLong != null)) {
                        returnValue = item.ValueAsLong.Value;
                    }
                }
                return returnValue;
            }
        }
        
        /// <summary>
        /// Resolves the revision's parent element. No revision or no parent gives null, and a
        /// parent that already is a UserRevision is returned as it is. Any other parent is looked
        /// up through EntityService.QueryEntity by its Id and ContextRevisionPointId, so the user
        /// is read at the revision point the parent carries.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner")]
        public virtual global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UserRevision User {
            get {
                global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision entityInstance = this.Instance?.Parent;
                if ((entityInstance == null)) {
                    return null;
                }
                global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UserRevision asInstance = (entityInstance as global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UserRevision);
                if ((asInstance != null)) {
                    return asInstance;
                }
                return global::Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UserRevision>(this.RiaSession, entityInstance.Id, entityInstance.ContextRevisionPointId);
            }
        }
    }
}
