/*
 * Wraps a diagram-edge revision as a class generalisation link, and passes name, stereotype and
 * properties through from the wrapped instance. Each navigation getter reads one reference off the
 * edge: the semantic element, the topmost shared part, the parent, the common element, the source
 * or the target. Some getters fall back to EntityService.QueryEntity, using the reference's Id and
 * ContextRevisionPointId, when the reference lacks the needed revision interface. Every getter
 * except Generalisation returns a wrapper only when the SubtypeName string matches the expected
 * class-component subtype. The wrappers share this object's RiaSession and are built anew on each
 * read.
 */
using System;
using System.Collections.ObjectModel;

using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions
{
	[RevisionOfDomainEntityWrapper(typeof(ClassGeneralisationLink))]
	[DomainEntityWrapperRevision(typeof(IAbstractDiagramEdgeRevision))]
	public class ClassGeneralisationLinkRevision : AbstractDomainEntityWrapperRevision {
		/// <summary>
		/// Session passed to every wrapper and every EntityService query made by the getters below.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		public IAbstractDiagramEdgeRevision Instance { get; private set; }
		
		/// <summary>
		/// Id and Version return 0 if Instance is null, and otherwise the wrapped revision's
		/// values.
		/// </summary>
		[DomainElementInstanceProperty] public Int64 Id { 
			get { return (this.Instance != null) ? this.Instance.Id : 0; } 
		}
		[DomainElementInstanceProperty] public Int64 Version { 
			get { return (this.Instance != null) ? this.Instance.Version : 0; } 
		}
		
		public override object GetInstance() { return this.Instance; }

		/// <summary>
		/// Reads Name, StereoType and AllProperties directly from Instance, which the constructor
		/// guarantees is non-null.
		/// </summary>
		[DomainElementInstanceProperty]
		public String Name {
			get { return this.Instance.Name; }
		}
				
		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType {
			get { return this.Instance.StereoType; }
		}
		
		[Subsets(typeof(IElementRevision), "AllProperties")]
		public ReadOnlyCollection<IPropertyRevision> AllProperties {
			get { return this.Instance.AllProperties; }
		}
		
				
		/// <summary>
		/// Rejects a null session or instance with ArgumentNullException before storing either.
		/// </summary>
		public ClassGeneralisationLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance) {
			if(session == null) { throw new ArgumentNullException("session"); }
			if(instance == null) { throw new ArgumentNullException("instance"); }
			
			this.RiaSession = session;
			this.Instance = instance;
		}
		
		[Subsets(typeof(IDiagramElementRevision), "SemanticElement")]
		public virtual IGeneralisationRevision Generalisation {
			get {
				IElementRevision child = this.Instance?.SemanticElement;
				if(child == null) { return null; }
				
				IGeneralisationRevision childRevision = child as IGeneralisationRevision;
				if(childRevision != null) { return childRevision; }
				// Both the Id and the ContextRevisionPointId come from the original reference, so
				// the lookup uses the same revision context that the edge pointed at.
				childRevision = EntityService.QueryEntity<IGeneralisationRevision>(this.RiaSession, child.Id, child.ContextRevisionPointId);
				return childRevision;
			} 
		} 
			
					
		[Subsets(typeof(IAbstractDiagramEdgeRevision),"TopmostSharedPart","Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassGeneralisationSharedPartRevision")]
		public virtual ClassGeneralisationSharedPartRevision TopmostClassGenSharedPart {
			get {
				IAbstractSharedEdgePartRevision child = this.Instance?.TopmostSharedPart;
				if(child == null) { return null; }
				
				IAbstractSharedEdgePartRevision childRevision = child;
				if(childRevision == null) { 
					childRevision = EntityService.QueryEntity<IAbstractSharedEdgePartRevision>(this.RiaSession, child.Id, child.ContextRevisionPointId);
				}
				if(childRevision != null && childRevision.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationSharedPart") {
					return new ClassGeneralisationSharedPartRevision(this.RiaSession, childRevision);
				}
				return null;
			} 
		} 
			
					
		[Subsets(typeof(IElementRevision),"Owner","Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision")]
		public virtual ClassDiagramRevision ClassDiagram {
			get {
				IElementRevision child = this.Instance?.Parent;
				if(child == null) { return null; }
				
				IAbstractDiagramRevision childRevision = child as IAbstractDiagramRevision;
				if(childRevision == null) { 
					childRevision = EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, child.Id, child.ContextRevisionPointId);
				}
				if(childRevision != null && childRevision.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram") {
					return new ClassDiagramRevision(this.RiaSession, childRevision);
				}
				return null;
			} 
		} 

			
			
		/// <summary>
		/// CommonElement, Source and Target follow one pattern: cast to
		/// IAbstractDiagramNodeRevision, query if the cast fails, then accept only the ClassNode
		/// subtype. For example, if Source is a node of another subtype, SourceNode returns null
		/// even though the edge has a source.
		/// </summary>
		public virtual ClassNodeRevision CommonClassNode { 
			get { 
				IDiagramElementRevision child = this.Instance?.CommonElement;
				if(child == null) { return null; }
				
				IAbstractDiagramNodeRevision childRevision = child as IAbstractDiagramNodeRevision;
				if(childRevision == null) { 
					childRevision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, child.Id, child.ContextRevisionPointId);
				}
				if(childRevision != null && childRevision.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode") {
					return new ClassNodeRevision(this.RiaSession, childRevision);
				}
				return null;
			} 
		} 

			
			
		/// <summary>
		/// Returns the source end of the generalisation edge as a ClassNodeRevision, or null when
		/// it is missing or not a ClassNode.
		/// </summary>
		public virtual ClassNodeRevision SourceNode { 
			get { 
				IDiagramElementRevision child = this.Instance?.Source;
				if(child == null) { return null; }
				
				IAbstractDiagramNodeRevision childRevision = child as IAbstractDiagramNodeRevision;
				if(childRevision == null) { 
					childRevision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, child.Id, child.ContextRevisionPointId);
				}
				if(childRevision != null && childRevision.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode") {
					return new ClassNodeRevision(this.RiaSession, childRevision);
				}
				return null;
			} 
		} 

			
			
		/// <summary>
		/// Returns the target end, with the same null cases as SourceNode: a missing target or one
		/// whose SubtypeName is not ClassNode.
		/// </summary>
		public virtual ClassNodeRevision TargetNode { 
			get { 
				IDiagramElementRevision child = this.Instance?.Target;
				if(child == null) { return null; }
				
				IAbstractDiagramNodeRevision childRevision = child as IAbstractDiagramNodeRevision;
				if(childRevision == null) { 
					childRevision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, child.Id, child.ContextRevisionPointId);
				}
				if(childRevision != null && childRevision.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode") {
					return new ClassNodeRevision(this.RiaSession, childRevision);
				}
				return null;
			} 
		} 
			
	}
}
