#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper
{
	using System.Linq;
	using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

	/// <summary>
	/// Wraps a domain entity of type 'GuidelineChapter'.
	/// </summary>
	[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapper(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))]
	[global::Ixtevo.RiaFramework.RiaServices.AccessScope.GuaranteedAcceessKind(global::Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
	public class GuidelineChapter : global::Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper
	{
		/// <summary>
		/// These callback lists are static, so they are shared by every GuidelineChapter in the
		/// process, whatever its session. Each callback receives the session and the wrapper so it
		/// can tell instances apart.
		/// </summary>
		private static System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter, string> _validationMethod;

		private static System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter, string> _updatedMethod;

		private static System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter> _savedMethod;

		private static System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter> _deletedMethod;

		/// <summary>
		/// The session for which this wrapper makes sense, where and how it participates in the current transaction.
		/// </summary>
		protected global::Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the directly wrapped runtime entity object whose properties or associations are accessed through this wrapper instance.
		/// </summary>
		public global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement Instance
		{
			get;
			private set;
		}

		/// <summary>
		/// Returns the wrapped instance
		/// </summary>
		public override object GetInstance()
		{
			return Instance;
		}

		/// <summary>
		/// Returns true, if the underlying entity is transient (has not yet been persisted)
		/// </summary>
		public override bool IsEntityTransient
		{
			get
			{
				return Instance.IsEntityTransient;
			}
		}

		/// <summary>
		/// Returns true, if the underlying entity is persistent
		/// </summary>
		public override bool IsEntityPersistent
		{
			get
			{
				return Instance.IsEntityPersistent;
			}
		}

		/// <summary>
		/// Returns true, if the underlying entity is marked as deleted
		/// </summary>
		public override bool IsEntityDeleted
		{
			get
			{
				return Instance.IsEntityDeleted;
			}
		}

		/// <summary>
		/// Gets the database-unique identifier for the wrapped domain entity instance.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty]
		public long Id
		{
			get
			{
				// Id and Version fall back to 0 when no instance is present, while the other
				// members dereference Instance directly.
				return Instance != null ? Instance.Id : 0L;
			}
		}

		/// <summary>
		/// Gets the version number of the wrapped domain entity instance. This number is incremented upon each succressful update.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty]
		public long Version
		{
			get
			{
				return Instance != null ? Instance.Version : 0L;
			}
		}

		/// <summary>
		/// Validates this entity. It is guaranteed that all declared instance properties have been set
		/// </summary>
		/// <returns>string.Empty if the entity is valid or an error string describing the problem</returns>
		public override string Validate()
		{
			// With no validator registered the entity counts as valid, and string.Empty is
			// returned.
			if (ValidationMethod != null)
			{
				string result = string.Empty;
				// GetInvocationList splits the multicast delegate into its individual validators.
				// Invoking the combined delegate directly would return only the last validator's
				// string and drop the others.
				foreach (System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter, string> method in ValidationMethod.GetInvocationList().Cast<System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter, string>>())
				{
					// The messages are joined with a line break between them.
					result += (string.IsNullOrEmpty(result) ? "" : System.Environment.NewLine) + method(RiaSession, this);
				}
				return result;
			}
			return string.Empty;
		}

		/// <summary>
		/// Optional, application provided method to do validation of this domain entity.
		/// </summary>
		public static System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				// Interlocked.Exchange makes the store of the new delegate atomic. The read of the
				// current value and the Combine or Remove in the Add and Remove methods are
				// separate steps, though, so two concurrent registrations can still overwrite each
				// other.
				System.Threading.Interlocked.Exchange<System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter, string>>(ref _validationMethod, value);
			}
		}

		/// <summary>
		/// Adds the specified functions as validators of this domain entity.
		/// </summary>
		public static void AddValidationMethod(System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter, string> validationMethod)
		{
			// Delegate.Combine with a null current value yields just the new delegate. Adding the
			// same method twice registers it twice, so it then runs twice per event.
			ValidationMethod = (System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Removes the specified validation methods
		/// </summary>
		public static void RemoveValidationMethod(System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter, string> validationMethod)
		{
			// Delegate.Remove takes out the last matching occurrence only. Removing a method that
			// was never added leaves the list unchanged, and removing the last one sets the
			// property back to null.
			ValidationMethod = (System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Called when a property of this domain entity has been updated; invokes the updated methods.
		/// </summary>
		/// <param name="propertyName">The name of the updated property.</param>
		public override void EntityUpdated(string propertyName)
		{
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}

		/// <summary>
		/// Optional, application provided method that is called when an instance of this domain entity has been updated.
		/// </summary>
		public static System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter, string> UpdatedMethod
		{
			get
			{
				return _updatedMethod;
			}
			private set
			{
				System.Threading.Interlocked.Exchange<System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter, string>>(ref _updatedMethod, value);
			}
		}

		/// <summary>
		/// Adds the specified functions as update callbacks for this domain entity.
		/// </summary>
		public static void AddUpdatedMethod(System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter, string> updatedMethod)
		{
			UpdatedMethod = (System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Removes the specified update methods
		/// </summary>
		public static void RemoveUpdatedMethod(System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter, string> updatedMethod)
		{
			UpdatedMethod = (System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Called by RiaServices after an instance of this domain entity wrapper has been persisted.
		/// </summary>
		public override void EntitySaved()
		{
			SavedMethod?.Invoke(RiaSession, this);
		}

		/// <summary>
		/// Optional, application provided method that is called after an instance of this domain entity has been persisted.
		/// </summary>
		public static System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter> SavedMethod
		{
			get
			{
				return _savedMethod;
			}
			private set
			{
				System.Threading.Interlocked.Exchange<System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter>>(ref _savedMethod, value);
			}
		}

		/// <summary>
		/// Adds the specified functions as saving callbacks for this domain entity.
		/// </summary>
		public static void AddSavedMethod(System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter> savedMethod)
		{
			SavedMethod = (System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter>)System.Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Removes the specified saving methods
		/// </summary>
		public static void RemoveSavedMethod(System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter> savedMethod)
		{
			SavedMethod = (System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter>)System.Delegate.Remove(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Called by RiaServices after an instance of this domain entity wrapper has been marked as deleted.
		/// </summary>
		public override void EntityDeleted()
		{
			DeletedMethod?.Invoke(RiaSession, this);
		}

		/// <summary>
		/// Optional, application provided method that is called after an instance of this domain entity has been marked as deleted.
		/// </summary>
		public static System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter> DeletedMethod
		{
			get
			{
				return _deletedMethod;
			}
			private set
			{
				System.Threading.Interlocked.Exchange<System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter>>(ref _deletedMethod, value);
			}
		}

		/// <summary>
		/// Adds the specified functions as deleting callbacks for this domain entity.
		/// </summary>
		public static void AddDeletedMethod(System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter> deletedMethod)
		{
			DeletedMethod = (System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter>)System.Delegate.Combine(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Removes the specified deleting methods
		/// </summary>
		public static void RemoveDeletedMethod(System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter> deletedMethod)
		{
			DeletedMethod = (System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter>)System.Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Gets or sets the optional name of the domain element. This property is used to describe the element to the user.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty]
		public string Name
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
		/// Gets or sets the stereotype property for this instance.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
		public global::Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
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
		/// Gets a readonly list of properties owned by this instance.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
		{
			get
			{
				return Instance.AllProperties;
			}
		}

		/// <summary>
		/// This method allows to add an item to the AllProperties readonly list.
		/// </summary>
		public void AddItemToAllProperties(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}

		/// <summary>
		/// This method allows to remove an item from the AllProperties readonly list.
		/// </summary>
		public void RemoveItemFromAllProperties(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}

		/// <summary>
		/// Allows to create a new instance of GuidelineChapter
		/// </summary>
		public GuidelineChapter(global::Ixtevo.RiaFramework.RiaServices.RiaSession session) : base()
		{
			// The session is required because every callback and every child wrapper created by
			// the association properties is handed this session.
			if (session == null)
			{
				throw new System.ArgumentNullException("session");
			}
			RiaSession = session;
			// A new chapter is a plain IDomainElement, distinguished only by its SubtypeName. The
			// FurtherLinks, ChildReferenceItems and Guideline lookups on other wrappers filter by
			// this exact string, so the text must match the full type name character for
			// character.
			Instance = new global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement();
			Instance.SubtypeName = "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter";
		}

		/// <summary>
		/// Allows to create a new wrapper instance for a pre-existent IDomainElement
		/// </summary>
		public GuidelineChapter(global::Ixtevo.RiaFramework.RiaServices.RiaSession session, global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instance)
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
			// The stored instance is the unproxied entity, so that Equals comparisons such as the
			// one in the Guideline setter work against the real object rather than a proxy.
			Instance = global::Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>(session, instance);
		}

		/// <summary>
		/// Gets or sets the value of the 'Position' property.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementProperty]
		public long Position
		{
			get
			{
				long result = 0;

				// The Position value is stored as a generic name/value property row. Both a
				// missing row and a row with a null long read as 0, so a stored 0 cannot be told
				// apart from an unset value.
				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Position");
				if (property != null)
				{
					if (property.ValueAsLong.HasValue)
					{
						result = property.ValueAsLong.Value;
					}
				}
				return result;
			}
			set
			{
				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Position");
				if (property == null)
				{
					// The first assignment always creates the property row and raises the update,
					// even when the value equals the default 0. Linking it to the element through
					// DomainElement is what attaches the new row.
					property = new global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
					property.PropertyName = "Position";
					property.DomainElement = Instance;
					property.ValueAsLong = value;
					// EntityUpdated runs the registered update callbacks before Touch marks the
					// instance changed. Callbacks therefore see the new value but a
					// not-yet-touched entity.
					EntityUpdated("Position");
					Instance.Touch();
				}
				else
				{
					// Writing an unchanged value neither notifies nor touches the entity, so
					// repeated assignments of the same value are no-ops.
					if (property.ValueAsLong != value)
					{
						property.ValueAsLong = value;
						EntityUpdated("Position");
						Instance.Touch();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the value of the 'Headline' property.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementProperty]
		public string Headline
		{
			get
			{
				// A missing row or a null string both read as "". Setting null is still stored as
				// null, so a read after setting null returns "" rather than null.
				string result = "";

				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Headline");
				if (property != null)
				{
					if (property.ValueAsString != null)
					{
						result = property.ValueAsString;
					}
				}
				return result;
			}
			set
			{
				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Headline");
				if (property == null)
				{
					property = new global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
					property.PropertyName = "Headline";
					property.DomainElement = Instance;
					property.ValueAsString = value;
					EntityUpdated("Headline");
					Instance.Touch();
				}
				else
				{
					// This is ordinal string comparison. Assigning "" to a row holding null counts
					// as a change and raises an update, even though both read back as "".
					if (property.ValueAsString != value)
					{
						property.ValueAsString = value;
						EntityUpdated("Headline");
						Instance.Touch();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the value of the 'Subheadline' property.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementProperty]
		public string Subheadline
		{
			get
			{
				string result = "";

				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Subheadline");
				if (property != null)
				{
					if (property.ValueAsString != null)
					{
						result = property.ValueAsString;
					}
				}
				return result;
			}
			set
			{
				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Subheadline");
				if (property == null)
				{
					property = new global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
					property.PropertyName = "Subheadline";
					property.DomainElement = Instance;
					property.ValueAsString = value;
					EntityUpdated("Subheadline");
					Instance.Touch();
				}
				else
				{
					if (property.ValueAsString != value)
					{
						property.ValueAsString = value;
						EntityUpdated("Subheadline");
						Instance.Touch();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the value of the 'Content' property.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementProperty]
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.LargeTextFormat("RTF")]
		public string Content
		{
			get
			{
				string result = "";

				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Content");
				if (property != null)
				{
					// Content is read from and written to ValueAsRtf rather than ValueAsString,
					// which matches the RTF large-text format declared on the property.
					if (property.ValueAsRtf != null)
					{
						result = property.ValueAsRtf;
					}
				}
				return result;
			}
			set
			{
				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Content");
				if (property == null)
				{
					property = new global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
					property.PropertyName = "Content";
					property.DomainElement = Instance;
					property.ValueAsRtf = value;
					EntityUpdated("Content");
					Instance.Touch();
				}
				else
				{
					if (property.ValueAsRtf != value)
					{
						property.ValueAsRtf = value;
						EntityUpdated("Content");
						Instance.Touch();
					}
				}
			}
		}

		/// <summary>
		/// Get all contained FurtherLinks via association ((Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)this.Instance).DomainElements(Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineLink)
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DomainElements", "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineLink")]
		public virtual System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineLink> FurtherLinks
		{
			get
			{
				var result = new System.Collections.Generic.List<global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineLink>();
				if (Instance == null)
				{
					return result;
				}
				// Only child elements whose SubtypeName names GuidelineLink are included, and
				// every read builds fresh wrappers in a new list. Adding to the returned list does
				// not change the association.
				foreach (var entity in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineLink"))
				{
					result.Add(new global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineLink(RiaSession, entity));
				}
				return result;
			}
		}

		/// <summary>
		/// Get all contained ChildReferenceItems via association ((Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)this.Instance).Dependencies(Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineReferenceItem)
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Dependencies", "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineReferenceItem")]
		public virtual System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineReferenceItem> ChildReferenceItems
		{
			get
			{
				var result = new System.Collections.Generic.List<global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineReferenceItem>();
				if (Instance == null)
				{
					return result;
				}
				// Dependencies may hold other kinds of entries, so OfType keeps only domain
				// dependencies before filtering by subtype.
				foreach (var entity in Instance.Dependencies.OfType<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineReferenceItem"))
				{
					result.Add(new global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineReferenceItem(RiaSession, entity));
				}
				return result;
			}
		}

		/// <summary>
		/// Get the container Guideline as a wrapper object, determined from association ((Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)this.Instance).Owner(Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.Guideline).
		/// This property returns null, if the parent of the instance is not a Guideline.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.Guideline")]
		public virtual global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.Guideline Guideline
		{
			get
			{
				if (Instance == null)
				{
					return null;
				}
				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement entity = Instance.GetParentAs<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>();
				// A parent that is not a Guideline yields null, just as having no parent does.
				if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.Guideline")
				{
					return new global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.Guideline(RiaSession, entity);
				}
				return null;
			}
			set
			{
				if (Instance == null)
				{
					return;
				}
				if (value == null)
				{
					// Assigning null detaches the chapter from any parent, including a parent that
					// is not a Guideline.
					Instance.Parent = null;
				}
				else
				{
					// The parent is reassigned only when it actually differs, which avoids a
					// redundant change. Unlike the value properties, this setter raises no update
					// callback and does not call Touch.
					if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
					{
						Instance.Parent = value.Instance;
					}
				}
			}
		}

		/// <summary>
		/// Get all contained ReferenceItems via association ((Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)this.Instance).Servers(Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineReferenceItem)
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Servers", "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineReferenceItem")]
		public virtual System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineReferenceItem> ReferenceItems
		{
			get
			{
				var result = new System.Collections.Generic.List<global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineReferenceItem>();
				if (Instance == null)
				{
					return result;
				}
				// This reads Servers, the opposite direction from ChildReferenceItems, which reads
				// Dependencies, so the two lists can differ for the same chapter.
				foreach (var entity in Instance.Servers.OfType<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineReferenceItem"))
				{
					result.Add(new global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineReferenceItem(RiaSession, entity));
				}
				return result;
			}
		}

		/// <summary>
		/// Lifecycle callbacks are kept separately from the saved, deleted and updated lists and
		/// fire only from EntityLifecycleUpdated.
		/// </summary>
		private static System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter> _entityLifecycleUpdatedMethod;

		/// <summary>
		/// Optional, application provided method that is called after the entity lifeCycleState of an instance of this domain entity has been updated.
		/// </summary>
		public static System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter> EntityLifecycleUpdatedMethod
		{
			get
			{
				return _entityLifecycleUpdatedMethod;
			}
			private set
			{
				System.Threading.Interlocked.Exchange<System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter>>(ref _entityLifecycleUpdatedMethod, value);
			}
		}

		/// <summary>
		/// Adds the specified functions as lifecycle callbacks for this domain entity.
		/// </summary>
		public static void AddEntityLifecycleUpdatedMethod(System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter>)System.Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Removes the specified lifecycle callbacks for this domain entity.
		/// </summary>
		public static void RemoveEntityLifecycleUpdatedMethod(System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter>)System.Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Called by RiaServices after the lifeCycleState of an instance of this domain entity wrapper has been updated.
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			EntityLifecycleUpdatedMethod?.Invoke(RiaSession, this);
		}

		/// <summary>
		/// Gets or sets the value of the 'ElementLinkLabel' property.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementProperty]
		public string ElementLinkLabel
		{
			get
			{
				string result = "";

				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ElementLinkLabel");
				if (property != null)
				{
					if (property.ValueAsString != null)
					{
						result = property.ValueAsString;
					}
				}
				return result;
			}
			set
			{
				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ElementLinkLabel");
				if (property == null)
				{
					property = new global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
					property.PropertyName = "ElementLinkLabel";
					property.DomainElement = Instance;
					property.ValueAsString = value;
					EntityUpdated("ElementLinkLabel");
					Instance.Touch();
				}
				else
				{
					if (property.ValueAsString != value)
					{
						property.ValueAsString = value;
						EntityUpdated("ElementLinkLabel");
						Instance.Touch();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the value of the 'LinkLabel' property.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementProperty]
		public string LinkLabel
		{
			get
			{
				string result = "";

				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "LinkLabel");
				if (property != null)
				{
					if (property.ValueAsString != null)
					{
						result = property.ValueAsString;
					}
				}
				return result;
			}
			set
			{
				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "LinkLabel");
				if (property == null)
				{
					property = new global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
					property.PropertyName = "LinkLabel";
					property.DomainElement = Instance;
					property.ValueAsString = value;
					EntityUpdated("LinkLabel");
					Instance.Touch();
				}
				else
				{
					if (property.ValueAsString != value)
					{
						property.ValueAsString = value;
						EntityUpdated("LinkLabel");
						Instance.Touch();
					}
				}
			}
		}

		/// <summary>
		/// Called when explicitly all [Updated] methods of the BoundableDataObject shall be invoked.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// This runs the same callbacks as EntityUpdated but can be triggered explicitly
			// without a property having changed.
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}

		/// <summary>
		/// Gets content as plain text.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
		public string ContentAsPlainText
		{
			get
			{
				// Returns null rather than "" when no instance is present, unlike the Content
				// getter.
				return Instance?.GetDomainPropertyValueAsPlainText("Content");
			}
		}
	}
}

#pragma warning restore 1591
