/*
 * Wraps an IDomainElement whose SubtypeName marks it as a generalisation set, and exposes its
 * name, stereotype, properties, owning block, related generalisation relationships and diagram
 * nodes as typed members. Scalar values such as IsCoverageComplete, IsOverlapping and Description
 * are stored as named IDomainElementProperty records on the wrapped element and found by
 * PropertyName. Their setters create the record on the first write, and whenever a record is
 * created or its value changes they call EntityUpdated and then Instance.Touch. Validation,
 * update, save, delete and lifecycle hooks are static multicast delegates shared by every
 * instance, changed through the Add/Remove methods and called with the session and the wrapper.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ServiceModel;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using System.ComponentModel.DataAnnotations;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
	/// <summary>
	/// Class <c>GeneralisationSet</c> is an EntityWrapper facade of model element <c>GeneralisationSet</c>.
	/// 
	/// </summary>
	[DomainEntityWrapper(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))]
	public class GeneralisationSet : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Static, so one combined delegate serves every GeneralisationSet in every session; it is
		/// null while no validator is registered.
		/// </summary>
		private static Func<RiaSession, GeneralisationSet, string> _validationMethod;

		private static Action<RiaSession, GeneralisationSet, string> _updatedMethod;

		private static Action<RiaSession, GeneralisationSet> _deletedMethod;

		private static Action<RiaSession, GeneralisationSet> _savedMethod;

		private static Action<RiaSession, GeneralisationSet> _entityLifecycleUpdatedMethod;

		/// <summary>
		/// Passed to every hook and to each wrapper that the navigation properties build, so
		/// related wrappers share this wrapper's session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Set only by the constructors; the domain-property getters and setters dereference it
		/// without a null check.
		/// </summary>
		public IDomainElement Instance { get; private set; }

		public override object GetInstance()
		{
			return Instance;
		}

		public override bool IsEntityTransient
		{
			get { return Instance.IsEntityTransient; }
		}

		public override bool IsEntityPersistent
		{
			get { return Instance.IsEntityPersistent; }
		}

		public override bool IsEntityDeleted
		{
			get { return Instance.IsEntityDeleted; }
		}

		#region Instance properties

		[DomainElementInstanceProperty]
		public long Id
		{
			// Returns 0 rather than throwing when no instance is set; Version below follows the
			// same rule.
			get { return Instance != null ? Instance.Id : 0; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance != null ? Instance.Version : 0; }
		}

		#endregion Instance properties

		#region Validation

		/// <summary>
		/// Executes validation by invoking all validation methods.
		/// </summary>
		/// <returns>Returns an empty string if there is no validation issues.</returns>
		public override string Validate()
		{
			// Each delegate in the invocation list is called on its own because calling a
			// multicast Func directly would return only the last result. With validators returning
			// "A" and "B", the result is "A" + Environment.NewLine + "B". An empty first message
			// adds no separator, but an empty later message still appends a trailing line break.
			if (ValidationMethod != null)
			{
				var res = string.Empty;
				foreach (var validationMethod in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, GeneralisationSet, string>>())
				{
					// The messages are joined with a line break between them.
					res += (string.IsNullOrEmpty(res) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
				}
				return res;
			}
			return string.Empty;
		}

		public static Func<RiaSession, GeneralisationSet, string> ValidationMethod
		{ 
			get { return _validationMethod; }
			// Only the Add/Remove methods can assign this, and Interlocked.Exchange stores the new
			// delegate reference atomically.
			private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
		}

		#endregion Validation

		#region Instance wrapper properties

		/// <summary>
		/// Gets and sets name of the model element.
		/// </summary>
		[DomainElementInstanceProperty()]
		public string Name
		{
			get
			{
				// A plain pass-through: unlike the domain-property setters, assigning Name does
				// not call EntityUpdated or Touch here.
				return Instance.Name; 
			}
			set
			{
				Instance.Name = value;
			}
		}


		/// <summary>
		/// Gets and sets stereotype of the model element.
		/// </summary>
		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get
			{
				return Instance.StereoType; 
			}
			set
			{
				Instance.StereoType = value;
			}
		}

		/// <summary>
		/// Gets list of all properties.
		/// </summary>
		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			// The collection is read-only, so callers change membership through
			// AddItemToAllProperties and RemoveItemFromAllProperties.
			get { return Instance.AllProperties; }
		}

		/// <summary>
		/// Adds the given item to collection.
		/// </summary>
		/// <param name="item">Item to add.</param>
		public void AddItemToAllProperties(IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}

		/// <summary>
		/// Removes the given item from collection.
		/// </summary>
		/// <param name="item">Item to remove.</param>
		public void RemoveItemFromAllProperties(IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}

		/// <summary>
		/// Initializes a new instance the <c>EntityWrapper</c> class.
		/// </summary>
		/// <param name="session">Currect session.</param>
		/// <param name="instance">The <c>IDomainElement</c> instance to wrap.</param>
		public GeneralisationSet(RiaSession session, IDomainElement instance)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}
			RiaSession = session;
			// Stores whatever EntityService.UnproxyEntity returns for this session, so Instance
			// may not be the same reference that was passed in.
			Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
		}

		/// <summary>
		/// Initializes a new instance of the <c>EntityWrapper</c> class.
		/// </summary>
		/// <param name="session">Currrent session.</param>
		public GeneralisationSet(RiaSession session)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			RiaSession = session;
			// The SubtypeName string identifies which wrapper an element belongs to; the Block,
			// SubBlocks and GeneralisationSetNodes members filter related elements by the same
			// kind of full type-name comparison.
			this.Instance = new IDomainElement();
			this.Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationSet";
		}

		#endregion Instance wrapper properties
		#region Domain element properties

		[DomainElementProperty]
		public bool IsCoverageComplete
		{
			get
			{
				var retVal = false;
				// A missing record and a record whose ValueAsBool is null both read as false, so
				// the getter cannot tell "unset" from "false".
				var modelElement = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsCoverageComplete");
				if (modelElement != null && modelElement.ValueAsBool != null)
				{
					retVal = modelElement.ValueAsBool.Value;
				}
				return retVal;
			}
			set
			{
				var modelElement = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsCoverageComplete");
				// On the first write the record is created and linked through DomainElement, and
				// the update is reported even when the value equals the getter's default. For
				// example, setting false on a fresh element still calls
				// EntityUpdated("IsCoverageComplete") and Touch.
				if (modelElement == null)
				{
					modelElement = new IDomainElementProperty();
					modelElement.PropertyName = "IsCoverageComplete";
					modelElement.DomainElement = Instance;
					modelElement.ValueAsBool = value;
					EntityUpdated("IsCoverageComplete");
					Instance.Touch();
				}
				else if (modelElement.ValueAsBool != value)
				{
					modelElement.ValueAsBool = value;
					EntityUpdated("IsCoverageComplete");
					Instance.Touch();
				}
			}
		}

		[DomainElementProperty]
		public bool IsOverlapping
		{
			get
			{
				var retVal = false;
				// Same storage and notification pattern as IsCoverageComplete, keyed by the record
				// name "IsOverlapping".
				var modelElement = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsOverlapping");
				if (modelElement != null && modelElement.ValueAsBool != null)
				{
					retVal = modelElement.ValueAsBool.Value;
				}
				return retVal;
			}
			set
			{
				var modelElement = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsOverlapping");
				if (modelElement == null)
				{
					modelElement = new IDomainElementProperty();
					modelElement.PropertyName = "IsOverlapping";
					modelElement.DomainElement = Instance;
					modelElement.ValueAsBool = value;
					EntityUpdated("IsOverlapping");
					Instance.Touch();
				}
				else if (modelElement.ValueAsBool != value)
				{
					modelElement.ValueAsBool = value;
					EntityUpdated("IsOverlapping");
					Instance.Touch();
				}
			}
		}

		#endregion Domain element properties
		#region Wrapper properties as domain element properties

		/// <summary>
		/// Gets and sets owner block of model element <c>GeneralisationSet</c>.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
		public virtual Block Block
		{
			get
			{
				if (Instance == null)
				{
					return null;
				}
				// A new Block wrapper is built on each read, and only when the parent's
				// SubtypeName is the Block type name. A parent of any other subtype also yields
				// null, so null does not prove the element has no parent.
				IDomainElement val = Instance.GetParentAs<IDomainElement>();
				if (val != null && (val.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block"))
				{
					return new Block(RiaSession, val);
				}
				return null;
			}
			set
			{
				if (Instance == null)
				{
					return;
				}
				// Null clears the parent. Otherwise the parent is assigned only when it differs by
				// Equals. This setter calls neither EntityUpdated nor Touch.
				if (value == null)
				{
					Instance.Parent = null;
				}
				else if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
				{
					Instance.Parent = value.Instance;
				}
			}
		} // property Block

		/// <summary>
		/// Gets SubBlocks of model element <c>GeneralisationSet</c>.
		/// </summary>
		[Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship")]
		public virtual IList<GeneralisationRelationship> SubBlocks
		{
			get
			{
				IList<GeneralisationRelationship> result = new List<GeneralisationRelationship>();
				if (Instance == null)
				{
					return result;
				}
				// Keeps only clients that are IDomainDependency with the
				// GeneralisationRelationship subtype, wrapping each one. The list is new on every
				// read, so adding to or removing from it does not change the model.
				foreach (IDomainDependency val in Instance.Clients.OfType<IDomainDependency>().Where(p => (p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship")))
				{
					result.Add(new GeneralisationRelationship(RiaSession, val));
				}
				return result;
			}
		} // ref coll property SubBlocks

		/// <summary>
		/// Gets Generalisation Set Nodes of model element <c>GeneralisationSet</c>.
		/// </summary>
		[Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationSetNode")]
		public virtual IList<GeneralisationSetNode> GeneralisationSetNodes
		{
			get
			{
				IList<GeneralisationSetNode> result = new List<GeneralisationSetNode>();
				if (Instance == null)
				{
					return result;
				}
				// Same approach over DiagramElements: only IAbstractDiagramNode items with the
				// GeneralisationSetNode subtype are wrapped, each into a fresh list.
				foreach (IAbstractDiagramNode val in Instance.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => (p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationSetNode")))
				{
					result.Add(new GeneralisationSetNode(RiaSession, val));
				}
				return result;
			}
		} // ref coll property GeneralisationSetNodes

		/// <summary>
		/// Gets and sets Description of model element <c>GeneralisationSet</c>.
		/// </summary>
		[DomainElementProperty()]
		[LargeTextFormat("RTF")]
		public string Description
		{
			get
			{
				var retVal = "";
				// Returns "" rather than null when the record is missing or its RTF value is null.
				var modelElement = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
				if (modelElement != null && modelElement.ValueAsRtf != null)
				{
					retVal = modelElement.ValueAsRtf;
				}
				return retVal;
			}
			set
			{
				var modelElement = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
				if (modelElement == null)
				{
					modelElement = new IDomainElementProperty();
					modelElement.PropertyName = "Description";
					modelElement.DomainElement = Instance;
					modelElement.ValueAsRtf = value;
					EntityUpdated("Description");
					Instance.Touch();
				}
				else if (modelElement.ValueAsRtf != value)
				{
					modelElement.ValueAsRtf = value;
					EntityUpdated("Description");
					Instance.Touch();
				}
			}
		} // property Description

		#endregion Wrapper properties as domain element properties

		#region Event methods

		public override void EntityUpdated(string propertyName)
		{
			// Passes the changed property name to every registered update handler; nothing happens
			// when none is registered.
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		/// <summary>
		/// The combined delegate is invoked directly, so an exception from one handler stops the
		/// handlers after it.
		/// </summary>
		public static Action<RiaSession, GeneralisationSet, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(RiaSession, this);
			}
		}

		public static Action<RiaSession, GeneralisationSet> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, GeneralisationSet, string> validationMethod)
		{
			// Delegate.Combine treats a null current value as empty. Delegate.Remove leaves the
			// list unchanged for an unregistered delegate and returns null once the last one is
			// removed, after which Validate returns an empty string.
			ValidationMethod = (Func<RiaSession, GeneralisationSet, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, GeneralisationSet, string> validationMethod)
		{
			ValidationMethod = (Func<RiaSession, GeneralisationSet, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, GeneralisationSet, string> updatedMethod)
		{
			// Registering the same handler twice adds it twice, so it runs twice per update until
			// it is removed twice.
			UpdatedMethod = (Action<RiaSession, GeneralisationSet, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, GeneralisationSet, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, GeneralisationSet, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public override void EntitySaved()
		{
			// Handlers receive the wrapper, so they can read the saved element through Instance
			// and the session through their first argument.
			if (SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}

		public static Action<RiaSession, GeneralisationSet> SavedMethod
		{
			get { return _savedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static void AddSavedMethod(Action<RiaSession, GeneralisationSet> savedMethod)
		{
			SavedMethod = (Action<RiaSession, GeneralisationSet>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, GeneralisationSet> savedMethod)
		{
			SavedMethod = (Action<RiaSession, GeneralisationSet>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, GeneralisationSet> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, GeneralisationSet>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, GeneralisationSet> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, GeneralisationSet>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Same static, atomically assigned, multicast pattern as the other hooks, for
		/// lifecycle-state changes.
		/// </summary>
		public static Action<RiaSession, GeneralisationSet> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, GeneralisationSet> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, GeneralisationSet>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, GeneralisationSet> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, GeneralisationSet>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}

		/// <summary>
		/// Calls the same update handlers as EntityUpdated, with the given property name.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		#endregion Event methods

		#region Query methods

		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		public string DescriptionAsPlainText
		{
			get {
				var domainElement = Instance;
				// Returns null when no instance is set, unlike Description, which returns "" when
				// no text is stored.
				return domainElement == null ? null : domainElement.GetDomainPropertyValueAsPlainText("Description"); }
		}

		#endregion Query methods
	} // class GeneralisationSet
} // namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
