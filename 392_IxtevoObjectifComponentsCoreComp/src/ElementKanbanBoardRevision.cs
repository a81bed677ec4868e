/*
 * Read-only revision view of a kanban board domain element. The constructor requires a session and
 * an element revision and keeps both for the wrapper's lifetime. Typed board settings are read by
 * name from the element's DomainElementProperties and fall back to an empty string or false when
 * missing. Related elements (context element, owning package, view group reference items) come
 * from the instance's links and are re-queried or wrapped through EntityService with the stored
 * session.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappersRevisions
{
    [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ElementKanbanBoard))]
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    public class ElementKanbanBoardRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Stored only so that related entities can be queried or wrapped in the same session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Set only in the constructor, which rejects null, so the getters below that dereference
        /// it directly rely on that check.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }

        [DomainElementInstanceProperty]
        public long Id => Instance != null ? Instance.Id : 0;

        [DomainElementInstanceProperty]
        public long Version => Instance != null ? Instance.Version : 0;

        public override object GetInstance()
        {
            return Instance;
        }

        [DomainElementInstanceProperty]
        public string Name
        {
            get
            {
                return Instance.Name;
            }
        }

        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get { return Instance.StereoType; }
        }

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get { return Instance.AllProperties; }
        }

        public ElementKanbanBoardRevision(RiaSession session, IDomainElementRevision instance)
        {
            // Both checks run before any assignment, so a failed construction leaves no
            // half-initialised wrapper.
            if (session == null)
                throw new ArgumentNullException("session");

            if (instance == null)
                throw new ArgumentNullException("instance");

            this.RiaSession = session;
            this.Instance = instance;
        }
        
        [DomainElementProperty]
        public string StateGroups
        {
            get
            {
                string _default = "";
                // FirstOrDefault takes the first property named StateGroups if several share that
                // name; a missing property or a null value yields "" rather than null.
                IDomainElementPropertyRevision property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "StateGroups");
                if (property != null && property.ValueAsString != null)
                {
                    _default = property.ValueAsString;
                }
                return _default;
            }
        }
        
        [DomainElementProperty]
        public string ElementStereoTypeId
        {
            get
            {
                string _default = "";
                // Same lookup as StateGroups: an absent ElementStereoTypeId property gives "".
                IDomainElementPropertyRevision property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ElementStereoTypeId");
                if (property != null && property.ValueAsString != null)
                {
                    _default = property.ValueAsString;
                }
                return _default;
            }
        }
        
        [DomainElementProperty]
        public string TileShortInfoPropertyName
        {
            get
            {
                string _default = "";
                // The tile settings below each read one named property, returning its string value
                // or "" when it is absent or null.
                IDomainElementPropertyRevision property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TileShortInfoPropertyName");
                if (property != null && property.ValueAsString != null)
                {
                    _default = property.ValueAsString;
                }
                return _default;
            }
        }
        
        [DomainElementProperty]
        public string TileToolTipPropertyName
        {
            get
            {
                string _default = "";
                IDomainElementPropertyRevision property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TileToolTipPropertyName");
                if (property != null && property.ValueAsString != null)
                {
                    _default = property.ValueAsString;
                }
                return _default;
            }
        }
        
        [DomainElementProperty]
        public string TileUsersPropertyName
        {
            get
            {
                string _default = "";
                IDomainElementPropertyRevision property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TileUsersPropertyName");
                if (property != null && property.ValueAsString != null)
                {
                    _default = property.ValueAsString;
                }
                return _default;
            }
        }

        [Subsets(typeof(IElementRevision), "ReferencedElement")]
        public virtual IElementRevision ContextElement
        {
            get
            {
                // The null-conditional returns null when there is no instance or no referenced
                // element.
                IElementRevision element = this.Instance?.ReferencedElement;
                if (element == null)
                {
                    return null;
                }
                else if (element is IElementRevision value)
                {
                    return value;
                }
                
                // The re-query uses the element's own Id together with its ContextRevisionPointId,
                // so the result comes from the same revision point rather than the latest state.
                return EntityService.QueryEntity<IElementRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
            }
        }

        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual IPackageRevision Package
        {
            get
            {
                // The owner is taken from Parent, and a missing parent gives null.
                IElementRevision element = this.Instance?.Parent;
                if (element == null)
                {
                    return null;
                }
                else if (element is IPackageRevision value)
                {
                    // A parent that is already a package revision is returned directly; any other
                    // parent is looked up again as a package revision by its Id and revision
                    // point.
                    return value;
                }
                
                return EntityService.QueryEntity<IPackageRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
            }
        }

        [Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision")]
        public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems
        {
            get
            {
                // Builds a new list on each read, so callers never share or mutate a cached
                // collection.
                IList<IDomainEntityWrapper> items = new List<IDomainEntityWrapper>();
                ReadOnlyCollection<IDependsRelationshipRevision> clients = ((IElementRevision)this.Instance)?.Clients;
                if (clients == null)
                {
                    // With no clients the result is an empty list, not null.
                    return items;
                }
                // Keeps only clients that are domain dependency revisions of the view group
                // reference item subtype, for example skipping plain dependencies or other domain
                // subtypes.
                foreach (IDomainDependencyRevision domainDependencyRevisionRevision in clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
                {
                    // Wraps by type name through EntityService, so this class needs no
                    // compile-time reference to the view group reference item revision type.
                    items.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision", domainDependencyRevisionRevision));
                }
                return items;
            }
        }
        
        [DomainElementProperty]
        public bool IsHierarchical
        {
            get
            {
                bool _default = false;
                // Missing property or a null ValueAsBool both give false, so only a stored true
                // value makes the board hierarchical.
                IDomainElementPropertyRevision property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsHierarchical");
                if (property != null)
                {
                    if (property.ValueAsBool != null)
                    {
                        _default = property.ValueAsBool.Value;
                    }
                }
                return _default;
            }
        }
    }
}
