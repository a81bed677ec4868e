/*
 * Wraps one revision of a shared edge part as a class-aggregation shared part, and passes its
 * identity, name, stereotype and properties through from the wrapped instance. The navigation
 * getters follow the revision's links to following shared parts, unique parts, the owning
 * multi-edge and the previous shared part. Each getter keeps only the targets whose SubtypeName
 * string matches the expected class-component subtype, and wraps each match in a new revision
 * wrapper that carries the same RiaSession. Nothing is cached, so every read builds fresh wrapper
 * objects and lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions
{
	[RevisionOfDomainEntityWrapper(typeof(ClassAggregationSharedPart))]
	[DomainEntityWrapperRevision(typeof(IAbstractSharedEdgePartRevision))]
	public class ClassAggregationSharedPartRevision : AbstractDomainEntityWrapperRevision {
		/// <summary>
		/// Session handed on to every wrapper built by the navigation getters, so related revisions
		/// are wrapped in the same session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		public IAbstractSharedEdgePartRevision Instance { get; private set; }
		
		/// <summary>
		/// Id and Version read through to the wrapped revision and return 0 if Instance is null.
		/// </summary>
		[DomainElementInstanceProperty] public Int64 Id { 
			get { return (this.Instance != null) ? this.Instance.Id : 0; } 
		}
		[DomainElementInstanceProperty] public Int64 Version { 
			get { return (this.Instance != null) ? this.Instance.Version : 0; } 
		}
		
		public override object GetInstance() { return this.Instance; }

				
		/// <summary>
		/// A null session or instance throws ArgumentNullException, so Instance is non-null in any
		/// constructed wrapper.
		/// </summary>
		public ClassAggregationSharedPartRevision(RiaSession session, IAbstractSharedEdgePartRevision instance) {
			if(session == null) { throw new ArgumentNullException("session"); }
			if(instance == null) { throw new ArgumentNullException("instance"); }
			
			this.RiaSession = session;
			this.Instance = instance;
		}
		
		[Subsets(typeof(IAbstractSharedEdgePartRevision),"FollowingSharedParts","Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassAggregationSharedPartRevision")]
		public virtual IList<ClassAggregationSharedPartRevision> FollowingAggrSharedParts { 
			get { 
				IList<ClassAggregationSharedPartRevision> result = new List<ClassAggregationSharedPartRevision>();
				if(this.Instance == null) { return result; }
				
				var query = this.Instance.FollowingSharedParts.OfType<IAbstractSharedEdgePartRevision>().
													Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationSharedPart");
				foreach(var child in query) {
					result.Add(new ClassAggregationSharedPartRevision(this.RiaSession, child));
				}
				return result;
			} 
		} 
			
					
		[Subsets(typeof(IAbstractSharedEdgePartRevision),"UniqueParts","Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassAggregationUniquePartRevision")]
		public virtual IList<ClassAggregationUniquePartRevision> UniqueAggregationParts { 
			get { 
				IList<ClassAggregationUniquePartRevision> result = new List<ClassAggregationUniquePartRevision>();
				if(this.Instance == null) { return result; }
				
				var query = this.Instance.UniqueParts.OfType<IAbstractUniqueEdgePartRevision>().
													Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationUniquePart");
				foreach(var child in query) {
					result.Add(new ClassAggregationUniquePartRevision(this.RiaSession, child));
				}
				return result;
			} 
		} 
			
					
		[Subsets(typeof(IAbstractSharedEdgePartRevision),"MultiEdge","Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassAggregationLinkRevision")]
		public virtual ClassAggregationLinkRevision ClassAggregationLink {
			get {
				IAbstractDiagramEdgeRevision child = this.Instance?.MultiEdge;
				if(child == null) { return null; }
				
				IAbstractDiagramEdgeRevision childRevision = child;
				if(childRevision == null) { 
					childRevision = EntityService.QueryEntity<IAbstractDiagramEdgeRevision>(this.RiaSession, child.Id, child.ContextRevisionPointId);
				}
				// The subtype test is an exact string comparison against the full wrapper type
				// name, so it must match that name character for character.
				if(childRevision != null && childRevision.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationLink") {
					return new ClassAggregationLinkRevision(this.RiaSession, childRevision);
				}
				return null;
			} 
		} 
			
					
		[Subsets(typeof(IAbstractUniqueEdgePartRevision),"PreviousSharedPart","Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassAggregationSharedPartRevision")]
		public virtual ClassAggregationSharedPartRevision PreviousAggrSharedPart {
			get {
				IAbstractSharedEdgePartRevision child = this.Instance?.PreviousSharedPart;
				if(child == null) { return null; }
				
				IAbstractSharedEdgePartRevision childRevision = child;
				if(childRevision == null) { 
					childRevision = EntityService.QueryEntity<IAbstractSharedEdgePartRevision>(this.RiaSession, child.Id, child.ContextRevisionPointId);
				}
				if(childRevision != null && childRevision.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationSharedPart") {
					return new ClassAggregationSharedPartRevision(this.RiaSession, childRevision);
				}
				return null;
			} 
		} 
			
		/// <summary>
		/// Name, StereoType and AllProperties pass straight through without null checks, relying on
		/// the constructor having rejected a null instance.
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
		
	}
}
