using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions
{
/// <summary>
/// Read-only view of one saved version of the earned-value tree map options, with its owning
/// package and linked view-group items.
/// </summary>
[RevisionOfDomainEntityWrapper(typeof(EarnedValueTreeMapChartInstance))]
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    public class EarnedValueTreeMapChartInstanceRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// RiaSession that has been used to get this revision.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// The IDomainElement (as DomainElementRevision) of the element 
        /// this element has been created from.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }


        /// <summary>
        /// Id of this instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            // Id and Version fall back to 0 when no instance is set, unlike Name, StereoType and
            // AllProperties, which read the instance directly.
            get { return Instance != null ? Instance.Id : 0; }
        }
        
        
        /// <summary>
        /// Version of the instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version
        {
            get { return Instance != null ? Instance.Version : 0; }
        }

        /// <summary>
        /// Returns the IDomainElementRevision of the object this instance has been built from,
        /// which is the revision containing all the properties of this instance.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }
        
        
        /// <summary>
        /// The name for this instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        {
            get { return Instance.Name; }
        }

        /// <summary>
        /// The StereoType of this instance.
        /// </summary>
        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get { return Instance.StereoType; }
        }

        /// <summary>
        /// Returns the collection of all This element's Properties
        /// </summary>
        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get { return Instance.AllProperties; }
        }

        /// <summary>
        /// Initial constructor.
        /// </summary>
        /// <param name="session">RiaSession that has been used to get this entity.</param>
        /// <param name="instance">The IDomainElementRevision of the element
        /// this entity has been created from.</param>
        public EarnedValueTreeMapChartInstanceRevision(RiaSession session, IDomainElementRevision instance)
        {
            // Both arguments are required here, so after construction Instance and RiaSession are
            // never null for the members that dereference them.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            RiaSession = session;
            Instance = instance;
        }

        /// <summary>
        /// Kind stored as a long; 0 when the property is absent or has no long value, so a missing
        /// value cannot be told apart from a stored 0.
        /// </summary>
        [DomainElementProperty]
        public Int64 EarnedValueKind
        {
            get
            {
                Int64 value = 0;
                // The first property whose name matches wins; any later duplicate with the same
                // name is ignored.
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "EarnedValueKind");
                if (prop != null)
                {
                    if (prop.ValueAsLong != null)
                    {
                        value = (Int64)prop.ValueAsLong;
                    }
                }
                return value;
            }
        }
        /// <summary>
        /// Same 0 fallback as EarnedValueKind; the number is returned without any range check.
        /// </summary>
        [DomainElementProperty]
        public Int64 ColorIndicatorValueKind
        {
            get
            {
                Int64 value = 0;
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ColorIndicatorValueKind");
                if (prop != null)
                {
                    if (prop.ValueAsLong != null)
                    {
                        value = (Int64)prop.ValueAsLong;
                    }
                }
                return value;
            }
        }
        /// <summary>
        /// Owner
        /// </summary>
    
        
        [Subsets(typeof(IElementRevision), "Owner")]
        
        public virtual IPackageRevision Package
        {
        // Owner is the parent element; it is returned as is when it already is an
        // IPackageRevision, otherwise it is queried at the parent's own revision point.
        get
        {
            var element = Instance?.Parent;
            if (element == null)
            {
            return null;
            }
        
            var instance = element as IPackageRevision;
            if (instance != null)
            {
            return instance;
            }
            // The query uses the parent's ContextRevisionPointId so the package matches the same
            // point in history as this version.
            return EntityService.QueryEntity<IPackageRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
        }
        }
      
    

        /// <summary>
        /// ViewGroupReferenceItem
        /// <remarks>
        /// Objects that client this one. Operation is defined by reference named "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem".
        /// </remarks>
        /// </summary>
        [Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision")]
        public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems
        {
            // A new list is built on every read; with no clients it comes back empty, never null.
            get
            {
                IList<IDomainEntityWrapper> results = new List<IDomainEntityWrapper>();
                ReadOnlyCollection<IDependsRelationshipRevision> revisions = Instance?.Clients;
                if (revisions == null)
                {
                    return results;
                }

                // Only client dependencies whose subtype is the view-group reference item are
                // kept; every other relationship kind is skipped.
                foreach (IDomainDependencyRevision elementRevision in revisions.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
                {
                    // Each matching dependency is wrapped as its revision wrapper type, looked up
                    // by name through the entity service.
                    results.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision", elementRevision));
                }
                return results;
            }
        }
    }
}
