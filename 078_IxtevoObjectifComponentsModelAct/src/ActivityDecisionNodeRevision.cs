/*
 * Wraps a decision-node diagram revision (IAbstractDiagramNodeRevision) together with the
 * RiaSession it was loaded in, so callers can navigate it as an activity-model revision. Simple
 * values (Id, Version, Name, StereoType, AllProperties) are passed straight through from the
 * wrapped instance. The associations and collections turn related revisions into typed activity
 * wrappers. They keep only items whose SubtypeName matches the expected activity wrapper type.
 * Where a related revision is not already of the needed type, it is re-queried through
 * EntityService using the same session.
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
	/// The two attributes tie this class to the IAbstractDiagramNodeRevision interface it wraps and
	/// to the ActivityDecisionNode wrapper it is the revision form of.
	/// </summary>
	[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperRevisionAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision))]
	[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.RevisionOfDomainEntityWrapper(typeof(global::Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDecisionNode))]
	public class ActivityDecisionNodeRevision : global::Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision {
		/// <summary>
		/// Handed on to every wrapper and EntityService query this class creates, so related
		/// revisions are resolved in the same session.
		/// </summary>
		protected global::Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession {
			get;
			private set;
		}
		/// <summary>
		/// Set only by the constructor, which rejects null.
		/// </summary>
		public global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision Instance {
			get;
			private set;
		}
		#region properties
		[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute]
		public long Id {
			// Falls back to 0 when no instance is held; Version below follows the same rule.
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
		/// Exposes the wrapped revision object itself rather than this wrapper.
		/// </summary>
		public override object GetInstance() {
			return this.Instance;
		}
		[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute]
		public string Name {
			get {
				// Unlike Id and Version, this getter and the two below read Instance without a
				// null check and rely on the constructor's guard.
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
		/// Both arguments are required; a null throws ArgumentNullException before any state is
		/// assigned.
		/// </summary>
		public ActivityDecisionNodeRevision(global::Ixtevo.RiaFramework.RiaServices.RiaSession session, global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision instance) {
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
		#region wrapper revision associations
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDiagramElementRevision), "SemanticElement")]
		public virtual global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ModelActivityElementRevision ActivityElement {
			get {
				// The cast throws InvalidCastException if Instance does not implement
				// IDiagramElementRevision; the ?. only guards against null.
				var element = ((IDiagramElementRevision)this.Instance)?.SemanticElement;
				if (element == null) {
					return null;
				}
				// When the semantic element is already a ModelActivityElementRevision, it is
				// returned as is and no query is made.
				var instance = element as ModelActivityElementRevision;
				if (instance != null) {
  		  	return instance;
	    	}
		    // Otherwise the element is looked up again by Id and ContextRevisionPointId, so the
		    // result comes from the same revision point; the result is whatever QueryEntity
		    // returns.
		    return EntityService.QueryEntity<ModelActivityElementRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
			}
		}
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision")]
		public virtual ActivityDiagramRevision ActivityDiagram {
			get {
				// The owning diagram is taken from the node's Parent in the diagram tree.
				var element = ((IDiagramElementRevision)this.Instance)?.Parent;
				if (element == null) {
					return null;
				}
				var instance = element as IAbstractDiagramRevision;
				if (instance == null) {
		    	instance = EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
				}
		    // Only parents whose SubtypeName names the activity diagram wrapper are wrapped;
		    // another diagram subtype, or a failed query, gives null.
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
				// Every call builds a fresh list of fresh wrappers, so editing the returned list
				// does not change the node; the other two collections work the same way.
				IList<ActivityLaneNodeReferenceRevision> retVal = new List<ActivityLaneNodeReferenceRevision>();
				if (Instance == null) {
					return retVal;
				}
				// OfType drops entries that are not lane-node references before the subtype
				// filter, so one lane reference of another subtype yields an empty list.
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
				// Only outgoing simple edges whose subtype is the activity control link are kept;
				// other edge kinds are skipped.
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
				// Mirrors OutgoingControlLinks but reads the incoming simple edges, so a link
				// between two nodes appears outgoing on one and incoming on the other.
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
