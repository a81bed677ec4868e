/*
 * Wraps a diagram node revision of the actor node subtype as a read-only revision object tied to
 * one session. Simple properties read straight from the wrapped revision. Navigation properties
 * resolve the semantic actor, the owning use case or system context diagram, and the outgoing and
 * incoming edges filtered by subtype name. When a related element is not already of the needed
 * interface, it is looked up through EntityService by its Id and ContextRevisionPointId. Matches
 * are wrapped anew on every access and share this wrapper's session.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
	[DomainEntityWrapperRevision(typeof(IAbstractDiagramNodeRevision))]
	[RevisionOfDomainEntityWrapper(typeof(ActorNode))]
	public class ActorNodeRevision : AbstractDomainEntityWrapperRevision
	{

		/// <summary>
		/// Session handed to every EntityService lookup and to every wrapper this class creates, so
		/// related wrappers resolve within the same session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Assigned only in the constructor, which rejects null, so the getters below that
		/// dereference it without a check never see null.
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

		public ActorNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
		{
			if (session == null) { throw new ArgumentNullException("session"); }
			if (instance == null) { throw new ArgumentNullException("instance"); }
			this.RiaSession = session;
			this.Instance = instance;
		}

		[Subsets(typeof(IDiagramElementRevision), "SemanticElement")]
		public virtual IActorRevision Actor
		{
			get
			{
				// SemanticElement is read only when the node also implements
				// IDiagramElementRevision; otherwise the property is null and the getter returns
				// null.
				IElementRevision property = (Instance as IDiagramElementRevision)?.SemanticElement;
				if (property == null) { return null; }
				else
				{
					IActorRevision element = property as IActorRevision;
					if (element != null) { return element; }
					else
					{
						// The semantic element exists but is not an IActorRevision instance, so it
						// is fetched again by its Id at its own ContextRevisionPointId; whatever
						// the query returns, including null, is passed through.
						return EntityService.QueryEntity<IActorRevision>(this.RiaSession, property.Id, property.ContextRevisionPointId);
					}
				}
			}
		}

		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")]
		public virtual UseCaseDiagramRevision UseCaseDiagram
		{
			get
			{
				IElementRevision parent = (Instance as IDiagramElementRevision)?.Parent;
				if (parent == null) { return null; }
				else
				{
					IAbstractDiagramRevision diagram = parent as IAbstractDiagramRevision;
					if (diagram == null)
					{
						// The parent is not already a diagram revision, so it is looked up by Id
						// at the parent's revision point before the subtype test.
						diagram = EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
					}
					// Only a parent whose SubtypeName equals the use case diagram name exactly is
					// wrapped; any other diagram, or a lookup that yields null, ends in null.
					if (diagram != null && diagram.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
					{
						return new UseCaseDiagramRevision(this.RiaSession, diagram);
					}
				}
				return null;
			}
		}

		public virtual IList<UseCaseCommunicatesLinkRevision> UseCaseCommunicatesLinks
		{
			get
			{
				// A fresh list is built on every access, so adding to or removing from it does not
				// change the node, and a node with no matching edges yields an empty list.
				IList<UseCaseCommunicatesLinkRevision> list = new List<UseCaseCommunicatesLinkRevision>();
				if (Instance == null) { return list; }
				// Edges are kept by exact, case-sensitive SubtypeName match. For example, an
				// outgoing edge of subtype ActorGeneralizationLink is skipped here and returned by
				// OutgoingGeneralizationLinks instead.
				foreach (IAbstractDiagramEdgeRevision edge in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseCommunicatesLink"))
				{
					list.Add(new UseCaseCommunicatesLinkRevision(this.RiaSession, edge));
				}
				return list;
			}
		}

		public virtual IList<ActorGeneralizationLinkRevision> OutgoingGeneralizationLinks
		{
			get
			{
				IList<ActorGeneralizationLinkRevision> list = new List<ActorGeneralizationLinkRevision>();
				if (Instance == null) { return list; }
				foreach (IAbstractDiagramEdgeRevision edge in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorGeneralizationLink"))
				{
					list.Add(new ActorGeneralizationLinkRevision(this.RiaSession, edge));
				}
				return list;
			}
		}

		public virtual IList<RepresentsLinkRevision> RepresentsLinks
		{
			get
			{
				IList<RepresentsLinkRevision> list = new List<RepresentsLinkRevision>();
				if (Instance == null) { return list; }
				foreach (IAbstractDiagramEdgeRevision edge in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RepresentsLink"))
				{
					list.Add(new RepresentsLinkRevision(this.RiaSession, edge));
				}
				return list;
			}
		}

		public virtual IList<ContextActorLinkRevision> ContextActorLinks
		{
			get
			{
				IList<ContextActorLinkRevision> list = new List<ContextActorLinkRevision>();
				if (Instance == null) { return list; }
				foreach (IAbstractDiagramEdgeRevision edge in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorLink"))
				{
					list.Add(new ContextActorLinkRevision(this.RiaSession, edge));
				}
				return list;
			}
		}

		public virtual IList<ActorGeneralizationLinkRevision> IncomingGeneralizationLinks
		{
			get
			{
				IList<ActorGeneralizationLinkRevision> list = new List<ActorGeneralizationLinkRevision>();
				if (Instance == null) { return list; }
				// Same subtype filter as OutgoingGeneralizationLinks but over IncomingSimpleEdges,
				// so a generalization edge from node A to node B is listed as outgoing on A and
				// incoming on B.
				foreach (IAbstractDiagramEdgeRevision edge in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorGeneralizationLink"))
				{
					list.Add(new ActorGeneralizationLinkRevision(this.RiaSession, edge));
				}
				return list;
			}
		}

		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision")]
		public virtual IDomainEntityWrapper SystemContextDiagram
		{
			get
			{
				IElementRevision parent = (Instance as IDiagramElementRevision)?.Parent;
				if (parent == null) { return null; }
				else
				{
					IDiagramElementRevision diagram = null;
					IDiagramElementRevision parent_Revision = parent as IDiagramElementRevision;
					if (parent_Revision != null)
					{
						diagram = parent_Revision;
					}
					else
					{
						diagram = EntityService.QueryEntity<IDiagramElementRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
					}
					// The null-conditional makes a null query result compare unequal, so it falls
					// through to null just like a subtype mismatch.
					if (diagram?.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
					{
						// The revision wrapper type is named by string and built by
						// EntityService.GetWrapperInstance, so the result is typed only as
						// IDomainEntityWrapper.
						return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision", diagram);
					}
				}
				return null;
			}
		}
	}
}
