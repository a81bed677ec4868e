/*
 * Presents one stored revision of a view group command item as a read-only object, backed by a
 * dependency revision held in Instance that every property reads from. Plain values such as
 * CommandTypeFullName, Icon and the stereotype strings are found by name in the dependency's
 * property list. Typed references come from a property's ValueAsReference. Related elements are
 * either reused when they already have the wanted revision type or loaded from the RiaSession by
 * element id and revision point. The session and instance are set once in the constructor and
 * cannot be reassigned from outside this class.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions
{
    [DomainEntityWrapperRevisionAttribute(typeof(IDomainDependencyRevision))]
    [RevisionOfDomainEntityWrapper(typeof(ViewGroupCommandItem))]
    public class ViewGroupCommandItemRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Used here to load related element revisions that are not already of the wanted type; see
        /// ReferencedForm and the other navigation properties.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// The constructor rejects null and the setter is private, so once built the instance is
        /// not null, which is why Name, StereoType and AllProperties read it without a check.
        /// </summary>
        public IDomainDependencyRevision Instance { get; private set; }

        [DomainElementInstanceProperty()]
        public Int64 Id
        { 
            get
            {
                if (this.Instance == null) 
                { 
                    return default( Int64 );
                }
                return this.Instance.Id;
            }
        }
        
        [DomainElementInstanceProperty()]
        public Int64 Version
        { 
            get
            {
                if (this.Instance == null) 
                { 
                    return default( Int64 );
                }
                return this.Instance.Version;
            }
        }

        /// <summary>
        /// Hands back the underlying dependency revision rather than this wrapper, so code working
        /// through the base type reaches the raw revision.
        /// </summary>
        public override object GetInstance()
        {
            return this.Instance;
        }

        [DomainElementInstanceProperty()]
        public String Name
        { 
            get
            {
                return this.Instance.Name;
            }
        }

        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        { 
            get
            {
                return this.Instance.StereoType;
            }
        }

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
        { 
            get
            {
                return this.Instance.AllProperties;
            }
        }


        #region Constructors and Destructors

        /// <summary>
        /// Both arguments must be non-null; a null one raises ArgumentNullException before any
        /// field is set.
        /// </summary>
        public ViewGroupCommandItemRevision(RiaSession session, IDomainDependencyRevision instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            this.RiaSession = session;
            this.Instance = instance;
        }

        #endregion Constructors and Destructors




        [DomainElementProperty()]
        public System.String CommandTypeFullName
        {
            get
            {
                var result = "";
                // FirstOrDefault takes the first property whose PropertyName matches exactly, so
                // with duplicate names later entries are ignored; when none matches or its string
                // value is null, the empty string is returned rather than null.
                var node = this.Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "CommandTypeFullName");
                if (node != null && node.ValueAsString != null)
                {
                    result = node.ValueAsString;
                }

                return result;
            }
            
        }

        [Subsets(typeof(IElementRevision), "ReferencedElement")]
        public virtual FormRevision ReferencedForm
        {
            get
            {
                // When the referenced element already is a FormRevision it is returned as is;
                // otherwise a FormRevision is loaded for the same element id at the element's own
                // ContextRevisionPointId, so the result belongs to the revision point of the
                // reference.
                var element = this.Instance?.ReferencedElement;
                if (element == null)
                    return null;
                var fromRevObj = element as FormRevision;
                if (fromRevObj != null)
                    return fromRevObj;
                return this.RiaSession.QueryEntity<FormRevision>(element.Id, element.ContextRevisionPointId);
            }
        }

        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual ViewGroupRevision ParentViewGroup
        {
            get
            {
                // Parent exists only on IDependsRelationshipRevision; when the instance does not
                // implement that interface, or has no parent, null comes back without any session
                // query.
                var element = (this.Instance as IDependsRelationshipRevision)?.Parent;
                if (element == null)
                    return null;
                var fromRevObj = element as ViewGroupRevision;
                if (fromRevObj != null)
                    return fromRevObj;
                return this.RiaSession.QueryEntity<ViewGroupRevision>(element.Id, element.ContextRevisionPointId);
            }
        }

        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
        public virtual ViewGroupRevision ViewGroup
        {
            get
            {
                // Resolved like ParentViewGroup, but from the ClientElement side of the
                // dependency.
                var element = (this.Instance as IDependsRelationshipRevision)?.ClientElement;
                if (element == null)
                    return null;
                var fromRevObj = element as ViewGroupRevision;
                if (fromRevObj != null)
                    return fromRevObj;
                return this.RiaSession.QueryEntity<ViewGroupRevision>(element.Id, element.ContextRevisionPointId);
            }
        }

        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
        public virtual IElementRevision CommandContextElement
        {
            get
            {
                // From the ServerElement side; because the target type is the general
                // IElementRevision, an element that already implements it is returned directly,
                // and the session query is reached only for one that does not.
                var element = (this.Instance as IDependsRelationshipRevision)?.ServerElement;
                if (element == null)
                    return null;
                var fromRevObj = element as IElementRevision;
                if (fromRevObj != null)
                    return fromRevObj;
                return this.RiaSession.QueryEntity<IElementRevision>(element.Id, element.ContextRevisionPointId);
            }
        }

        [DomainElementProperty()]
        [ByteArrayFormat("Icon")]
        public System.Byte[] Icon
        {
            get
            {
                // Unlike the string properties, a missing or null Icon value gives null, not an
                // empty array.
                Byte[] result = null;
                var node = this.Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Icon");
                if (node != null && node.ValueAsByteArray != null)
                {
                    result = node.ValueAsByteArray;
                }

                return result;
            }
            
        }        
            

        [DomainElementProperty()]
        public System.String StereotypeOfDynamicHierarchicalQuery
        {
            get
            {
                // Same lookup as CommandTypeFullName: the first property with a matching name
                // wins, and a missing entry or null string gives "".
                var result = "";
                var node = this.Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "StereotypeOfDynamicHierarchicalQuery");
                if (node != null && node.ValueAsString != null)
                {
                    result = node.ValueAsString;
                }

                return result;
            }
            
        }
        [DomainElementProperty(typeof(IDomainDependencyPropertyRevision))]
        public virtual HierarchicalQueryRevision DynamicHierarchicalQuery
        {
            get
            {
                if (this.Instance == null) 
                {
                    return null;
                }
                    // The ?. operator yields null when GetDomainProperty returns null, and the as
                    // cast turns a reference of any other type into null; there is no session
                    // query fallback here, unlike the element navigation properties.
                    var ret = this.Instance.GetDomainProperty("DynamicHierarchicalQuery")?.ValueAsReference as HierarchicalQueryRevision;
                if (ret == null)
                {        
                    return null;
                }
                return ret;
            }
        }

        [DomainElementProperty()]
        public System.String StereotypeOfDynamicDocumentTemplate
        {
            get
            {
                // Same name lookup as the other string properties, with "" for a missing entry or
                // null value.
                var result = "";
                var node = this.Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "StereotypeOfDynamicDocumentTemplate");
                if (node != null && node.ValueAsString != null)
                {
                    result = node.ValueAsString;
                }

                return result;
            }
            
        }
        [DomainElementProperty(typeof(IDomainDependencyPropertyRevision))]
        public virtual DocumentTemplateRevision DynamicDocumentTemplate
        {
            get
            {
                if (this.Instance == null) 
                {
                    return null;
                }
                    // Same pattern as DynamicHierarchicalQuery: a null property and a reference
                    // that is not a DocumentTemplateRevision both give null.
                    var ret = this.Instance.GetDomainProperty("DynamicDocumentTemplate")?.ValueAsReference as DocumentTemplateRevision;
                if (ret == null)
                {        
                    return null;
                }
                return ret;
            }
        }
        [DomainElementProperty(typeof(IDomainDependencyPropertyRevision))]
        public virtual ExtensionRevision Extension
        {
            get
            {
                if (this.Instance == null) 
                {
                    return null;
                }
                    // A reference of any type other than ExtensionRevision gives null, just like a
                    // missing property.
                    var ret = this.Instance.GetDomainProperty("Extension")?.ValueAsReference as ExtensionRevision;
                if (ret == null)
                {        
                    return null;
                }
                return ret;
            }
        }
        [DomainElementProperty(typeof(IDomainDependencyPropertyRevision))]
        public virtual ConfigurableAiAssistantRevision ConfigurableAiAssistant
        {
            get
            {
                if (this.Instance == null) 
                {
                    return null;
                }
                    // Read like the other typed references; anything that is not a
                    // ConfigurableAiAssistantRevision gives null.
                    var ret = this.Instance.GetDomainProperty("ConfigurableAiAssistant")?.ValueAsReference as ConfigurableAiAssistantRevision;
                if (ret == null)
                {        
                    return null;
                }
                return ret;
            }
        }
    }
}
