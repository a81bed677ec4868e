/*
 * Wraps one revision of a diagram edge as a link showing that one requirement refines another,
 * giving typed access to the refines relationship, the owning requirements diagram, the target
 * requirement node and several possible kinds of source node. The constructor fixes the session
 * and edge once. Each navigation getter reads one related element from the edge and casts it to
 * the expected revision interface, or else queries EntityService with the element's Id and
 * ContextRevisionPointId. It then checks SubtypeName against a single fully qualified name and
 * wraps the revision on a match. A missing element, an empty query result or a different subtype
 * gives null. Nothing is cached, so every read repeats the lookup.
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
using System.ComponentModel.DataAnnotations;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
	[DomainEntityWrapperRevisionAttribute(typeof(IAbstractDiagramEdgeRevision))]
	[RevisionOfDomainEntityWrapper(typeof(RequirementRefinesLink))]
	public class RequirementRefinesLinkRevision : AbstractDomainEntityWrapperRevision
	{
		#region Properties

        /// <summary>
        /// Session passed to every EntityService call and wrapper constructor made by the
        /// navigation getters.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

		public IAbstractDiagramEdgeRevision Instance { get; private set; }

		[DomainElementInstancePropertyAttribute]
		public long Id
		{
			// The constructor forbids a null edge, so on a constructed wrapper Id and Version
			// always come from the edge; the 0 fallback is not reached.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstancePropertyAttribute]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		/// <summary>
		/// Returns the underlying edge revision rather than this wrapper.
		/// </summary>
		public override object GetInstance()
		{
			return Instance;
		}

		
		/// <summary>
		/// Name, StereoType and AllProperties dereference the edge directly, which depends on the
		/// constructor's null check.
		/// </summary>
		[DomainElementInstancePropertyAttribute]
		public String Name => Instance.Name;
	
	
		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType => Instance.StereoType;
	
	
		[Subsets(typeof(IElementRevision), "AllProperties")]
		public ReadOnlyCollection<IPropertyRevision> AllProperties => Instance.AllProperties;
	
		#endregion

		/// <summary>
		/// Rejects a null session or edge with ArgumentNullException before any field is set.
		/// </summary>
		public RequirementRefinesLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
		{
			if (session == null)
				throw new ArgumentNullException("session");
			
			if (instance == null)
				throw new ArgumentNullException("instance");

			this.RiaSession = session;			
			
			Instance = instance;
		}
	
		[Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RefinesReqRshipRevision")]
		public virtual RefinesReqRshipRevision RefinesReqRship
		{
			get
			{				
				// Only a dependency revision whose SubtypeName is RefinesReqRship is wrapped; a
				// dependency of any other subtype gives null.
				IElementRevision obj = Instance?.SemanticElement;
				
				if (obj == null)
				{
					return null;
				}

				IDomainDependencyRevision revision = obj as IDomainDependencyRevision;
				
				if (revision == null)
				{
					// The element is not already a dependency revision, so it is fetched with its
					// Id and ContextRevisionPointId.
					revision = EntityService.QueryEntity<IDomainDependencyRevision>(RiaSession, obj.Id, obj.ContextRevisionPointId);
				}

				if (revision != null)
				{
					if (revision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship")
					{
						return new RefinesReqRshipRevision(RiaSession, revision);
					}
				}

				return null;
			}
		}
		
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")]
		public virtual RequirementsDiagramRevision RequirementsDiagram
		{
			get
			{				
				// The edge's parent counts as the owner only when it is an abstract diagram
				// revision whose subtype is RequirementsDiagram. A parent of any other diagram
				// kind gives null, not an error.
				IElementRevision obj = Instance?.Parent;
				
				if (obj == null)
				{
					return null;
				}

				IAbstractDiagramRevision revision = obj as IAbstractDiagramRevision;
				
				if (revision == null)
				{
					revision = EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, obj.Id, obj.ContextRevisionPointId);
				}

				if (revision != null)
				{
					if (revision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
					{
						return new RequirementsDiagramRevision(RiaSession, revision);
					}
				}

				return null;
			}
		}
		
		public virtual RequirementNodeRevision TargetNode
		{
			get
			{				
				// The target must be a RequirementNode; other node subtypes give null.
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
		/// The five properties from here to ReqInternalBlockDiagramNode all read the same Source
		/// and differ only in the subtype they accept and the wrapper type name they request.
		/// Because SubtypeName is one string and all five names differ, at most one of them returns
		/// a wrapper for a given edge. For example, a source of subtype RequirementBlockDiagramNode
		/// makes ReqBlockDiagramNode return a wrapper while the other four return null.
		/// </summary>
		public virtual IDomainEntityWrapper ReqPackageDiagramNode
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

				// A null query result fails this comparison through the null-conditional and ends
				// in null.
				if (revision?.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode")
				{
					// The package-component wrapper is built by EntityService.GetWrapperInstance
					// from its revision type name, and the caller receives it only as
					// IDomainEntityWrapper.
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.RequirementPackageDiagramNodeRevision", revision);
				}

				return null;
			}
		}
		
		public virtual IDomainEntityWrapper ReqClassDiagramNode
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

				if (revision?.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode")
				{
					// Same path as ReqPackageDiagramNode, but it accepts only the
					// RequirementClassDiagramNode subtype from the class component.
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.RequirementClassDiagramNodeRevision", revision);
				}

				return null;
			}
		}
		
		public virtual IDomainEntityWrapper ReqUseCaseDiagramNode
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

				if (revision?.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode")
				{
					// Built by type name through GetWrapperInstance, like the other source
					// wrappers that come from other components.
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.RequirementUseCaseDiagramNodeRevision", revision);
				}

				return null;
			}
		}
		
		public virtual IDomainEntityWrapper ReqBlockDiagramNode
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

				if (revision?.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode")
				{
					// Matches only RequirementBlockDiagramNode; a source of subtype
					// RequirementInternalBlockDiagramNode is handled by the next property instead.
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementBlockDiagramNodeRevision", revision);
				}

				return null;
			}
		}
		
		public virtual IDomainEntityWrapper ReqInternalBlockDiagramNode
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

				if (revision?.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode")
				{
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementInternalBlockDiagramNodeRevision", revision);
				}

				return null;
			}
		}
		
		/// <summary>
		/// This source variant casts to IAbstractDiagramNodeRevision instead of
		/// IDiagramElementRevision and constructs its wrapper with new, since
		/// RequirementDiagramNodeRevision is used here directly as a type.
		/// </summary>
		public virtual RequirementDiagramNodeRevision ReqRequirementDiagramNode
		{
			get
			{				
				IElementRevision obj = Instance?.Source;
				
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
					if (revision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode")
					{
						// Reached only when the source's SubtypeName is RequirementDiagramNode,
						// which also means every other source-node property of this edge returns
						// null.
						return new RequirementDiagramNodeRevision(RiaSession, revision);
					}
				}

				return null;
			}
		}
		}
}
