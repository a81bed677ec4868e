/*
 * Wraps a generic IDomainElement entity so it can be used as a typed SystemContextElement. Scalar
 * business values (Description, IsNotWithinContext, Photo) live as IDomainElementProperty rows
 * found by their PropertyName. The collection properties filter the element's generic relation
 * lists by SubtypeName and wrap each match in its own wrapper type. Setters that change a value
 * call EntityUpdated before Touch. Lifecycle hooks (validate, update, delete, save, lifecycle
 * change) go to static multicast delegates that every instance in every session shares; handlers
 * are registered through the Add/Remove methods, and the session is passed in on each call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.ComponentModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
	[DomainEntityWrapper(typeof(IDomainElement)), AllowedCopyMoveAction(CopyMoveAction.CopyAndMove, false)]
	public class SystemContextElement : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Same string the session-only constructor writes into SubtypeName, which is the value
		/// SubtypeName filters like the collection getters below compare against.
		/// </summary>
		public const string FullName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement";

		/// <summary>
		/// Static backing fields shared by all instances; they change only through the private
		/// property setters that the Add/Remove methods call.
		/// </summary>
		private static Func<RiaSession, SystemContextElement, string> _validationMethod;
		private static Action<RiaSession, SystemContextElement, string> _updatedMethod;
		private static Action<RiaSession, SystemContextElement> _deletedMethod;
		private static Action<RiaSession, SystemContextElement> _savedMethod;
		private static Action<RiaSession, SystemContextElement> _entityLifecycleUpdatedMethod;

		protected RiaSession RiaSession { get; private set; }
		public IDomainElement Instance { get; private set; }
		public override Object GetInstance()
		{
			return Instance;
		}

		#region Entity life cycle properties

		public override Boolean IsEntityTransient
		{
			get { return Instance.IsEntityTransient; }
		}
		public override Boolean IsEntityPersistent
		{
			get { return Instance.IsEntityPersistent; }
		}
		public override Boolean IsEntityDeleted
		{
			get { return Instance.IsEntityDeleted; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Stores the value returned by EntityService.UnproxyEntity rather than the argument
		/// itself, so Instance may be a different object from the one passed in.
		/// </summary>
		public SystemContextElement(RiaSession session, IDomainElement instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
		}

		/// <summary>
		/// Creates a fresh entity and tags it with this wrapper's subtype name, so subtype
		/// filtering finds it as a SystemContextElement.
		/// </summary>
		public SystemContextElement(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			Instance = new IDomainElement();
			Instance.SubtypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement";
		}
		#endregion

		#region IIdentifiable properties

		[DomainElementInstanceProperty]
		public Int64 Id
		{
			// Falls back to 0 when Instance is null, so no NullReferenceException is thrown.
			get { return ((Instance != null) ? Instance.Id : 0); }
		}
		[DomainElementInstanceProperty]
		public Int64 Version
		{
			get { return ((Instance != null) ? Instance.Version : 0); }
		}
		#endregion

		#region Validation

		/// <summary>
		/// The handling method for entity property validation.
		/// </summary>
		/// <returns>Returns the validation text.</returns>
		public override string Validate()
		{
			// Walks the invocation list because invoking a multicast Func directly returns only
			// the last handler's string. A newline goes in only when the text so far is non-empty:
			// handlers returning "A" then "B" give "A", newline, "B"; "" then "B" gives "B"; "A"
			// then "" gives "A" followed by a trailing newline.
			if (ValidationMethod != null)
			{
				string result = string.Empty;
				foreach (Func<RiaSession, SystemContextElement, string> method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, SystemContextElement, string>>())
				{
					result += (String.IsNullOrEmpty(result) ? "" : Environment.NewLine) + method(RiaSession, this);
				}
				return result;
			}
			return string.Empty;
		}

		/// <summary>
		/// The validation method delegate.
		/// </summary>
		public static Func<RiaSession, SystemContextElement, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The setter is private, so the delegate changes only through AddValidationMethod and
			// RemoveValidationMethod; Interlocked.Exchange swaps the reference atomically.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		#endregion

		#region IElement properties

		/// <summary>
		/// The name of this IElement.
		/// </summary>		
		[DomainElementInstanceProperty]
		public String Name
		{
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}

		/// <summary>
		/// The stereotype of the underlying IElement.
		/// </summary>		
		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}

		/// <summary>
		/// Returns a read only collection of all properties.
		/// </summary>		
		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get { return Instance.AllProperties; }
		}
		public void AddItemToAllProperties(IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}
		public void RemoveItemFromAllProperties(IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}

		#endregion

		#region Business Properties
		/// <summary>
		/// The Description of this SystemContextElement.
		/// </summary>
		[DomainElementProperty, LargeTextFormat("RTF")]
		public String Description
		{
			get
			{
				String result = "";
				// Uses the first row named "Description" and returns an empty string, never null,
				// when there is no row or its RTF value is null.
				var elementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
				if ((elementProperty != null) && (elementProperty.ValueAsRtf != null))
				{
					result = elementProperty.ValueAsRtf;
				}
				return result;
			}
			set
			{
				var elementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
				if (elementProperty == null)
				{
					// The new row is tied to this element here only through its DomainElement
					// reference; the value is set before EntityUpdated runs, so handlers already
					// see the new text.
					elementProperty = new IDomainElementProperty();
					elementProperty.PropertyName = "Description";
					elementProperty.DomainElement = Instance;
					elementProperty.ValueAsRtf = value;
					EntityUpdated("Description");
					Instance.Touch();
				}
				else
				{
					// Skips EntityUpdated and Touch when the string is equal by value, so
					// assigning the same text fires no update handlers.
					if (elementProperty.ValueAsRtf != value)
					{
						elementProperty.ValueAsRtf = value;
						EntityUpdated("Description");
						Instance.Touch();
					}
				}
			}
		}
		/// <summary>
		/// Whether this SystemContextElement lies outside the context.
		/// </summary>
		[DomainElementProperty]
		public bool IsNotWithinContext
		{
			get
			{
				// Reads as false when there is no row or the stored nullable ValueAsBool is null.
				bool result = false;
				var elementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsNotWithinContext");
				if (elementProperty != null)
				{
					if (elementProperty.ValueAsBool != null)
					{
						result = elementProperty.ValueAsBool.Value;
					}
				}
				return result;
			}
			set
			{
				var elementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsNotWithinContext");
				if (elementProperty == null)
				{
					elementProperty = new IDomainElementProperty();
					elementProperty.PropertyName = "IsNotWithinContext";
					elementProperty.DomainElement = Instance;
					elementProperty.ValueAsBool = value;
					EntityUpdated("IsNotWithinContext");
					Instance.Touch();
				}
				else
				{
					// Lifted comparison of bool? with bool: a stored null differs from both true
					// and false, so the first assignment over a null value always writes and fires
					// EntityUpdated.
					if (elementProperty.ValueAsBool != value)
					{
						elementProperty.ValueAsBool = value;
						EntityUpdated("IsNotWithinContext");
						Instance.Touch();
					}
				}
			}
		}
		/// <summary>
		/// The Photo of this SystemContextElement.
		/// </summary>
		[DomainElementProperty, ByteArrayFormat("Image")]
		public Byte[] Photo
		{
			get
			{
				Byte[] result = null;
				var elementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Photo");
				// Returns null when there is no row or no stored bytes; the array itself is
				// returned, not a copy made here.
				if ((elementProperty != null) && (elementProperty.ValueAsByteArray != null))
				{
					result = elementProperty.ValueAsByteArray;
				}
				return result;
			}
			set
			{
				var elementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Photo");
				if (elementProperty == null)
				{
					elementProperty = new IDomainElementProperty();
					elementProperty.PropertyName = "Photo";
					elementProperty.DomainElement = Instance;
					elementProperty.ValueAsByteArray = value;
					EntityUpdated("Photo");
					Instance.Touch();
				}
				else
				{
					// Arrays are compared by reference, so a new array with identical bytes still
					// counts as a change and fires EntityUpdated and Touch.
					if (elementProperty.ValueAsByteArray != value)
					{
						elementProperty.ValueAsByteArray = value;
						EntityUpdated("Photo");
						Instance.Touch();
					}
				}
			}
		}
		/// <summary>
		/// The SystemContextElementNodes of this SystemContextElement.
		/// </summary>
		[Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElementNode")]
		public virtual IList<SystemContextElementNode> SystemContextElementNodes
		{
			get
			{
				// Builds a new list on each get, so adding to or removing from it does not change
				// the entity, and every call creates new wrapper objects.
				IList<SystemContextElementNode> result = new List<SystemContextElementNode>();
				if (Instance == null) return result;

					// Keeps only diagram elements that are IAbstractDiagramNode and carry the
					// SystemContextElementNode subtype name; other diagram elements are left out.
					foreach (var element in Instance.DiagramElements.OfType<IAbstractDiagramNode>()
						.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElementNode"))
					{
						result.Add(new SystemContextElementNode(RiaSession, element));
					}

				return result;
			}
		}
		/// <summary>
		/// The Parent of this SystemContextElement.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual IPackage Parent
		{
			get
			{
				if (Instance == null)
					return null;

				// Returns whatever GetParentAs yields for IPackage, so callers must handle null.
				return Instance.GetParentAs<IPackage>();
			}
			set
			{
				if (Instance == null) return;
				if (value == null)
				{
					Instance.Parent = null;
				}
				else
				{
					// Assigns only when the current parent is null or not Equals to the new value,
					// so setting the same parent again does not write Parent.
					if (Instance.Parent == null || !Instance.Parent.Equals(value))
					{
						Instance.Parent = value;
					}
				}
			}
		}
		/// <summary>
		/// The ContextRelationships of this SystemContextElement.
		/// </summary>
		[Subsets(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRelationship")]
		public virtual IList<ContextElementRelationship> ContextRelationships
		{
			get
			{
				IList<ContextElementRelationship> result = new List<ContextElementRelationship>();
				if (Instance == null) return result;

					// Draws on Servers, while ChildContextElementRelationships draws on
					// Dependencies; both keep only ContextElementRelationship-tagged
					// IDomainDependency items.
					foreach (var element in Instance.Servers.OfType<IDomainDependency>()
						.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRelationship"))
					{
						result.Add(new ContextElementRelationship(RiaSession, element));
					}

				return result;
			}
		}
		/// <summary>
		/// The ContextElementRuleApplications of this SystemContextElement.
		/// </summary>
		[Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRuleApplication")]
		public virtual IList<ContextElementRuleApplication> ContextElementRuleApplications
		{
			get
			{
				IList<ContextElementRuleApplication> result = new List<ContextElementRuleApplication>();
				if (Instance == null) return result;

					// Draws on Clients and keeps only IDomainDependency items tagged as
					// ContextElementRuleApplication.
					foreach (var element in Instance.Clients.OfType<IDomainDependency>()
						.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRuleApplication"))
					{
						result.Add(new ContextElementRuleApplication(RiaSession, element));
					}

				return result;
			}
		}

		#endregion

		#region EntityUpdated
		/// <summary>
		/// Runs every registered update handler in registration order with the property name; when
		/// none are registered, nothing happens.
		/// </summary>
		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}
		/// <summary>
		/// The ChildContextElementRelationships of this SystemContextElement.
		/// </summary>
		[Subsets(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRelationship")]
		public virtual IList<ContextElementRelationship> ChildContextElementRelationships
		{
			get
			{
				IList<ContextElementRelationship> result = new List<ContextElementRelationship>();
				if (Instance == null) return result;

					// Same filter and wrapping as ContextRelationships, applied to Dependencies
					// instead of Servers.
					foreach (var element in Instance.Dependencies.OfType<IDomainDependency>()
						.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRelationship"))
					{
						result.Add(new ContextElementRelationship(RiaSession, element));
					}

				return result;
			}
		}

		/// <summary>
		/// The handling method for entity property updates..
		/// </summary>
		public static Action<RiaSession, SystemContextElement, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			// Private setter; the Add/Remove methods below are the only callers that change it.
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}
		#endregion

		#region EntityDeleted

		/// <summary>
		/// Forwards deletion to all handlers registered through AddDeletedMethod; nothing happens
		/// when none are registered.
		/// </summary>
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(RiaSession, this);
			}
		}

		/// <summary>
		/// The handling method for entity deletion.
		/// </summary>
		public static Action<RiaSession, SystemContextElement> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}
		#endregion

		/// <summary>
		/// Adds the method to <see cref="ValidationMethod"/>.
		/// </summary>
		public static void AddValidationMethod(Func<RiaSession, SystemContextElement, string> validationMethod)
		{
			// Delegate.Combine treats a null side as empty, so the first registration simply
			// becomes the delegate. Registering the same method twice makes it run twice and
			// contribute two lines to Validate.
			ValidationMethod = (Func<RiaSession, SystemContextElement, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}
		/// <summary>
		/// Removes the method from <see cref="ValidationMethod"/>.
		/// </summary>
		public static void RemoveValidationMethod(Func<RiaSession, SystemContextElement, string> validationMethod)
		{
			// Delegate.Remove drops the last matching registration and leaves the delegate
			// unchanged when the method was never added; removing the only one sets it back to
			// null.
			ValidationMethod = (Func<RiaSession, SystemContextElement, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}
		/// <summary>
		/// Adds the method to <see cref="UpdatedMethod"/>.
		/// </summary>
		public static void AddUpdatedMethod(Action<RiaSession, SystemContextElement, string> updatedMethod)
		{
			// Every handler added here runs from both EntityUpdated and InvokeUpdatedMethods.
			UpdatedMethod = (Action<RiaSession,SystemContextElement, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		/// <summary>
		/// Removes the method from <see cref="UpdatedMethod"/>.
		/// </summary>
		public static void RemoveUpdatedMethod(Action<RiaSession, SystemContextElement, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession,SystemContextElement, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		#region EntitySaved

		/// <summary>
		/// Forwards save notification to all handlers registered through AddSavedMethod.
		/// </summary>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}

		/// <summary>
		/// The handling method for entity saving.
		/// </summary>
		public static Action<RiaSession, SystemContextElement> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}
		#endregion

		#region Callback methods

		/// <summary>
		/// Adds the method to <see cref="SavedMethod"/>.
		/// </summary>
		public static void AddSavedMethod(Action<RiaSession, SystemContextElement> savedMethod)
		{
			// Same Combine rules as AddValidationMethod: null-safe, and duplicates run once per
			// registration.
			SavedMethod = (Action<RiaSession,SystemContextElement>)Delegate.Combine(SavedMethod, savedMethod);
		}
		/// <summary>
		/// Removes the method from <see cref="SavedMethod"/>.
		/// </summary>
		public static void RemoveSavedMethod(Action<RiaSession, SystemContextElement> savedMethod)
		{
			SavedMethod = (Action<RiaSession,SystemContextElement>)Delegate.Remove(SavedMethod, savedMethod);
		}
		/// <summary>
		/// Adds the method to <see cref="DeletedMethod"/>.
		/// </summary>
		public static void AddDeletedMethod(Action<RiaSession, SystemContextElement> deletedMethod)
		{
			// Duplicate registrations of a delete handler each run on EntityDeleted.
			DeletedMethod = (Action<RiaSession,SystemContextElement>)Delegate.Combine(DeletedMethod, deletedMethod);
		}
		/// <summary>
		/// Removes the method from <see cref="DeletedMethod"/>.
		/// </summary>
		public static void RemoveDeletedMethod(Action<RiaSession, SystemContextElement> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession,SystemContextElement>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// The handling method delegate for entity life cycle updates.
		/// </summary>
		public static Action<RiaSession, SystemContextElement> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		/// <summary>
		/// Adds the method to <see cref="EntityLifecycleUpdatedMethod"/>.
		/// </summary>
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, SystemContextElement> entityLifecycleUpdatedMethod)
		{
			// Handlers added here run only from EntityLifecycleUpdated.
			EntityLifecycleUpdatedMethod = (Action<RiaSession,SystemContextElement>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Removes the method from <see cref="EntityLifecycleUpdatedMethod"/>.
		/// </summary>
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, SystemContextElement> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession,SystemContextElement>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Calls the lifecycle handlers only when at least one is registered.
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}

		/// <summary>
		/// Does the same as EntityUpdated, using the null-conditional operator instead of an
		/// explicit check.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}

		#endregion
		#region Redundant Navigation Properties
		/// <summary>
		/// The Pattern to which this SystemContextElement belongs to.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual Pattern ParentAsPattern
		{
			// Reads and writes the same Instance.Parent as Parent; GetParentAs<Pattern> returns
			// whatever it yields for that type, so setting either property replaces the parent
			// seen by the other.
			get
			{
				if (Instance == null)
					return null;

				return Instance.GetParentAs<Pattern>();
			}
			set
			{
				if (Instance == null) return;
				if (value == null)
				{
					Instance.Parent = null;
				}
				else
				{
					// Writes only when the parent actually changes by Equals, matching the Parent
					// setter.
					if (Instance.Parent == null || !Instance.Parent.Equals(value))
					{
						Instance.Parent = value;
					}
				}
			}
		}

		#endregion

		#region Parameterized Queries
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		public string DescriptionAsPlainText
		{
			get
			{
				var domainElement = Instance;
				// Returns null when Instance is null, whereas Description returns an empty string
				// when no value is stored.
				if (domainElement == null) return null;
				return domainElement.GetDomainPropertyValueAsPlainText("Description");
			}
		}

		#endregion
	}
}
