/*
 * Exposes one revision of an element whose subtype is InitialValueProperty as a typed, read-only
 * wrapper over an IDomainElementRevision. The constructor stores the session and the wrapped
 * revision, and each getter reads from that revision whenever it is called; nothing is cached.
 * Plain values come from the revision itself or from its named DomainElementProperties entries.
 * Related elements are found through ReferencedElement or Parent, fetched through EntityService
 * with the same session if needed, checked by subtype name, and returned as new revision wrappers.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    /// <summary>
    /// The two attributes tie this wrapper to IDomainElementRevision and to the
    /// InitialValueProperty entity wrapper it is the revision form of.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InitialValueProperty))]
    public class InitialValuePropertyRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Every EntityService query and every related wrapper built by this class uses this same
        /// session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Only the constructor assigns this, and it rejects null, so it is non-null for the life
		/// of the object.
		/// </summary>
		public IDomainElementRevision Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// The zero fallback only applies if Instance were null, which the constructor rules
			// out.
			get { return Instance != null ? Instance.Id : 0; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance != null ? Instance.Version : 0; }
		}

		public override object GetInstance()
		{
			return Instance;
		}

		[DomainElementInstanceProperty]
		public string Name
		{
			// Reads Instance directly with no null check, relying on the constructor's guarantee.
			get { return Instance.Name; }
		}

		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType
		{
			get { return Instance.StereoType; }
		}

		[Subsets(typeof(IElementRevision), "AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			get { return Instance.AllProperties; }
		}

        /// <summary>
        /// Both arguments are required; a null for either throws ArgumentNullException naming that
        /// parameter.
        /// </summary>
        public InitialValuePropertyRevision(RiaSession session, IDomainElementRevision instance)
        {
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

        [DomainElementProperty]
        public string InitialValue
        {
            get { 
              string result = "";
              // Takes the first property named exactly "InitialValue"; if the list holds
              // duplicates, later ones are ignored.
              var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "InitialValue");
              // A missing property and a null value both give "", so callers never receive null
              // here.
              if (property != null && property.ValueAsString != null)
              {
              	 result = property.ValueAsString;
              }
              return result;
            }
        }

        [DomainElementProperty]
        public string Description
        {
            get { 
              string result = "";
              // Same lookup as InitialValue but keyed on "Description"; for example, a Description
              // property with a null ValueAsString also yields "".
              var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
              if (property != null && property.ValueAsString != null)
              {
              	 result = property.ValueAsString;
              }
              return result;
            }
        }

        [Subsets(typeof(IElementRevision), "ReferencedElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ValuePropertyRevision")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ValuePropertyRevision ValueProperty
        {
            get
            {
                // No referenced element means there is no value property, so null is returned
                // without a query.
                var referencedElement = Instance?.ReferencedElement;
                if (referencedElement == null)
                {
                    return null;
                }
                // A reference that is already a full element revision is used as-is; otherwise it
                // is loaded by Id at its ContextRevisionPointId.
                var element = referencedElement as IDomainElementRevision;
                if (element == null)
                {
                    element = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, referencedElement.Id, referencedElement.ContextRevisionPointId);
                }
                // Only a ValueProperty subtype is wrapped; any other subtype, or a failed query,
                // gives null, and each call builds a new wrapper.
                return element != null && element.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ValueProperty"
                    ? new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ValuePropertyRevision(RiaSession, element)
                    : null;
            }
        }

        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAggregationRevision")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAggregationRevision BlockAggregation
        {
            get
            {
                var parent = Instance?.Parent;
                if (parent == null)
                {
                    return null;
                }
                // The parent is resolved as a dependency revision here, unlike ReferenceProperty
                // below, which resolves the same Parent as an element revision.
                var element = parent as IDomainDependencyRevision;
                if (element == null)
                {
                    element = EntityService.QueryEntity<IDomainDependencyRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
                }
                // Only a parent of BlockAggregation subtype is wrapped; otherwise null.
                return element != null && element.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation"
                    ? new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAggregationRevision(RiaSession, element)
                    : null;
            }
        }

        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ReferencePropertyRevision")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ReferencePropertyRevision ReferenceProperty
        {
            get
            {
                var parent = Instance?.Parent;
                if (parent == null)
                {
                    return null;
                }
                // Reads the same Parent as BlockAggregation but resolves it as an element and
                // accepts only the ReferenceProperty subtype, so the two getters differ in parent
                // kind and subtype name.
                var element = parent as IDomainElementRevision;
                if (element == null)
                {
                    element = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
                }
                return element != null && element.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty"
                    ? new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ReferencePropertyRevision(RiaSession, element)
                    : null;
            }
        }
    }
}
