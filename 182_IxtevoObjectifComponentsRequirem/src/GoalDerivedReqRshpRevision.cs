/*
 * Presents a stored revision of the dependency recording that a requirement was derived from a
 * goal. The requirement is both its client element and its parent, and the goal is its server
 * element. The diagram edges that show the dependency are listed from its diagram elements. Each
 * end is used directly if it already has the needed revision interface, otherwise queried by id at
 * its revision point, and wrapped only when its subtype name matches; otherwise the property
 * returns null.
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
	/// Revision wrapper of 'GoalDerivedReqRshp' (read-only counterpart of the live wrapper, written as its sibling UseCaseDerivedReqRshpRevision).
	/// </summary>
	[DomainEntityWrapperRevision(typeof(IDomainDependencyRevision))]
	[RevisionOfDomainEntityWrapper(typeof(GoalDerivedReqRshp))]
	public class GoalDerivedReqRshpRevision : AbstractDomainEntityWrapperRevision
	{
		protected RiaSession RiaSession { get; private set; }

		public IDomainDependencyRevision Instance { get; private set; }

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

		public GoalDerivedReqRshpRevision(RiaSession session, IDomainDependencyRevision instance)
		{
			// Both arguments are required, and the session is handed on to every wrapper the
			// properties create.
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

		[Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.GoalDerivedReqLinkRevision")]
		public virtual IList<GoalDerivedReqLinkRevision> GoalDerivedReqLinks
		{
			get
			{
				// A fresh list is built on each read, so adding to it does not change the
				// revision; it is empty when no edge qualifies.
				IList<GoalDerivedReqLinkRevision> result = new List<GoalDerivedReqLinkRevision>();
				if (Instance == null) return result;
				// Only edges whose subtype is the goal-derived link are taken, and other diagram
				// elements of the dependency are skipped.
				foreach (IAbstractDiagramEdgeRevision edge in Instance.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqLink"))
				{
					result.Add(new GoalDerivedReqLinkRevision(RiaSession, edge));
				}
				return result;
			}
		}

		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")]
		public virtual RequirementRevision ParentRequirement
		{
			get
			{
				// The owner of the dependency is read as a requirement; an owner of any other
				// subtype gives null.
				IElementRevision element = Instance == null ? null : Instance.Parent;
				if (element == null) return null;
				IDomainElementRevision revision = element as IDomainElementRevision ?? EntityService.QueryEntity<IDomainElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
				return revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement" ? new RequirementRevision(RiaSession, revision) : null;
			}
		}

		[Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")]
		public virtual RequirementRevision Requirement
		{
			get
			{
				// The client end is the derived requirement, checked against the same subtype name
				// as the owner.
				IElementRevision element = Instance == null ? null : Instance.ClientElement;
				if (element == null) return null;
				IDomainElementRevision revision = element as IDomainElementRevision ?? EntityService.QueryEntity<IDomainElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
				return revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement" ? new RequirementRevision(RiaSession, revision) : null;
			}
		}

		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalRevision")]
		public virtual IDomainEntityWrapper Goal
		{
			get
			{
				IElementRevision element = Instance == null ? null : Instance.ServerElement;
				if (element == null) return null;
				IDomainElementRevision revision = element as IDomainElementRevision ?? EntityService.QueryEntity<IDomainElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
				// The element is first checked against the live goal wrapper's subtype name; the
				// goal end is then resolved through GetWrapperInstance by the revision wrapper's
				// type name.
				return revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal" ? EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalRevision", revision) : null;
			}
		}

		[DomainElementInstanceProperty]
		[LargeTextFormat("RTF")]
		public string Note
		{
			// The LargeTextFormat attribute declares the note text as RTF; the value is null only
			// when there is no instance.
			get { return Instance == null ? null : Instance.Note; }
		}
	}
}
