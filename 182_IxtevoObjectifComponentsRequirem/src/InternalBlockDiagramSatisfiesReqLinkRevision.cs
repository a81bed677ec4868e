/*
 * Presents a stored revision of an internal block diagram edge that links a part node to the
 * requirement node it satisfies. The edge's semantic element, target, parent and source are each
 * taken as they are when they already have the needed revision interface, and otherwise queried by
 * id at their revision point. Each is wrapped only when its subtype name matches the expected live
 * type. Requirement types are wrapped directly, while block types come from GetWrapperInstance by
 * type name and are returned as IDomainEntityWrapper.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
	/// <summary>
	/// Revision wrapper of 'InternalBlockDiagramSatisfiesReqLink' (read-only counterpart of the live wrapper, written as its sibling BlockDiagramSatisfiesReqLinkRevision).
	/// </summary>
	[DomainEntityWrapperRevision(typeof(IAbstractDiagramEdgeRevision))]
	[RevisionOfDomainEntityWrapper(typeof(InternalBlockDiagramSatisfiesReqLink))]
	public class InternalBlockDiagramSatisfiesReqLinkRevision : AbstractDomainEntityWrapperRevision
	{
		protected RiaSession RiaSession { get; private set; }

		public IAbstractDiagramEdgeRevision Instance { get; private set; }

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

		public InternalBlockDiagramSatisfiesReqLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
		{
			// Both arguments are required, and the session is kept for the queries and wrappers of
			// the navigation properties.
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			Instance = instance;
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
		public ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			get { return Instance.AllProperties; }
		}

		[Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.SatisfiesReqRshipRevision")]
		public virtual SatisfiesReqRshipRevision SatisfiesReqRship
		{
			get
			{
				// The semantic element is the satisfies relationship that the edge shows; an
				// element of another subtype gives null.
				IElementRevision element = Instance == null ? null : Instance.SemanticElement;
				if (element == null) return null;
				IDomainDependencyRevision revision = element as IDomainDependencyRevision ?? EntityService.QueryEntity<IDomainDependencyRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
				return revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.SatisfiesReqRship" ? new SatisfiesReqRshipRevision(RiaSession, revision) : null;
			}
		}

		public virtual RequirementNodeRevision RequirementNode
		{
			get
			{
				// The requirement end is the edge's target, unlike the goal link, where the
				// requirement node is the source.
				IElementRevision element = Instance == null ? null : Instance.Target;
				if (element == null) return null;
				IAbstractDiagramNodeRevision revision = element as IAbstractDiagramNodeRevision ?? EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
				return revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode" ? new RequirementNodeRevision(RiaSession, revision) : null;
			}
		}

		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")]
		public virtual IDomainEntityWrapper InternalBlockDiagram
		{
			get
			{
				// The owner is accepted only when its subtype is the internal block diagram; an
				// owner of any other kind gives null.
				IElementRevision element = Instance == null ? null : Instance.Parent;
				if (element == null) return null;
				IDiagramElementRevision revision = element as IDiagramElementRevision ?? EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
				return revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram" ? EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision", revision) : null;
			}
		}

		public virtual IDomainEntityWrapper PartNode
		{
			get
			{
				// The part end is the edge's source, and each read looks it up and wraps it anew.
				IElementRevision element = Instance == null ? null : Instance.Source;
				if (element == null) return null;
				IDiagramElementRevision revision = element as IDiagramElementRevision ?? EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
				// The subtype name is checked against the live wrapper type, while the wrapper is
				// created from the revision type's name.
				return revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode" ? EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PartNodeRevision", revision) : null;
			}
		}
	}
}
