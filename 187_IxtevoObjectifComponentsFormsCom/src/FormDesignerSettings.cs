/*
 * Gives a typed view over a generic IDomainElement row that holds form-designer settings for one
 * Form, which is stored as the element's ReferencedElement, and is owned by a DatabaseUser, stored
 * as its Parent. Settings values such as ShowTechnicalPropertyNames are kept as named
 * IDomainElementProperty rows on the element rather than as fields. Validation and lifecycle
 * callbacks sit in static multicast delegates shared by all instances. The static Add/Remove
 * methods combine callbacks into those delegates, and the instance hooks call them with this
 * wrapper's RiaSession and the wrapper itself. The one-argument constructor creates a new element
 * tagged with this subtype name, while the two-argument one wraps an existing element.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers
{
	[DomainEntityWrapper(typeof(IDomainElement))]
	[QueryAccessRestriction(default(QueryAccessRestrictionKind))]
	[RemovableEntity(RemovableEntityKind.RemovableEntity, SemanticElementReferenceKind.ForeignKey)]
	public class FormDesignerSettings : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// These callback fields are static, so a handler registered once applies to every
		/// FormDesignerSettings in every session. The property setters replace the reference with
		/// Interlocked.Exchange.
		/// </summary>
		private static Func<RiaSession, FormDesignerSettings, string> _validationMethod;

		private static Action<RiaSession, FormDesignerSettings, string> _updatedMethod;

		private static Action<RiaSession, FormDesignerSettings> _savedMethod;

		private static Action<RiaSession, FormDesignerSettings> _deletedMethod;

		private static Action<RiaSession, FormDesignerSettings> _entityLifecycleUpdatedMethod;

		/// <summary>
		/// Holds the underlying element. Entity state, the name, the stereotype, the properties,
		/// the form link and the owner are all read from and written to this object.
		/// </summary>
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement Instance { get; private set; }

		public static Func<RiaSession, FormDesignerSettings, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		public static Action<RiaSession, FormDesignerSettings, string> UpdatedMethod
		{
			get
			{
				return _updatedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _updatedMethod, value);
			}
		}

		public static Action<RiaSession, FormDesignerSettings> SavedMethod
		{
			get
			{
				return _savedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _savedMethod, value);
			}
		}

		public static Action<RiaSession, FormDesignerSettings> DeletedMethod
		{
			get
			{
				return _deletedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _deletedMethod, value);
			}
		}

		public static Action<RiaSession, FormDesignerSettings> EntityLifecycleUpdatedMethod
		{
			get
			{
				return _entityLifecycleUpdatedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
			}
		}

		protected RiaSession RiaSession { get; private set; }

		public override bool IsEntityTransient => Instance.IsEntityTransient;

		public override bool IsEntityPersistent => Instance.IsEntityPersistent;

		public override bool IsEntityDeleted => Instance.IsEntityDeleted;

		[DomainElementInstanceProperty]
		public long Id
		{
			get
			{
                // Returns 0 when no element is wrapped instead of dereferencing a null Instance;
                // Version below follows the same pattern.
                if (Instance != null)
				{
					return Instance.Id;
				}

				return 0L;
			}
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get
			{
                if (Instance != null)
				{
					return Instance.Version;
				}

				return 0L;
			}
		}

		public override object GetInstance()
		{
			return Instance;
		}

		public override string Validate()
		{
			if (ValidationMethod != null)
			{
				string text = string.Empty;
				// Walks the invocation list so that the string from each validator is collected.
				// Calling the combined Func directly would return only the last validator's
				// result.
				Delegate[] invocationList = ValidationMethod.GetInvocationList();
				foreach (Func<RiaSession, FormDesignerSettings, string> func in invocationList.Cast<Func<RiaSession, FormDesignerSettings, string>>())
				{
					// A newline goes in only when earlier text is non-empty. For validators
					// returning "", "A" and "B" the result is "A" then "A\nB"; for "A" then "" it
					// is "A\n".
					text = text + ((string.IsNullOrEmpty(text) ? "" : Environment.NewLine)) + func(RiaSession, this);
				}

				return text;
			}

			return string.Empty;
		}

		public static void AddValidationMethod(Func<RiaSession, FormDesignerSettings, string> validationMethod)
		{
			// Delegate.Combine with a null current value just yields the new delegate. Adding the
			// same method twice makes it run twice.
			ValidationMethod = (Func<RiaSession, FormDesignerSettings, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, FormDesignerSettings, string> validationMethod)
		{
			// Delegate.Remove takes out the last matching registration. Once the list is empty the
			// field becomes null, and Validate then returns string.Empty.
			ValidationMethod = (Func<RiaSession, FormDesignerSettings, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public override void EntityUpdated(string propertyName)
		{
            // The null-conditional call makes the update a no-op when no handler is registered.
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }

		public static void AddUpdatedMethod(Action<RiaSession, FormDesignerSettings, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, FormDesignerSettings, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, FormDesignerSettings, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, FormDesignerSettings, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public override void EntitySaved()
		{
            SavedMethod?.Invoke(RiaSession, this);
        }

		public static void AddSavedMethod(Action<RiaSession, FormDesignerSettings> savedMethod)
		{
			SavedMethod = (Action<RiaSession, FormDesignerSettings>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, FormDesignerSettings> savedMethod)
		{
			SavedMethod = (Action<RiaSession, FormDesignerSettings>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public override void EntityDeleted()
		{
            DeletedMethod?.Invoke(RiaSession, this);
        }

		public static void AddDeletedMethod(Action<RiaSession, FormDesignerSettings> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, FormDesignerSettings>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, FormDesignerSettings> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, FormDesignerSettings>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, FormDesignerSettings> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, FormDesignerSettings>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, FormDesignerSettings> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, FormDesignerSettings>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public override void EntityLifecycleUpdated()
		{
            EntityLifecycleUpdatedMethod?.Invoke(RiaSession, this);
        }

		[DomainElementInstanceProperty]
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
		public ReadOnlyCollection<IProperty> AllProperties => Instance.AllProperties;

		public void AddItemToAllProperties(IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}

		public void RemoveItemFromAllProperties(IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}

		/// <summary>
		/// Builds a fresh element whose SubtypeName is what the delete extension and the
		/// GetFormDesignerSettings extension methods filter on. Without this tag the element would
		/// not be found as designer settings.
		/// </summary>
		public FormDesignerSettings(RiaSession session)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			RiaSession = session;
            Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers.FormDesignerSettings";
		}

		public FormDesignerSettings(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instance)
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
			// Instance becomes the element returned by EntityService.UnproxyEntity for this
			// session, not necessarily the argument object.
			Instance = EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>(session, instance);
		}

		[DomainElementProperty]
		public bool ShowTechnicalPropertyNames
		{
			get
			{
				bool result = false;
				// The value is looked up by property name among the element's property rows. It
				// reads as false when there is no row or when the row's ValueAsBool is null.
				IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ShowTechnicalPropertyNames");
				if (domainElementProperty != null)
				{
					if (domainElementProperty.ValueAsBool.HasValue)
					{
						return domainElementProperty.ValueAsBool.Value;
					}

					return result;
				}

				return result;
			}
			set
			{
				IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ShowTechnicalPropertyNames");
				// When no row exists yet, one is created and linked to this element through its
				// DomainElement reference.
				if (domainElementProperty == null)
				{
					domainElementProperty = new IDomainElementProperty();
					domainElementProperty.PropertyName = "ShowTechnicalPropertyNames";
					domainElementProperty.DomainElement = Instance;
					domainElementProperty.ValueAsBool = value;
					// Handlers are notified first and Instance.Touch is called afterwards, on both
					// the create path and the change path.
					EntityUpdated("ShowTechnicalPropertyNames");
					Instance.Touch();
				}
				else if (domainElementProperty.ValueAsBool != value)
				{
					domainElementProperty.ValueAsBool = value;
					EntityUpdated("ShowTechnicalPropertyNames");
					Instance.Touch();
				}
			}
		}

		[Subsets(typeof(IElement), "ReferencedElement")]
		public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.Form Form
		{
			get
			{
                if (Instance == null)
				{
					return null;
				}

				// The form is the element's ReferencedElement, read back as a Form through
				// GetReferencedElementAs.
				return Instance.GetReferencedElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.Form>();
			}
			set
			{
                if (Instance == null)
				{
					return;
				}

				// Null clears the link. A non-null value is assigned only when it does not equal
				// the current reference, so setting the same form again writes nothing.
				if (value == null)
				{
					Instance.ReferencedElement = null;
				}
				else if (Instance.ReferencedElement == null || !Instance.ReferencedElement.Equals(value))
				{
					Instance.ReferencedElement = value;
				}
			}
		}

		[Subsets(typeof(IElement), "Owner")]
		public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser DatabaseUser
		{
			get
			{
                if (Instance == null)
				{
					return null;
				}

				// The owning user is the element's Parent, cast to DatabaseUser through
				// GetParentAs.
				return Instance.GetParentAs<DatabaseUser>();
			}
			set
			{
                if (Instance == null)
				{
					return;
				}

				// Same rule as the Form setter: null detaches the element, and an equal value is
				// not reassigned.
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
		/// Raises the same static UpdatedMethod handlers as EntityUpdated, with the given property
		/// name.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}
	}
}
