/*
 * Exposes one revision of a requirement diagram node as a read-only wrapper over a diagram node
 * revision, built from a session and that revision. Its two navigation properties read the node's
 * semantic element and its parent. Each fetches that element as a diagram revision when it is not
 * one already. It wraps the result as a RequirementsDiagramRevision only when its SubtypeName
 * names the RequirementsDiagram wrapper, and otherwise returns null.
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
	/// Revision wrapper of 'RequirementDiagramNode' (read-only counterpart of the live wrapper, with its members).
	/// </summary>
	[DomainEntityWrapperRevision(typeof(IAbstractDiagramNodeRevision))]
	[RevisionOfDomainEntityWrapper(typeof(RequirementDiagramNode))]
	public class RequirementDiagramNodeRevision : AbstractDomainEntityWrapperRevision
	{
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Set only by the constructor, which throws on null.
		/// </summary>
		public IAbstractDiagramNodeRevision Instance { get; private set; }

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

		public RequirementDiagramNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			Instance = instance;
		}

		public override object GetInstance()
		{
			return Instance;
		}

		/// <summary>
		/// Both diagram properties accept only the RequirementsDiagram subtype, but this one reads
		/// SemanticElement while RequirementsDiagram reads Parent, so the two can name different
		/// diagrams.
		/// </summary>
		[Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")]
		public virtual RequirementsDiagramRevision SemanticRequirementsDiagram
		{
			get
			{
				IElementRevision element = Instance == null ? null : Instance.SemanticElement;
				if (element == null) return null;
				// An element that already implements the diagram revision interface is used
				// directly; any other element is loaded by its id at its ContextRevisionPointId,
				// and a null lookup result ends in a null return.
				IAbstractDiagramRevision revision = element as IAbstractDiagramRevision ?? EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
				return revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram" ? new RequirementsDiagramRevision(RiaSession, revision) : null;
			}
		}

		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")]
		public virtual RequirementsDiagramRevision RequirementsDiagram
		{
			get
			{
				IElementRevision element = Instance == null ? null : Instance.Parent;
				if (element == null) return null;
				// Parent is resolved the same way; a parent of any other subtype, such as a
				// diagram of another component, gives null.
				IAbstractDiagramRevision revision = element as IAbstractDiagramRevision ?? EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
				return revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram" ? new RequirementsDiagramRevision(RiaSession, revision) : null;
			}
		}
	}
}
