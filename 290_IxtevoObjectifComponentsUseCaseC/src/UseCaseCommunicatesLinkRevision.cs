/*
 * Wraps a diagram edge revision linking an actor node to a use case node as a read-only revision
 * object. It follows the same pattern as ActorNodeRevision: plain properties read from the wrapped
 * edge. Navigation properties resolve the semantic communicates relationship, the owning use case
 * diagram and the two end nodes. EntityService is queried by Id and ContextRevisionPointId when an
 * element is not already of the needed interface. Each navigation call builds new wrappers that
 * share this object's session.
 */
using System;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
	[DomainEntityWrapperRevision(typeof(IAbstractDiagramEdgeRevision))]
	[RevisionOfDomainEntityWrapper(typeof(UseCaseCommunicatesLink))]
	public class UseCaseCommunicatesLinkRevision : AbstractDomainEntityWrapperRevision
	{

		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Set only by the constructor, which throws on null; Name, StereoType and AllProperties
		/// rely on that.
		/// </summary>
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

		public UseCaseCommunicatesLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
		{
			if (session == null) { throw new ArgumentNullException("session"); }
			if (instance == null) { throw new ArgumentNullException("instance"); }
			this.RiaSession = session;
			this.Instance = instance;
		}

		[Subsets(typeof(IDiagramElementRevision), "SemanticElement")]
		public virtual ICommunicatesRelationshipRevision CommunicatesRelationship
		{
			get
			{
				IElementRevision property = (Instance as IDiagramElementRevision)?.SemanticElement;
				if (property == null) { return null; }
				else
				{
					ICommunicatesRelationshipRevision element = property as ICommunicatesRelationshipRevision;
					if (element != null) { return element; }
					else
					{
						// A semantic element that is not already an
						// ICommunicatesRelationshipRevision is looked up again at its own revision
						// point, and the query result is returned as is.
						return EntityService.QueryEntity<ICommunicatesRelationshipRevision>(this.RiaSession, property.Id, property.ContextRevisionPointId);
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
						// The lookup by the parent's Id and revision point runs only when the
						// parent is not already a diagram revision.
						diagram = EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
					}
					if (diagram != null && diagram.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
					{
						return new UseCaseDiagramRevision(this.RiaSession, diagram);
					}
				}
				return null;
			}
		}

		public virtual ActorNodeRevision SourceNode
		{
			get
			{
				IDiagramElementRevision property = Instance?.Source;
				if (property == null) { return null; }
				else
				{
					IAbstractDiagramNodeRevision element = property as IAbstractDiagramNodeRevision;
					if (element == null) { element = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, property.Id, property.ContextRevisionPointId); }
					// Only a source whose SubtypeName is exactly the actor node subtype is
					// wrapped; an edge starting at any other node kind reports a null SourceNode
					// even though it has a source.
					if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorNode")
					{
						return new ActorNodeRevision(this.RiaSession, element);
					}
				}
				return null;
			}
		}

		public virtual UseCaseNodeRevision TargetNode
		{
			get
			{
				IDiagramElementRevision property = Instance?.Target;
				if (property == null) { return null; }
				else
				{
					IAbstractDiagramNodeRevision element = property as IAbstractDiagramNodeRevision;
					if (element == null) { element = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, property.Id, property.ContextRevisionPointId); }
					// Mirrors SourceNode for the other end: the target is wrapped only when its
					// subtype is the use case node, so SourceNode and TargetNode can each be null
					// independently.
					if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseNode")
					{
						return new UseCaseNodeRevision(this.RiaSession, element);
					}
				}
				return null;
			}
		}
	}
}
