/*
 * Gives read-only access to one revision of a diagram edge, exposing its name, stereotype and
 * properties. It also resolves the edge's semantic relationship, source node and owning diagram as
 * revision wrappers. Each navigation getter uses the referenced element directly when it already
 * has the needed revision type; otherwise it loads the element by id at the element's revision
 * point. The result is wrapped only when its SubtypeName matches the live wrapper's full name. The
 * owning diagram is created by name through EntityService.GetWrapperInstance and returned as
 * IDomainEntityWrapper.
 */
using System;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    /// <summary>
    /// Wraps one revision of the edge drawn on a requirements diagram from a stakeholder node for
    /// a stakeholder's interest in a requirement; its relationship, stakeholder node and owning
    /// diagram are resolved at the edge's revision, and null when missing or of another subtype.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramEdgeRevision))]
	[RevisionOfDomainEntityWrapper(typeof(StakeholderReqInterestLink))]
	public class StakeholderReqInterestLinkRevision : AbstractDomainEntityWrapperRevision
	{
		protected RiaSession RiaSession { get; private set;}
		/// <summary>
		/// The wrapped revision, stored exactly as passed to the constructor.
		/// </summary>
		public IAbstractDiagramEdgeRevision Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id { get { return Instance != null ? Instance.Id : 0; } }

		[DomainElementInstanceProperty]
		public long Version { get { return Instance != null ? Instance.Version : 0; } }

		public override Object GetInstance()
		{
			return Instance;
		}

		[DomainElementInstanceProperty]
		public string Name { get { return Instance.Name; } }

		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType { get { return Instance.StereoType; } }

		[Subsets(typeof(IElementRevision), "AllProperties")]
		public ReadOnlyCollection<IPropertyRevision> AllProperties { get { return Instance.AllProperties; } }

		public StakeholderReqInterestLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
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
			Instance = instance;
		}

		[Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderReqInterestRelationshipRevision")]
		public virtual StakeholderReqInterestRelationshipRevision StakeholderReqInterestRelationship
		{
			get
			{
				var entity = this.Instance?.SemanticElement;
				if (entity == null)
				{
					return null;
				}
				// Loaded at the element's own revision point when the reference carries only its id.
				IDomainDependencyRevision item = entity as IDomainDependencyRevision
					?? EntityService.QueryEntity<IDomainDependencyRevision>(RiaSession, entity.Id, entity.ContextRevisionPointId);
				// The match is against the live wrapper's name in the GoalEntityWrapper namespace,
				// while the object returned is the revision wrapper.
				if (item != null && item.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderReqInterestRelationship")
				{
					return new StakeholderReqInterestRelationshipRevision(RiaSession, item);
				}
				return null;
			}
		}

		/// <summary>
		/// The stakeholder node the edge starts from (it is one of the node's outgoing edges).
		/// </summary>
		public virtual StakeholderNodeRevision StakeholderNode
		{
			get
			{
				var entity = this.Instance?.Source;
				if (entity == null)
				{
					return null;
				}
				// Uses the edge's Source; a node of any subtype other than StakeholderNode gives
				// null.
				IAbstractDiagramNodeRevision item = entity as IAbstractDiagramNodeRevision
					?? EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, entity.Id, entity.ContextRevisionPointId);
				if (item != null && item.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderNode")
				{
					return new StakeholderNodeRevision(RiaSession, item);
				}
				return null;
			}
		}

		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")]
		public virtual IDomainEntityWrapper RequirementsDiagram
		{
			get
			{
				var entity = this.Instance?.Parent;
				if (entity == null)
				{
					return null;
				}
				IDiagramElementRevision item = entity as IDiagramElementRevision
					?? EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, entity.Id, entity.ContextRevisionPointId);
				// The null-conditional makes a failed query fall through to null, just as a
				// mismatched subtype does.
				if (item?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
				{
					// Built by type name through EntityService, so the result is known only as
					// IDomainEntityWrapper and needs a cast for diagram-specific members.
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision", item);
				}
				return null;
			}
		}
	}
}
