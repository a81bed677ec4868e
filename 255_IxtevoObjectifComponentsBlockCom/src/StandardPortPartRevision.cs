/*
 * Exposes one revision of an element whose subtype is StandardPortPart as a typed, read-only view
 * over an IDomainElementRevision. The constructor stores the session and the wrapped revision, and
 * each getter works directly on that revision when it is called, with no caching. Text comes from
 * named DomainElementProperties entries. Diagram nodes and connector relationships come from
 * filtering the revision's DiagramElements, Dependencies, Servers and Clients by interface and
 * subtype name. Single related elements (the referenced port and the owner) are resolved through
 * ReferencedElement or Parent, queried through EntityService with the same session when needed,
 * and wrapped only when the subtype name matches.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    /// <summary>
    /// Binds this wrapper to IDomainElementRevision as its underlying type and to the
    /// StandardPortPart entity wrapper it is the revision form of.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPart))]
    public class StandardPortPartRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Passed unchanged to every related wrapper and every EntityService query, so all results
        /// belong to the same session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Assigned only in the constructor, which refuses null, so later getters can read it
		/// safely even where they do not check.
		/// </summary>
		public IDomainElementRevision Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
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
        /// A null session or a null instance throws ArgumentNullException before any state is set.
        /// </summary>
        public StandardPortPartRevision(RiaSession session, IDomainElementRevision instance)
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
        [LargeTextFormat("RTF")]
        public string Description
        {
            get { 
              string result = "";
              // Only the first property named "Description" is read; duplicates after it are
              // ignored.
              var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
              // Reads the RTF form rather than the plain string, matching the
              // LargeTextFormat("RTF") attribute; a missing property or a null RTF value yields
              // "".
              if (property != null && property.ValueAsRtf != null)
              {
              	 result = property.ValueAsRtf;
              }
              return result;
            }
        }

        [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortPartNodeRevision")]
        public virtual IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortPartNodeRevision> StandardPortPartNodes
        {
            get
            {
                // A new list is built on every get, so changes a caller makes to it do not affect
                // the revision or later calls.
                IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortPartNodeRevision> result = new List<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortPartNodeRevision>();
                if (Instance == null)
                {
                    return result;
                }
                // Keeps only diagram elements that are diagram nodes and whose subtype name
                // matches exactly; for example, three diagram elements of which one is a
                // StandardPortPartNode give a one-item list, in source order.
                foreach (IAbstractDiagramNodeRevision item in Instance.DiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPartNode"))
                {
                    // Each matching node gets a fresh wrapper sharing this object's session.
                    result.Add(new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortPartNodeRevision(this.RiaSession, item));
                    
                }
                return result;
            }
        }

        [Subsets(typeof(IElementRevision), "ReferencedElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortRevision")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortRevision StandardPort
        {
            get
            {
                var referencedElement = Instance?.ReferencedElement;
                if (referencedElement == null)
                {
                    return null;
                }
                // A referenced element that is already an element revision is used directly;
                // otherwise it is loaded by Id at its ContextRevisionPointId.
                var element = referencedElement as IDomainElementRevision;
                if (element == null)
                {
                    element = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, referencedElement.Id, referencedElement.ContextRevisionPointId);
                }
                // Returns a wrapper only for a StandardPort subtype; a failed query or any other
                // subtype gives null.
                return element != null && element.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort"
                    ? new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortRevision(RiaSession, element)
                    : null;
            }
        }

        [Subsets(typeof(IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision")]
        public virtual IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision> ChildConnectorRelationships
        {
            get
            {
                IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision> result = new List<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision>();
                if (Instance == null)
                {
                    return result;
                }
                // Draws from Dependencies, whereas the outgoing and incoming lists below draw from
                // Servers and Clients; all three keep only ConnectorRelationship dependency
                // revisions.
                foreach (IDomainDependencyRevision item in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship"))
                {
                    result.Add(new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision(this.RiaSession, item));
                    
                }
                return result;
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
                // The owner is resolved as a dependency revision here, while ReferenceProperty
                // resolves the same Parent as an element revision.
                var element = parent as IDomainDependencyRevision;
                if (element == null)
                {
                    element = EntityService.QueryEntity<IDomainDependencyRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
                }
                // Wraps the parent only when its subtype is BlockAggregation; otherwise null.
                return element != null && element.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation"
                    ? new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAggregationRevision(RiaSession, element)
                    : null;
            }
        }

        [Subsets(typeof(IElementRevision), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision")]
        public virtual IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision> OutgoingConnectorRelationships
        {
            get
            {
                IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision> result = new List<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision>();
                if (Instance == null)
                {
                    return result;
                }
                // Servers entries that are not dependency revisions or have another subtype are
                // skipped, so an empty list means no matching connectors rather than an error.
                foreach (IDomainDependencyRevision item in Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship"))
                {
                    result.Add(new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision(this.RiaSession, item));
                    
                }
                return result;
            }
        }

        [Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision")]
        public virtual IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision> IncomingConnectorRelationships
        {
            get
            {
                IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision> result = new List<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision>();
                if (Instance == null)
                {
                    return result;
                }
                // Filtered the same way as the outgoing list but from Clients.
                foreach (IDomainDependencyRevision item in Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship"))
                {
                    result.Add(new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision(this.RiaSession, item));
                    
                }
                return result;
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
                // Uses the same Parent as BlockAggregation; the two getters differ only in the
                // interface used to resolve it and the subtype name they accept.
                var element = parent as IDomainElementRevision;
                if (element == null)
                {
                    element = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
                }
                // Wraps the parent only for the ReferenceProperty subtype, building a new wrapper
                // on each call.
                return element != null && element.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty"
                    ? new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ReferencePropertyRevision(RiaSession, element)
                    : null;
            }
        }
    }
}
