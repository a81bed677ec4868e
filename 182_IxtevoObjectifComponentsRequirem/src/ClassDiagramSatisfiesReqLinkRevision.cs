/*
 * Wraps one revision of a diagram edge as a class-diagram link that satisfies a requirement,
 * giving typed access to the relationship it draws, its target node, its owning diagram and its
 * source node. The constructor fixes the session and edge once. Each navigation getter reads a
 * related element from the edge, casts it to the expected revision interface or else queries
 * EntityService, compares SubtypeName with one fully qualified name, and wraps a match. Otherwise
 * it returns null.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using System;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
	[DomainEntityWrapperRevisionAttribute(typeof(IAbstractDiagramEdgeRevision))]
	[RevisionOfDomainEntityWrapper(typeof(ClassDiagramSatisfiesReqLink))]
	public class ClassDiagramSatisfiesReqLinkRevision : AbstractDomainEntityWrapperRevision
	{
		#region Properties

        /// <summary>
        /// Session passed to every EntityService call and wrapper constructor, so each related
        /// revision is resolved through the same session as this edge.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

		public IAbstractDiagramEdgeRevision Instance { get; private set; }

		[DomainElementInstancePropertyAttribute]
		public long Id
		{
			// The 0 fallback applies only when no edge is set; the constructor rejects a null
			// edge, so a constructed wrapper reports the edge's own Id, and Version below works
			// the same way.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstancePropertyAttribute]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		/// <summary>
		/// Returns the wrapped edge revision itself, not this wrapper.
		/// </summary>
		public override object GetInstance()
		{
			return Instance;
		}

		
		/// <summary>
		/// Name, StereoType and AllProperties read straight through to the edge with no null check,
		/// relying on the constructor having rejected a null instance.
		/// </summary>
		[DomainElementInstancePropertyAttribute]
		public String Name => Instance.Name;
	
	
		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType => Instance.StereoType;
	
	
		[Subsets(typeof(IElementRevision), "AllProperties")]
		public ReadOnlyCollection<IPropertyRevision> AllProperties => Instance.AllProperties;
	
		#endregion

		/// <summary>
		/// Throws ArgumentNullException for either null argument before anything is assigned, so a
		/// wrapper never holds a session without an edge.
		/// </summary>
		public ClassDiagramSatisfiesReqLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
		{
			if (session == null)
				throw new ArgumentNullException("session");
			
			if (instance == null)
				throw new ArgumentNullException("instance");

			this.RiaSession = session;			
			
			Instance = instance;
		}
	
		[Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.SatisfiesReqRshipRevision")]
		public virtual SatisfiesReqRshipRevision SatisfiesReqRship
		{
			get
			{				
				// The semantic element is the model relationship behind this edge; only a
				// dependency revision whose SubtypeName is SatisfiesReqRship yields a result.
				IElementRevision obj = Instance?.SemanticElement;
				
				if (obj == null)
				{
					return null;
				}

				IDomainDependencyRevision revision = obj as IDomainDependencyRevision;
				
				if (revision == null)
				{
					// When the element is not already a dependency revision, it is fetched by its
					// Id together with its ContextRevisionPointId rather than by Id alone.
					revision = EntityService.QueryEntity<IDomainDependencyRevision>(RiaSession, obj.Id, obj.ContextRevisionPointId);
				}

				if (revision != null)
				{
					if (revision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.SatisfiesReqRship")
					{
						return new SatisfiesReqRshipRevision(RiaSession, revision);
					}
				}

				return null;
			}
		}
		
		/// <summary>
		/// Accepts only a target whose SubtypeName is RequirementNode; any other kind of node gives
		/// null.
		/// </summary>
		public virtual RequirementNodeRevision TargetNode
		{
			get
			{				
				IElementRevision obj = Instance?.Target;
				
				if (obj == null)
				{
					return null;
				}

				IAbstractDiagramNodeRevision revision = obj as IAbstractDiagramNodeRevision;
				
				if (revision == null)
				{
					revision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, obj.Id, obj.ContextRevisionPointId);
				}

				if (revision != null)
				{
					if (revision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode")
					{
						return new RequirementNodeRevision(RiaSession, revision);
					}
				}

				return null;
			}
		}
		
		/// <summary>
		/// Unlike the requirement wrappers built with new, the owning class diagram comes from
		/// EntityService.GetWrapperInstance by revision type name, so callers receive it only as
		/// IDomainEntityWrapper.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision")]
		public virtual IDomainEntityWrapper ClassDiagram
		{
			get
			{				
				IElementRevision obj = Instance?.Parent;
				
				if (obj == null)
				{
					return null;
				}

				IDiagramElementRevision revision = obj as IDiagramElementRevision;
				
				if (revision == null)
				{
					revision = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, obj.Id, obj.ContextRevisionPointId);
				}

				// The null-conditional makes a null query result compare unequal, so it falls
				// through to null.
				if (revision?.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
				{
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision", revision);
				}

				return null;
			}
		}
		
		public virtual IDomainEntityWrapper SourceNode
		{
			get
			{				
				IElementRevision obj = Instance?.Source;
				
				if (obj == null)
				{
					return null;
				}

				IDiagramElementRevision revision = obj as IDiagramElementRevision;
				
				if (revision == null)
				{
					revision = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, obj.Id, obj.ContextRevisionPointId);
				}

				// For example, a source with SubtypeName ending in ClassEntityWrappers.ClassNode
				// yields the ClassNodeRevision wrapper, while a requirement node as source yields
				// null.
				if (revision?.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode")
				{
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassNodeRevision", revision);
				}

				return null;
			}
		}
		}
}
