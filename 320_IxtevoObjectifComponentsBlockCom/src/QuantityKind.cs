namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Threading;
	using System.Xml.Linq;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.RiaFramework.RiaServices;
	using ExtensionAttributes = Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

	/// <summary>
	/// QuantityKind is a DomainEntityWrapper for the ModelElement labeled 'QuantityKind'.
	/// The DomainEntityWrapper is intended to be used by C# logic functions code.
	/// It contains a set of typed C# properties to ease the suage of the DomainElement from C# code.
	/// </summary>
	[DomainEntityWrapper(typeof(IDomainElement))]
	[AllowedCopyMoveAction(Ixtevo.RiaFramework.RiaEntityAttributes.CopyMoveAction.CopyAndMove, false)]
	public class QuantityKind : AbstractDomainEntityWrapper
	{
		private static Func<RiaSession, QuantityKind, string> _validationMethod;
		private static Action<RiaSession, QuantityKind, string> _updatedMethod;
		private static Action<RiaSession, QuantityKind> _deletedMethod;
		private static Action<RiaSession, QuantityKind> _savedMethod;
		private static Action<RiaSession, QuantityKind> _entityLifecycleUpdatedMethod;

		/// <summary>
		/// RiaSession variable
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// The instance represented by this DomainEntityWrapper.
		/// </summary>
		public IDomainElement Instance { get; private set; }

		///<inheritdoc/>
		public override object GetInstance()
		{
			return Instance;
		}

		///<inheritdoc/>
		public override Boolean IsEntityTransient
		{
			get { return Instance.IsEntityTransient; }
		}

		///<inheritdoc/>
		public override Boolean IsEntityPersistent
		{
			get { return Instance.IsEntityPersistent; }
		}

		///<inheritdoc/>
		public override Boolean IsEntityDeleted
		{
			get { return Instance.IsEntityDeleted; }
		}

		/// <summary>
		/// Id assigned to the entity
		/// </summary>
		[DomainElementInstanceProperty]
		public Int64 Id
		{
			get		{
				// Id and Version return 0 when there is no instance. The other members dereference
				// Instance without a check.
				return Instance != null ? Instance.Id : 0;
			}
		}

		/// <summary>
		/// Version of the entity
		/// </summary>
		[DomainElementInstanceProperty]
				public Int64 Version
		{
			get		{
				return Instance != null ? Instance.Version : 0;
			}
		}

		/// <summary>
		/// The Name of the DomainElement
		/// </summary>
		[DomainElementInstanceProperty]
		public String Name
		{
			get
			{
				return Instance.Name;
			}
			set
			{
				Instance.Name = value;
			}
		}

		/// <summary>
		/// The StereoType of the DomainElement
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

		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get { return Instance.AllProperties; }
		}

		/// <summary>
		/// Adds item to AllProperties.
		/// </summary>
		public void AddItemToAllProperties(IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}

		/// <summary>
		/// Removes item from AllProperties.
		/// </summary>
		public void RemoveItemFromAllProperties(IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}

		/// <summary>
		/// Entity constructor, used to wrap an existing Entity instance.
		/// If instance is null, an ArgumentNullException will be thrown.
		/// </summary>
		/// <param name ="session">The RiaSession in which the operation is performed.</param>
		/// <param name ="instance">The entity instance which should be wrapped.</param>
		public QuantityKind(RiaSession session, IDomainElement instance)
		{
			if (session == null)
			{
				throw new System.ArgumentNullException("session");
			}
			if (instance == null)
			{
				throw new System.ArgumentNullException("instance");
			}
			RiaSession = session;
			// The element is stored unproxied, so Instance always refers to the underlying entity
			// and not to any proxy passed in.
			Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
		}

		/// <summary>
		/// Creates a new Entity instance.
		/// If session is null, an ArgumentNullException will be thrown.
		/// </summary>
		/// <param name ="session">The RiaSession in which the operation is performed.</param>
		public QuantityKind(RiaSession session)
		{
			if (session == null)
			{
				throw new System.ArgumentNullException("session");
			}
			RiaSession = session;
			// A new element is recognised as a QuantityKind only through this SubtypeName. The
			// string must match the type name used by the subset filters and reference lookups.
			Instance = new IDomainElement();
			Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKind";
		}

			/// <summary>
		/// Property Description value.
		/// Symbol of the QuantityKind
		/// </summary>
		[DomainElementProperty()]
		public string Symbol
		{
			get
			{
				// A missing row and a null stored value both read back as an empty string, never
				// null.
				var result = "";
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Symbol");
				if (prop != null && prop.ValueAsString != null)
				{
					result = prop.ValueAsString;
				}
				return result;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Symbol");
				// With no stored "Symbol" row yet, a new property row is created with Instance as
				// its DomainElement and the value already set. Listeners are notified even when
				// the value is null.
				if (prop == null)
				{
					prop = new IDomainElementProperty { PropertyName = "Symbol", DomainElement = Instance, ValueAsString = value };
					// The updated callbacks run before Touch, so a handler sees the new value
					// while the entity is not yet marked as changed.
					EntityUpdated("Symbol");
					Instance.Touch();
				}
				else if (prop.ValueAsString != value)
				{
					prop.ValueAsString = value;
					EntityUpdated("Symbol");
					Instance.Touch();
				}
			}
		}

		[Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKindNode")]
		public virtual IList<QuantityKindNode> QuantityKindNode
		{
			get
			{
				// Each read returns a new list, so adding to it or removing from it changes
				// nothing in the model.
				IList<QuantityKindNode> result = new List<QuantityKindNode>();
				if (Instance == null)
				{
					return result;
				}
				// Only diagram nodes whose SubtypeName equals the QuantityKindNode type name are
				// included. A fresh wrapper is built for each match on every read, so the returned
				// list is a snapshot.
				foreach (IAbstractDiagramNode subset in Instance.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKindNode"))
				{
					result.Add(new QuantityKindNode(RiaSession, subset));
				}
				return result;
			}
		}

		[Subsets(typeof(IElement), "Owner")]

				public virtual IPackage Package
		{
			get
			{
			if (Instance == null)
			{
				return null;
			}
				// Yields whatever GetParentAs gives when the owner is not an IPackage. Package and
				// ParentAsPattern share the same Parent slot.
				return Instance.GetParentAs<IPackage>();
		}
		set
		{
			if (Instance == null)
			{
				return;
			}
			// Passing null detaches the element from any owner, even one that is a Pattern rather
			// than a package.
			if (value == null)
			{
				Instance.Parent = null;
			}
			else if (Instance.Parent == null || !Instance.Parent.Equals(value))
			{
				Instance.Parent = value;
			}
		}
		}

				/// <summary>
		/// Find elements that reference this element via a CSharpWrapper for 'QuantityKindProperty'.
		/// </summary>
		public virtual IList<QuantityKindProperty> QuantityKindProperties 
		{ 
			get
			{
				IList<QuantityKindProperty> result = new List<QuantityKindProperty>();
				if (Instance == null)
				{
					return result;
				}
				// Elements are found by reverse lookup of those referencing this one with the
				// QuantityKindProperty subtype, and the lookup runs again on every read.
				foreach (var domainElement in Instance.GetReferencingDomainElements("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKindProperty", this.RiaSession))
				{
					result.Add(new QuantityKindProperty(this.RiaSession, domainElement));
				}
				return result;
			}
		}

		///<inheritdoc/>
		public override string Validate()
		{
			if (ValidationMethod != null)
			{
				var message = String.Empty;
				// Each registered validator is invoked on its own instead of through the combined
				// delegate, because invoking a multicast Func returns only the last handler's
				// result.
				foreach (Func<RiaSession, QuantityKind, string> methodOrConstructor in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, QuantityKind, string>>())
				{
					var validationMessage = methodOrConstructor.Invoke(this.RiaSession, this);
					// Empty messages add no separator, so handlers returning "A", "" and "B" yield
					// "A", a newline, then "B". A handler returning null appends nothing and
					// leaves the result unchanged.
					message += (String.IsNullOrEmpty(message) || String.IsNullOrEmpty(validationMessage) ? "" : Environment.NewLine) + validationMessage;
				}
				return message;
			}
			return String.Empty;
		}

				/// <summary>
		/// ValidationMethod.
		/// </summary>
		public static Func<RiaSession, QuantityKind, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Interlocked.Exchange publishes the new delegate as a whole reference, so a reader
			// sees either the old or the new invocation list and never a partly built one.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

				/// <summary>
		/// Find elements that reference this element via a CSharpWrapper for 'Unit'.
		/// </summary>
		public virtual IList<Unit> Units 
		{ 
			get
			{
				IList<Unit> result = new List<Unit>();
				if (Instance == null)
				{
					return result;
				}
				// Units are found the same way, by reverse lookup of referencing elements of the
				// Unit subtype, repeated on each read.
				foreach (var domainElement in Instance.GetReferencingDomainElements("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Unit", this.RiaSession))
				{
					result.Add(new Unit(this.RiaSession, domainElement));
				}
				return result;
			}
		}

		/// <summary>
		/// Property Description value.
		/// Describes what the unit is used for
		/// </summary>
		[DomainElementProperty(), LargeTextFormat("RTF")]
		public string Description
		{
			get
			{
				var result = "";
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
				// The description is kept in the RTF slot of the property row. Plain text is read
				// through DescriptionAsPlainText.
				if (prop != null && prop.ValueAsRtf != null)
				{
					result = prop.ValueAsRtf;
				}
				return result;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
				if (prop == null)
				{
					// Same create-or-compare rule as Symbol, applied to the RTF value of the
					// "Description" row.
					prop = new IDomainElementProperty { PropertyName = "Description", DomainElement = Instance, ValueAsRtf = value };
					EntityUpdated("Description");
					Instance.Touch();
				}
				else if (prop.ValueAsRtf != value)
				{
					prop.ValueAsRtf = value;
					EntityUpdated("Description");
					Instance.Touch();
				}
			}
		}

	///<inheritdoc/>
		public override void EntityUpdated(String propertyName)
		{
			// The delegate is read twice here, so a handler removed on another thread between the
			// check and the call can leave a null reference at the call.
			if (UpdatedMethod != null)
			{
				UpdatedMethod.Invoke(this.RiaSession, this, propertyName);
			}
		}
				/// <summary>
		/// UpdatedMethod.
		/// </summary>
		public static Action<RiaSession, QuantityKind, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		///<inheritdoc/>
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod.Invoke(this.RiaSession, this);
			}
		}

				/// <summary>
		/// DeletedMethod.
		/// </summary>
		public static Action<RiaSession, QuantityKind> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		/// <summary>
		/// Register a method for validating the instance. The method gets RiaSession and the instance, returning a validation message.
		/// </summary>
		/// <param name="validationMethod">The validation method/constructor.</param>
		public static void AddValidationMethod(Func<RiaSession, QuantityKind, string> validationMethod)
		{
			// Delegate.Combine followed by the Interlocked.Exchange in the setter is a
			// read-then-write, not one atomic step. Two registrations racing on separate threads
			// can lose one of the handlers.
			ValidationMethod = (Func<RiaSession, QuantityKind, string>) Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Unregister a method for validating the instance. The method gets RiaSession and the instance, returning a validation message.
		/// </summary>
		/// <param name="validationMethod">The validation method/constructor.</param>
		public static void RemoveValidationMethod(Func<RiaSession, QuantityKind, string> validationMethod)
		{
			// Delegate.Remove takes off the last matching occurrence only, so a handler added
			// twice stays registered once. Removing the final handler leaves the field null, which
			// the invoke sites test for.
			ValidationMethod = (Func<RiaSession, QuantityKind, string>) Delegate.Remove(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Register a method becoming invoked as soon as the instance gets updated (i.e., its property gets changed). The method gets a RiaSession, the instance and the name of the changed property.
		/// </summary>
		/// <param name="updatedMethod">The updated method/constructor.</param>
		public static void AddUpdatedMethod(Action<RiaSession, QuantityKind, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, QuantityKind, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Unregister a method becoming invoked as soon as the instance gets updated (i.e., its property gets changed). The method gets a RiaSession, the instance and the name of the changed property.
		/// </summary>
		/// <param name="updatedMethod">The updated method/constructor.</param>
		public static void RemoveUpdatedMethod(Action<RiaSession, QuantityKind, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, QuantityKind, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		///<inheritdoc/>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod.Invoke(this.RiaSession, this);
			}
		}

				/// <summary>
		/// SavedMethod.
		/// </summary>
		public static Action<RiaSession, QuantityKind> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		/// <summary>
		/// Register a method becoming invoked as soon the instance got saved. The method gets a RiaSession and the instance.
		/// </summary>
		/// <param name="savedMethod">The saved method/constructor.</param>
		public static void AddSavedMethod(Action<RiaSession, QuantityKind> savedMethod)
		{
			SavedMethod = (Action<RiaSession, QuantityKind>) Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Unregister a method becoming invoked as soon the instance got saved. The method gets a RiaSession and the instance.
		/// </summary>
		/// <param name="savedMethod">The saved method/constructor.</param>
		public static void RemoveSavedMethod(Action<RiaSession, QuantityKind> savedMethod)
		{
			SavedMethod = (Action<RiaSession, QuantityKind>) Delegate.Remove(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Register a method becoming invoked as soon the instance got deleted. The method gets a RiaSession and the instance.
		/// </summary>
		/// <param name="deletedMethod">The deleted method/constructor.</param>
		public static void AddDeletedMethod(Action<RiaSession, QuantityKind> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, QuantityKind>) Delegate.Combine(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Unregister a method becoming invoked as soon the instance got deleted. The method gets a RiaSession and the instance.
		/// </summary>
		/// <param name="deletedMethod">The deleted method/constructor.</param>
		public static void RemoveDeletedMethod(Action<RiaSession, QuantityKind> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, QuantityKind>) Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// EntityLifecycleUpdated.
		/// </summary>
				public static Action<RiaSession, QuantityKind> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		/// <summary>
		/// Register a method becoming invoked as soon the lifecycle of the instance got updated. The method gets a RiaSession and the instance.
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">The lifecycle updated method/constructor.</param>
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, QuantityKind> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, QuantityKind>) Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Unregister a method becoming invoked as soon the lifecycle of the instance got updated. The method gets a RiaSession and the instance.
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">The lifecycle updated method/constructor.</param>
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, QuantityKind> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, QuantityKind>) Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		///<inheritdoc/>
		public override void EntityLifecycleUpdated() 
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod.Invoke(this.RiaSession, this);
			}		
		}

		/// <inheritdoc/>
		public override void InvokeUpdatedMethods(String propertyName)
		{
			// The null-conditional operator reads UpdatedMethod once, so this path cannot see the
			// delegate turn null between check and call.
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}

		[Subsets(typeof(IElement), "Owner")]

				public virtual Pattern ParentAsPattern
		{
			get
			{
			if (Instance == null)
			{
				return null;
			}
				return Instance.GetParentAs<Pattern>();
		}
		set
		{
			if (Instance == null)
			{
				return;
			}
			if (value == null)
			{
				Instance.Parent = null;
			}
			else if (Instance.Parent == null || !Instance.Parent.Equals(value))
			{
				Instance.Parent = value;
			}
		}
		}

		/// <summary>
		/// Instance's description (property 'Description') converted to plain text.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
				public String DescriptionAsPlainText
		{
			get
			{
				IDomainElement instance = this.Instance;
				// Yields null for a missing instance, unlike Symbol and Description, which return
				// an empty string.
				return (instance is null)
				? null
				: instance.GetDomainPropertyValueAsPlainText("Description");
			}
		}
	}
}
