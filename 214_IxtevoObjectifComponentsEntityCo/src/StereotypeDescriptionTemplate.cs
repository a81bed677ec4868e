/*
 * Maps a stored template entry that joins a document template to stereotype settings, with
 * NHibernate calling the ILifecycle hooks to record the session and run save and delete logic.
 * Version encodes state: zero while transient, positive once stored, negative during and after
 * deletion. Static multicast delegates, one chain each for validation, save, update and delete,
 * are shared by every instance of the type. Each relation setter calls remove and add hooks on the
 * related objects, and deletion validates, runs the delete callbacks and then clears both
 * relations.
 */
using System;
using System.Data;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;
using NHibernate.Util;
using NHibernate.Cache;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	[SemanticEntityName("StereotypeDescriptionTemplate")]
	public class StereotypeDescriptionTemplate:
		ILifecycle,
		IValidatable
	{
		/// <summary>
		/// Has no setter here; Equals and GetHashCode compare it once either entity is not
		/// transient.
		/// </summary>
		private long _id;
		/// <summary>
		/// Zero means transient, a positive value persistent, a negative value deleted; the delete
		/// hook sets it to -1.
		/// </summary>
		private long _version;
		private int _semanticVersion;
		private System.Guid _uuid;
		private bool _stub;
		private System.Guid _cuid;
		private System.Guid _ouid;
		private DocumentTemplate _descriptionDocumentTemplate;
		private StereotypeSettings _stereotypeSettings;
		/// <summary>
		/// Set from the session passed to each lifecycle hook and null before the first one;
		/// Validate, the callbacks and Remove use it.
		/// </summary>
		protected ISession _session;

		/// <summary>
		/// Static fields, so every StereotypeDescriptionTemplate shares these chains.
		/// </summary>
		private static Func<StereotypeDescriptionTemplate, ISession, string> _validationMethod;
		private static Action<ISession, StereotypeDescriptionTemplate> _deletedMethod;
		private static Action<ISession, StereotypeDescriptionTemplate, string> _updatedMethod;
		private static Action<ISession, StereotypeDescriptionTemplate> _savedMethod;

		public StereotypeDescriptionTemplate()
		{
		}

		public virtual long Id
		{
			get { return _id; }
		}

		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual long Version
		{
			get { return _version; }
		}

		/// <summary>
		/// Increments the semantic counter only; Version is left as it is.
		/// </summary>
		public virtual void Touch()
		{
			_semanticVersion++;
		}

		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		protected internal virtual int SemanticVersion
		{
			get { return _semanticVersion; }
		}

		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual System.Guid Uuid
		{
			get { return _uuid; }
			set
			{
				_uuid = value;
			}
		}

		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual bool Stub
		{
			get { return _stub; }
			set
			{
				_stub = value;
			}
		}

		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual System.Guid Cuid
		{
			get { return _cuid; }
			set
			{
				if (_cuid == value) {
					return;
				}
				_cuid = value;
			}
		}

		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual System.Guid Ouid
		{
			get { return _ouid; }
			set
			{
				_ouid = value;
			}
		}

#pragma warning disable RCS1158
		public virtual DocumentTemplate DescriptionDocumentTemplate
		{
			get {
                // When the field holds an uninitialized proxy it is loaded on this read, and the
                // real DocumentTemplate is returned instead of the proxy.
                if (_descriptionDocumentTemplate is INHibernateProxy proxy2)
                {
                    ILazyInitializer li = proxy2.HibernateLazyInitializer;
                    if (li.IsUninitialized)
                    {
                        li.Initialize();
                    }
                    return (DocumentTemplate)li.GetImplementation();
                }
                return _descriptionDocumentTemplate;
			}
			set
			{
				// Assigning the same instance does nothing; otherwise the previous template's
				// remove hook runs before the field changes and the new template's add hook after.
				if (!ReferenceEquals(_descriptionDocumentTemplate, value))
				{
					if (_descriptionDocumentTemplate != null)
					{
						_descriptionDocumentTemplate.InternalRemoveItemFromStereotypeDescriptionTemplates(this);
					}
					_descriptionDocumentTemplate = value;
					if (_descriptionDocumentTemplate != null)
					{
						_descriptionDocumentTemplate.InternalAddItemToStereotypeDescriptionTemplates(this);
					}
				}
			}
		}
#pragma warning restore RCS1158

#pragma warning disable RCS1158
		public virtual StereotypeSettings StereotypeSettings
		{
			get {
                if (_stereotypeSettings is INHibernateProxy proxy2)
                {
                    ILazyInitializer li = proxy2.HibernateLazyInitializer;
                    if (li.IsUninitialized)
                    {
                        li.Initialize();
                    }
                    return (StereotypeSettings)li.GetImplementation();
                }
                return _stereotypeSettings;
			}
			set
			{
				// Any previous settings object is told to remove this item before the new one is
				// told to add it, so the two hooks never see the item in both places.
				if (_stereotypeSettings != value)
				{
					if (_stereotypeSettings != null)
					{
						_stereotypeSettings.InternalRemoveItemFromDescriptionTemplates(this);
					}
					_stereotypeSettings = value;
					if (_stereotypeSettings != null)
					{
						_stereotypeSettings.InternalAddItemToDescriptionTemplates(this);
					}
				}
			}
		}
#pragma warning restore RCS1158

		public override bool Equals(object obj)
		{
			if (!(obj is StereotypeDescriptionTemplate other))
			{
				return false;
			}

			// Two unsaved entities are equal only when they are one object; once either is stored,
			// equal Ids mean equal entities.
			if(this.IsEntityTransient && other.IsEntityTransient)
				return object.ReferenceEquals(this, other);

			return this.Id == other.Id;
		}

		public static bool operator ==(StereotypeDescriptionTemplate item1, StereotypeDescriptionTemplate item2)
		{
			// With item1 null this yields true only for a null item2; otherwise Equals decides.
			return item1?.Equals(item2) ?? item2 is null;
		}

		public static bool operator !=(StereotypeDescriptionTemplate item1, StereotypeDescriptionTemplate item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// The hash is built from the type name and Id alone.
			return ("Ixtevo.Objectif.Components.EntityComponent.Entities.StereotypeDescriptionTemplate|" +
				this.Id.ToString()).GetHashCode();
		}

		public virtual bool IsEntityTransient
		{
			get { return this.Version == 0; }
		}

		public virtual bool IsEntityPersistent
		{
			get { return this.Version > 0; }
		}

		public virtual bool IsEntityDeleted
		{
			get { return this.Version < 0; }
		}
		
		void ILifecycle.OnLoad(ISession s, object id)
		{
			if(!ReferenceEquals(_session, s))
				_session = s;

			this.OnLoad();
		}

		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			if(!ReferenceEquals(_session, s))
				_session = s;

			this.OnSave();

			return LifecycleVeto.NoVeto;
		}

		LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
			if(!ReferenceEquals(_session, s))
				_session = s;

			this.OnUpdate();

			return LifecycleVeto.NoVeto;
		}

		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
			if(!ReferenceEquals(_session, s))
				_session = s;

			// IsEntityDeleted is true for the whole OnDelete call; an exception restores the saved
			// version and is rethrown to the caller.
			long previousVersion = _version;
			_version = -1;
			try
			{
				this.OnDelete();
			}
			catch
			{
				_version = previousVersion;
				throw;
			}
			
			return LifecycleVeto.NoVeto;
		}

		public static Func<StereotypeDescriptionTemplate, ISession, string> ValidationMethod
		{
			get { return _validationMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static void AddValidationMethod(Func<StereotypeDescriptionTemplate, ISession, string> validationMethod)
		{
			// Appends to the shared chain; Delegate.Combine with a null chain returns the new
			// delegate alone.
			StereotypeDescriptionTemplate.ValidationMethod = (Func<StereotypeDescriptionTemplate, ISession, string>)Delegate.Combine(StereotypeDescriptionTemplate.ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<StereotypeDescriptionTemplate, ISession, string> validationMethod)
		{
			// Removes the last occurrence of this delegate; once the chain is empty the property
			// is null and no validation runs.
			StereotypeDescriptionTemplate.ValidationMethod = (Func<StereotypeDescriptionTemplate, ISession, string>)Delegate.Remove(StereotypeDescriptionTemplate.ValidationMethod, validationMethod);
		}

		public static Action<ISession, StereotypeDescriptionTemplate> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static void AddDeletedMethod(Action<ISession, StereotypeDescriptionTemplate> deletedMethod)
		{
			StereotypeDescriptionTemplate.DeletedMethod = (Action<ISession, StereotypeDescriptionTemplate>)Delegate.Combine(StereotypeDescriptionTemplate.DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<ISession, StereotypeDescriptionTemplate> deletedMethod)
		{
			StereotypeDescriptionTemplate.DeletedMethod = (Action<ISession, StereotypeDescriptionTemplate>)Delegate.Remove(StereotypeDescriptionTemplate.DeletedMethod, deletedMethod);
		}

		public static Action<ISession, StereotypeDescriptionTemplate, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static void AddUpdatedMethod(Action<ISession, StereotypeDescriptionTemplate, string> updatedMethod)
		{
			StereotypeDescriptionTemplate.UpdatedMethod = (Action<ISession, StereotypeDescriptionTemplate, string>)Delegate.Combine(StereotypeDescriptionTemplate.UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<ISession, StereotypeDescriptionTemplate, string> updatedMethod)
		{
			StereotypeDescriptionTemplate.UpdatedMethod = (Action<ISession, StereotypeDescriptionTemplate, string>)Delegate.Remove(StereotypeDescriptionTemplate.UpdatedMethod, updatedMethod);
		}

		public static Action<ISession, StereotypeDescriptionTemplate> SavedMethod
		{
			get { return _savedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static void AddSavedMethod(Action<ISession, StereotypeDescriptionTemplate> savedMethod)
		{
			StereotypeDescriptionTemplate.SavedMethod = (Action<ISession, StereotypeDescriptionTemplate>)Delegate.Combine(StereotypeDescriptionTemplate.SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<ISession, StereotypeDescriptionTemplate> savedMethod)
		{
			StereotypeDescriptionTemplate.SavedMethod = (Action<ISession, StereotypeDescriptionTemplate>)Delegate.Remove(StereotypeDescriptionTemplate.SavedMethod, savedMethod);
		}

		void IValidatable.Validate()
		{
			this.Validate();
		}

		protected virtual void OnLoad()
		{
		}

		protected virtual void OnSave()
		{
			// A missing Uuid is generated, then an empty Cuid takes the Uuid's value, so a new
			// entity starts with Cuid equal to Uuid.
			if(_uuid == System.Guid.Empty)
			{
				_uuid = System.Guid.NewGuid();
			}

			if(_cuid == System.Guid.Empty)
			{
				_cuid = _uuid;
			}

			// Save handlers run after both ids are filled and receive the session stored by
			// ILifecycle.OnSave.
			if(SavedMethod != null)
			{
				SavedMethod(_session, this);
			}
		}

		protected virtual void OnUpdate()
		{
		}

		protected virtual void OnDelete()
		{
			// Validation comes first, so a failing validator aborts the delete before handlers run
			// or relations are cleared.
			this.Validate();

			if(DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}

			// Both relations are cleared through their setters, so the settings and document
			// template run their remove hooks for this item.
			this.StereotypeSettings = null;
			this.DescriptionDocumentTemplate = null;
		}

		public virtual void Validate()
		{
			if(ValidationMethod != null)
			{
				string validationErrorMessage = string.Empty;

				// The messages of all validators are joined, with a newline only between pieces
				// after the first non-empty one: results "X" and "Y" give "X\nY", while all empty
				// results let validation pass.
				var methodList = ValidationMethod.GetInvocationList().Cast<Func<StereotypeDescriptionTemplate, ISession, string>>();

				foreach(var method in methodList)
				{
					validationErrorMessage += (string.IsNullOrEmpty(validationErrorMessage) ? "" : Environment.NewLine) + method(this, _session);
				}

				if(!string.IsNullOrEmpty(validationErrorMessage))
				{
					throw new ValidationFailure(validationErrorMessage);
				}
			}
		}

		public virtual void Remove()
		{
			// Only a stored entity is deleted; a transient or already deleted one is ignored, and
			// a missing session raises an exception.
			if(this.IsEntityPersistent)
			{
				if(_session == null)
					throw new Exception("_session is null.");

				_session.Delete(this);
			}
		}

		public virtual void InvokeUpdatedMethods(string propertyName)
		{
			// Passes the property name to every handler; with none registered nothing happens.
			UpdatedMethod?.Invoke(_session, this, propertyName);
		}
	}
}
#pragma warning restore RCS0057
#pragma warning restore RCS1033
