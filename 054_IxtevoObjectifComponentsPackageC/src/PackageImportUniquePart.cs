using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers {
	
	/// <summary>
	/// The attribute ties this wrapper to IAbstractUniqueEdgePart, the entity type it wraps.
	/// </summary>
	[DomainEntityWrapperAttribute(typeof(IAbstractUniqueEdgePart))]
	public class PackageImportUniquePart : AbstractDomainEntityWrapper {
		
		// Static Validation method
		private static Func<RiaSession, PackageImportUniquePart, String> _validationMethod;
		// Static Updated method
		private static Action<RiaSession, PackageImportUniquePart, String> _updatedMethod;
		// Static Deleted method
		private static Action<RiaSession, PackageImportUniquePart> _deletedMethod;
		// Static Saved method
		private static Action<RiaSession, PackageImportUniquePart> _savedMethod;
		// Static EntityLifecycleUpdated method
		private static Action<RiaSession, PackageImportUniquePart> _entityLifecycleUpdatedMethod;

		/// <summary>
		/// The current RiaSession the entity is queried and managed in
		/// </summary>
		protected RiaSession RiaSession {
			get;
			private set;
		}

		/// <summary>
		/// The Instance of the entity which was wrapped
		/// </summary>
		public IAbstractUniqueEdgePart Instance {
			get;
			private set;
		}

		/// <summary>
		/// Get the wrapped instance
		/// </summary>
		/// <returns>Instance</returns>
		public override Object GetInstance() {
			return Instance;
		}

		/// <summary>
		/// Returns true if the entity instance is transient.
		/// </summary>
		public override bool IsEntityTransient {
			get {
				// Transient, persistent and deleted state are read from the wrapped element
				// through its IElement view. The wrapper keeps no state of its own.
				if(Instance.IsEntityTransient) {
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Returns true if the entity instance is persistent.
		/// </summary>
		public override bool IsEntityPersistent {
			get {
				if(Instance.IsEntityPersistent) {
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Returns true if the entity instance is deleted.
		/// </summary>
		public override bool IsEntityDeleted {
			get {
				if(Instance.IsEntityDeleted) {
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Id
		/// </summary>
		[DomainElementInstanceProperty]
		public long Id {
			get {
				// With no wrapped instance, Id and Version read as 0 rather than throwing.
				if(Instance != null) {
					return Instance.Id;
				}
				return 0L;
			}
		}
		/// <summary>
		/// Version
		/// </summary>
		[DomainElementInstanceProperty]
		public long Version {
			get {
				if(Instance != null) {
					return Instance.Version;
				}
				return 0L;
			}
		}
		
		/// <summary>
		/// Construct a new PackageImportUniquePart and wrap the given instance
		/// </summary>
		public PackageImportUniquePart(RiaSession session, IAbstractUniqueEdgePart instance) {
			// Both arguments are required. The session is kept for the later lookups and for every
			// handler call.
			if(session == null) {
				throw new ArgumentNullException("session");
			}
			if(instance == null) {
				throw new ArgumentNullException("instance");
			}

			RiaSession = session;
			
			// The stored instance is the unproxied entity from the session, so the casts to
			// IElement and IDiagramElement below act on the entity itself.
			Instance = EntityService.UnproxyEntity<IAbstractUniqueEdgePart>(session, instance);
		}
		
		/// <summary>
		/// Construct a new PackageImportUniquePart
		/// </summary>
		public PackageImportUniquePart(RiaSession session) {
			if(session == null) {
				throw new ArgumentNullException("session");
			}

			RiaSession = session;

			// A new part is created here rather than loaded. SubtypeName tags it as this wrapper's
			// kind, and lookups such as the one in UniquePackageNode match that exact string
			// before wrapping.
			Instance = new IAbstractUniqueEdgePart();
			Instance.SubtypeName = "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportUniquePart";
		}

		/// <summary>
		/// UniquePackageNode
		/// </summary>
		public virtual PackageNode UniquePackageNode {
			get {
				IDiagramElement result = Instance?.UniqueElement;
				if(result == null) {
					return null;
				}
				IAbstractDiagramNode targetNode = result as IAbstractDiagramNode;
				if(targetNode == null) {
					// The linked element may not be typed as a diagram node, so it is loaded again
					// by its Id from the session. If that also fails, the getter returns null.
					targetNode = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, result.Id);
				}
				// Only a node tagged with the PackageNode subtype is wrapped. A link to any other
				// node kind reads as null, even though UniqueElement is set.
				if(targetNode != null && targetNode.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode") {
					return new PackageNode(RiaSession, targetNode);
				}
				return null;
			}
			set {
				if(Instance == null) {return ;
				}
				// Assigning null clears the link instead of being ignored.
				if(value == null) {
					Instance.UniqueElement = null;
					return ;
				}
				// The link is written only when it differs by Equals, so setting the same node
				// again leaves the instance untouched.
				if(Instance.UniqueElement == null || !Instance.UniqueElement.Equals(value.Instance)) {
					Instance.UniqueElement = value.Instance;
				}
			}
		}

		/// <summary>
		/// PreviousImportSharedPart
		/// </summary>
		[Subsets(typeof(IAbstractUniqueEdgePart), "PreviousSharedPart", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportSharedPart")]
		public virtual PackageImportSharedPart PreviousImportSharedPart {
			get {
				IAbstractSharedEdgePart result = Instance?.PreviousSharedPart;
				if(result == null) {
					return null;
				}
				IAbstractSharedEdgePart targetNode = result;
				if(targetNode == null) {
					targetNode = EntityService.QueryEntity<IAbstractSharedEdgePart>(RiaSession, result.Id);
				}
				// A previous part of any other subtype reads as null, like the node check in
				// UniquePackageNode.
				if(targetNode != null && targetNode.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportSharedPart") {
					return new PackageImportSharedPart(RiaSession, targetNode);
				}
				return null;
			}
			set {
				if(Instance == null) {return ;
				}
				if(value == null) {
					Instance.PreviousSharedPart = null;
					return ;
				}
				// As with UniquePackageNode, the part is written only when it differs from the
				// current one.
				if(Instance.PreviousSharedPart == null || !Instance.PreviousSharedPart.Equals(value.Instance)) {
					Instance.PreviousSharedPart = value.Instance;
				}
			}
		}

		/// <summary>
		/// PackageImport
		/// </summary>
		[Subsets(typeof(IDiagramElement), "SemanticElement")]
		public virtual Import PackageImport {
			get {
				if(Instance == null) {
					return null;
				}
				// The semantic element is returned through GetSemanticElementAs typed as Import.
				// When no instance is wrapped, the result is null.
				return Instance.GetSemanticElementAs<Import>();
			}
			set {
				if(Instance == null) {return ;
				}
				if(value == null) {
					Instance.SemanticElement = null;
					return ;
				}
				// An unchanged import is not written again. Null clears the semantic element.
				if(Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value)) {
					Instance.SemanticElement = value;
				}
			}
		}

		/// <summary>
		/// Name
		/// </summary>
		[DomainElementInstanceProperty]
		public String Name {
			get {
				// Name, StereoType and the property list pass straight through to the wrapped
				// element with no null guard on Instance, unlike the link properties above.
				return Instance.Name;
			}
			set {
				Instance.Name = value;
			}
		}
		
		/// <summary>
		/// StereoType
		/// </summary>
		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType {
			get {
				return Instance.StereoType;
			}
			set {
				Instance.StereoType = value;
			}
		}

		/// <summary>
		/// AllProperties
		/// </summary>
		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties {
			get {
				return Instance.AllProperties;
			}
		}

		/// <summary>
		/// Adds an item to AllProperties
		/// </summary>
		public void AddItemToAllProperties(IProperty item) {
			Instance.AddItemToAllProperties(item);
		}
		
		/// <summary>
		/// Removes an item from AllProperties
		/// </summary>
		public void RemoveItemFromAllProperties(IProperty item) {
			Instance.RemoveItemFromAllProperties(item);
		}

		/// <summary>
		/// The validation method
		/// </summary>
		public override String Validate() {
			// With no handlers registered, the result is String.Empty, the same as when every
			// handler returns empty text.
			if(ValidationMethod != null) {
				String resultString = String.Empty;
				// Each handler's text is joined with a newline, but only once the running result
				// is non-empty. For handler results "A", "" and "B" the output is "A", then "A\n",
				// then "A\n\nB". A leading empty result leaves no newline, so "" followed by "B"
				// gives "B".
				foreach(Func<RiaSession, PackageImportUniquePart, String> method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, PackageImportUniquePart, String>>()) {
					resultString = resultString + (String.IsNullOrEmpty(resultString) ? "" : Environment.NewLine) + method(RiaSession, this);
				}
				return resultString;
			}
			return String.Empty;
		}

		/// <summary>
		/// The function that will be invoked by Validate
		/// </summary>
		public static Func<RiaSession, PackageImportUniquePart, String> ValidationMethod {
			get {
				return _validationMethod;
			}
			private set {
				// The field is swapped in one atomic step. The Combine and Remove calls build a
				// new delegate, so a list already read by an invoker is not changed under it.
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		/// <summary>
		/// The updated method for this entity type
		/// </summary>
		public override void EntityUpdated(String propertyName) {
			// Handlers run in the order they were added. An exception from one stops the ones
			// after it and reaches the caller.
			if(UpdatedMethod != null) {
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		/// <summary>
		/// The function that will be invoked by EntityUpdated
		/// </summary>
		public static Action<RiaSession, PackageImportUniquePart, String> UpdatedMethod {
			get {
				return _updatedMethod;
			}
			private set {
				System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
			}
		}

		/// <summary>
		/// The entity removed method for this entity type
		/// </summary>
		public override void EntityDeleted() {
			if(DeletedMethod != null) {
				DeletedMethod(RiaSession, this);
			}
		}

		/// <summary>
		/// The function that will be invoked by EntityDeleted
		/// </summary>
		public static Action<RiaSession, PackageImportUniquePart> DeletedMethod {
			get {
				return _deletedMethod;
			}
			private set {
				System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
			}
		}
		
		/// <summary>
		/// Adds an entry to ValidationMethod
		/// </summary>
		public static void AddValidationMethod(Func<RiaSession, PackageImportUniquePart, String> validationMethod) {
			// Delegate.Combine with a null list returns the added delegate alone, so the first
			// registration needs no special case. Adding the same delegate twice makes it run
			// twice.
			ValidationMethod = (Func<RiaSession, PackageImportUniquePart, String>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Removes an entry from ValidationMethod
		/// </summary>
		public static void RemoveValidationMethod(Func<RiaSession, PackageImportUniquePart, String> validationMethod) {
			// Delegate.Remove drops the last matching entry and returns null when nothing is left.
			// The null checks in the invokers rely on this to mean "no handlers".
			ValidationMethod = (Func<RiaSession, PackageImportUniquePart, String>)Delegate.Remove(ValidationMethod, validationMethod);
		}
		
		/// <summary>
		/// Adds an entry to UpdatedMethod
		/// </summary>
		public static void AddUpdatedMethod(Action<RiaSession, PackageImportUniquePart, String> updatedMethod) {
			UpdatedMethod = (Action<RiaSession, PackageImportUniquePart, String>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Removes an entry from UpdatedMethod
		/// </summary>
		public static void RemoveUpdatedMethod(Action<RiaSession, PackageImportUniquePart, String> updatedMethod) {
			UpdatedMethod = (Action<RiaSession, PackageImportUniquePart, String>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// The entity saved method for this entity type
		/// </summary>
		public override void EntitySaved() {
			if(SavedMethod != null) {
				SavedMethod(RiaSession, this);
			}
		}

		/// <summary>
		/// The function that will be invoked by EntitySaved
		/// </summary>
		public static Action<RiaSession, PackageImportUniquePart> SavedMethod {
			get {
				return _savedMethod;
			}
			private set {
				System.Threading.Interlocked.Exchange(ref _savedMethod, value);
			}
		}
		
		/// <summary>
		/// Adds an entry to SavedMethod
		/// </summary>
		public static void AddSavedMethod(Action<RiaSession, PackageImportUniquePart> savedMethod) {
			SavedMethod = (Action<RiaSession, PackageImportUniquePart>)Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Removes an entry from SavedMethod
		/// </summary>
		public static void RemoveSavedMethod(Action<RiaSession, PackageImportUniquePart> savedMethod) {
			SavedMethod = (Action<RiaSession, PackageImportUniquePart>)Delegate.Remove(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Adds an entry to DeletedMethod
		/// </summary>
		public static void AddDeletedMethod(Action<RiaSession, PackageImportUniquePart> deletedMethod) {
			DeletedMethod = (Action<RiaSession, PackageImportUniquePart>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Removes an entry from DeletedMethod
		/// </summary>
		public static void RemoveDeletedMethod(Action<RiaSession, PackageImportUniquePart> deletedMethod) {
			DeletedMethod = (Action<RiaSession, PackageImportUniquePart>)Delegate.Remove(DeletedMethod, deletedMethod);
		}
		
		/// <summary>
		/// The function that will be invoked by EntityLifecycleUpdated
		/// </summary>
		public static Action<RiaSession, PackageImportUniquePart> EntityLifecycleUpdatedMethod {
			get {
				return _entityLifecycleUpdatedMethod;
			}
			private set {
				System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
			}
		}
		
		/// <summary>
		/// Adds an entry to EntityLifecycleUpdatedMethod
		/// </summary>
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, PackageImportUniquePart> entityLifecycleUpdatedMethod) {
			EntityLifecycleUpdatedMethod = (Action<RiaSession, PackageImportUniquePart>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Removes an entry from EntityLifecycleUpdatedMethod
		/// </summary>
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, PackageImportUniquePart> entityLifecycleUpdatedMethod) {
			EntityLifecycleUpdatedMethod = (Action<RiaSession, PackageImportUniquePart>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// The entity lifecycle updated method for this entity type
		/// </summary>
		public override void EntityLifecycleUpdated() {
			if(EntityLifecycleUpdatedMethod != null) {
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}

		/// <summary>
		/// The UpdatedMethod invoker
		/// </summary>
		public override void InvokeUpdatedMethods(String propertyName) {
			// This does the same as EntityUpdated, so both entry points reach the same handlers
			// with the same property name.
			if(UpdatedMethod != null) {
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}
	}
}
