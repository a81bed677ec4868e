/*
 * Presents a fork/join node's diagram revision as an activity-model revision. It holds the wrapped
 * IAbstractDiagramNodeRevision and the RiaSession it belongs to, and reads identity, name,
 * stereotype and properties straight from that instance. Orientation is derived from the node's
 * diagram element properties. The owning diagram, semantic element, lane references and control
 * links are turned into activity wrappers only when their SubtypeName matches. Related elements of
 * another runtime type are fetched again through EntityService in the same session and revision
 * point.
 */
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions {
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

	/// <summary>
	/// The attributes mark this as the revision wrapper of ActivityForkJoinNode over the
	/// IAbstractDiagramNodeRevision interface.
	/// </summary>
	[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperRevisionAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision))]
	[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.RevisionOfDomainEntityWrapper(typeof(global::Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityForkJoinNode))]
	public class ActivityForkJoinNodeRevision : global::Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision {
		/// <summary>
		/// Shared with every wrapper and EntityService lookup created here, keeping related
		/// revisions in one session.
		/// </summary>
		protected global::Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession {
			get;
			private set;
		}
		/// <summary>
		/// Assigned once, in the constructor, and never null after it.
		/// </summary>
		public global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision Instance {
			get;
			private set;
		}
		#region properties
		[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute]
		public long Id {
			// Returns 0 if Instance is null, as Version does.
			get {
				if (this.Instance != null) {
					return this.Instance.Id;
				} else {
					return 0;
				}
			}
		}
		#region domain element revision properties
		[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute]
		public long Version {
			get {
				if (this.Instance != null) {
					return this.Instance.Version;
				} else {
					return 0;
				}
			}
		}
		#endregion
		/// <summary>
		/// Hands back the underlying revision rather than the wrapper.
		/// </summary>
		public override object GetInstance() {
			return this.Instance;
		}
		[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute]
		public string Name {
			get {
				// Name, StereoType and AllProperties dereference Instance directly, depending on
				// the constructor having rejected null.
				return Instance.Name;
			}
		}
		#region element revision associations
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "StereoType")]
		public global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereoType {
			get {
				return Instance.StereoType;
			}
		}
		#endregion
		#region element revision collections
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "AllProperties")]
		public global::System.Collections.ObjectModel.ReadOnlyCollection<global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPropertyRevision> AllProperties {
			get {
				return Instance.AllProperties;
			}
		}
		#endregion
		#endregion
		#region constructors
		/// <summary>
		/// Throws ArgumentNullException for a null session or instance, checking session first.
		/// </summary>
		public ActivityForkJoinNodeRevision(global::Ixtevo.RiaFramework.RiaServices.RiaSession session, global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision instance) {
			if (session == null) {
				throw new global::System.ArgumentNullException("session");
			}
			if (instance == null) {
				throw new global::System.ArgumentNullException("instance");
			}
			this.RiaSession = session;
			this.Instance = instance;
		}
		#endregion
		#region methods
		#endregion
		#region E2E specific code
		#region wrapper revision properties
		[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute]
		public long Orientation {
			get {
				// Stays 0 unless a matching property with a long value is found.
				long retVal = 0;
				// Takes the first diagram element property named exactly "Orientation"; any later
				// duplicates are ignored.
				IDiagramElementPropertyRevision diagramElementProperty = Instance.DiagramElementProperties.FirstOrDefault(p => p.PropertyName == "Orientation");
				if (diagramElementProperty != null) {
					// A property with no long value also yields 0, so a missing property, an empty
					// value and a stored 0 all read as 0, while a stored 2 reads as 2.
					retVal = diagramElementProperty.ValueAsLong.HasValue ? diagramElementProperty.ValueAsLong.Value : 0;
				}
				return retVal;
			}
		}
		#endregion
		#region wrapper revision associations
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDiagramElementRevision), "SemanticElement")]
		public virtual global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ModelActivityElementRevision ActivityElement {
			get {
				// Casting to IDiagramElementRevision throws if Instance lacks that interface; the
				// null-conditional does not prevent that.
				var element = ((IDiagramElementRevision)this.Instance)?.SemanticElement;
				if (element == null) {
					return null;
				}
				// A semantic element that is already a ModelActivityElementRevision is returned
				// without a query.
				var instance = element as ModelActivityElementRevision;
				if (instance != null) {
  		  	return instance;
	    	}
		    // Any other element is re-queried by Id and ContextRevisionPointId so the result
		    // matches the same revision point.
		    return EntityService.QueryEntity<ModelActivityElementRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
			}
		}
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision")]
		public virtual ActivityDiagramRevision ActivityDiagram {
			get {
				// The node's Parent is taken as its owning diagram.
				var element = ((IDiagramElementRevision)this.Instance)?.Parent;
				if (element == null) {
					return null;
				}
				var instance = element as IAbstractDiagramRevision;
				if (instance == null) {
		    	// A parent that is not already an IAbstractDiagramRevision is fetched again,
		    	// possibly returning null.
		    	instance = EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
				}
		    // The parent is wrapped only if its SubtypeName is the activity diagram type;
		    // otherwise the node reports no activity diagram.
		    if (instance != null && instance.SubtypeName == @"Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram") {
		    	return new ActivityDiagramRevision(this.RiaSession, instance);
				}
				return null;
			}
		}
		#endregion
		#region wrapper revision collections
		public virtual IList<ActivityLaneNodeReferenceRevision> ActivityLaneReferences {
			get {
				// New list and new wrappers on each call; nothing is cached between reads.
				IList<ActivityLaneNodeReferenceRevision> retVal = new List<ActivityLaneNodeReferenceRevision>();
				if (Instance == null) {
					return retVal;
				}
				// OfType filters out entries of other types before the subtype check keeps only
				// activity lane-node references.
				foreach (IAbstractDiagramLaneNodeReferenceRevision item in Instance.LaneReferences.OfType<IAbstractDiagramLaneNodeReferenceRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLaneNodeReference")) {
					retVal.Add(new ActivityLaneNodeReferenceRevision(this.RiaSession, item));
				}
				return retVal;
			}
		}
		public virtual IList<ActivityControlLinkRevision> OutgoingControlLinks {
			get {
				IList<ActivityControlLinkRevision> retVal = new List<ActivityControlLinkRevision>();
				if (Instance == null) {
					return retVal;
				}
				// Keeps only outgoing simple edges of the control link subtype, wrapping each with
				// the shared session.
				foreach (IAbstractDiagramEdgeRevision item in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityControlLink")) {
					retVal.Add(new ActivityControlLinkRevision(this.RiaSession, item));
				}
				return retVal;
			}
		}
		public virtual IList<ActivityControlLinkRevision> IncomingControlLinks {
			get {
				IList<ActivityControlLinkRevision> retVal = new List<ActivityControlLinkRevision>();
				if (Instance == null) {
					return retVal;
				}
				// Same filtering on incoming simple edges; edges of other subtypes are omitted.
				foreach (IAbstractDiagramEdgeRevision item in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityControlLink")) {
					retVal.Add(new ActivityControlLinkRevision(this.RiaSession, item));
				}
				return retVal;
			}
		}
		#endregion
		#endregion
	}
}
