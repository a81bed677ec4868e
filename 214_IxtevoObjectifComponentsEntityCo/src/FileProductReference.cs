/*
 * Defines a persisted NHibernate entity whose only own relationship is its parent directory,
 * resolved from the inherited owner. It carries its own static sets of validation, saved, deleted
 * and updated hooks, shared by every instance and run from Validate, OnSave, OnDelete and
 * InvokeUpdatedMethods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using System.Windows;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	#region Class FileProductReference 

	/// <summary>
	/// This class has no relationship fields of its own, so deleting it involves no detaching, only
	/// the hooks and the base handling.
	/// </summary>
	[SemanticEntityName("FileProductReference")]
	[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
	public	 class FileProductReference : IElement
	{
		#region Methods		
		private static Func<FileProductReference,global::NHibernate.ISession,string> _validationMethod;
		public static Func<FileProductReference,global::NHibernate.ISession,string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}
		
		public static void AddValidationMethod(Func<FileProductReference,global::NHibernate.ISession,string> validationMethod)
		{
			// Delegate.Combine treats a null current value as empty, and Delegate.Remove returns
			// null once the last handler is gone.
			ValidationMethod = (Func<FileProductReference,global::NHibernate.ISession,string>)Delegate.Combine(ValidationMethod, validationMethod);
		}
		
		public static void RemoveValidationMethod(Func<FileProductReference,global::NHibernate.ISession,string> validationMethod)
		{
			ValidationMethod = (Func<FileProductReference,global::NHibernate.ISession,string>)Delegate.Remove(ValidationMethod, validationMethod);
		}
		private static Action<global::NHibernate.ISession, FileProductReference> _deletedMethod;
		public static Action<global::NHibernate.ISession, FileProductReference> DeletedMethod
		{
			get
			{
				return _deletedMethod;
			}
			private set
			{
				System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
			}
		}
		
		public static void AddDeletedMethod(Action<global::NHibernate.ISession, FileProductReference> deletedMethod)
		{
			DeletedMethod = (Action<global::NHibernate.ISession, FileProductReference>)Delegate.Combine(DeletedMethod, deletedMethod);
		}
		
		public static void RemoveDeletedMethod(Action<global::NHibernate.ISession, FileProductReference> deletedMethod)
		{
			DeletedMethod = (Action<global::NHibernate.ISession, FileProductReference>)Delegate.Remove(DeletedMethod, deletedMethod);
		}
		private static Action<global::NHibernate.ISession, FileProductReference, string> _updatedMethod;
		public static Action<global::NHibernate.ISession, FileProductReference, string> UpdatedMethod
		{
			get
			{
				return _updatedMethod;
			}
			private set
			{
				System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
			}
		}
		
		public static void AddUpdatedMethod(Action<global::NHibernate.ISession, FileProductReference, string> updatedMethod)
		{
			UpdatedMethod = (Action<global::NHibernate.ISession, FileProductReference, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		
		public static void RemoveUpdatedMethod(Action<global::NHibernate.ISession, FileProductReference, string> updatedMethod)
		{
			UpdatedMethod = (Action<global::NHibernate.ISession, FileProductReference, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}
		private static Action<global::NHibernate.ISession, FileProductReference> _savedMethod;
		public static Action<global::NHibernate.ISession, FileProductReference> SavedMethod
		{
			get
			{
				return _savedMethod;
			}
			private set
			{
				System.Threading.Interlocked.Exchange(ref _savedMethod, value);
			}
		}
		
		public static void AddSavedMethod(Action<global::NHibernate.ISession, FileProductReference> savedMethod)
		{
			SavedMethod = (Action<global::NHibernate.ISession, FileProductReference>)Delegate.Combine(SavedMethod, savedMethod);
		}
		
		public static void RemoveSavedMethod(Action<global::NHibernate.ISession, FileProductReference> savedMethod)
		{
			SavedMethod = (Action<global::NHibernate.ISession, FileProductReference>)Delegate.Remove(SavedMethod, savedMethod);
		}
		protected override void OnLoad()
		{
			base.OnLoad();
		}

		protected override void OnSave()
		{
			base.OnSave();
			// The saved hooks run after the base save handling.
			if(SavedMethod != null)
				SavedMethod(_session, this);		}

		protected override void OnUpdate()
		{
			base.OnUpdate();		}

		protected override void OnDelete()
		{
			// The deleted hooks run before the base delete handling.
			if(DeletedMethod != null)
				DeletedMethod(_session, this);
			base.OnDelete();		}

		public override void Validate()
		{
			base.Validate();
			
			if(ValidationMethod != null)
			{
				string resultMessage = string.Empty;
				
				// Each validation function is called separately, and non-empty messages are joined
				// with newlines; any non-empty result throws ValidationFailure.
				foreach(var validationMethodInvoker in ValidationMethod.GetInvocationList().Cast<Func<FileProductReference,global::NHibernate.ISession,string>>())
				{
					resultMessage += (string.IsNullOrEmpty(resultMessage) ? "" : Environment.NewLine) + validationMethodInvoker(this, _session);
				}
				
				if (!string.IsNullOrEmpty(resultMessage))
				{
					throw new NHibernate.Classic.ValidationFailure(resultMessage);
				}
			}
		}

		#endregion

		#region OtherProperties		
		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElement), "Owner")]
		public virtual DirectoryProduct ParentDirectoryProduct
		{
			get
			{
				// A proxied owner is loaded again as DirectoryProduct through the session and
				// unproxied; an owner of any other type gives null.
				IElement owner = InternalGetOwner();

				if ((owner is global::NHibernate.Proxy.INHibernateProxy) && (_session != null))
				{
					owner = _session.Get<DirectoryProduct>(owner.Id);
					if (owner != null)
					{
						owner =  (DirectoryProduct) _session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
					}
				}
				return owner as DirectoryProduct;
			}
			set
			{
				// Owner is assigned only when it differs from value.
				if ((Owner==null) || (!Owner.Equals(value)))
				{
					Owner = value;
				}
			}
		}
		#endregion

		
		#region Methods
		
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// The per-class hooks run before the base update handling.
			UpdatedMethod?.Invoke(_session, this, propertyName);
			
			base.InvokeUpdatedMethods(propertyName);
		}
		#endregion
	}

	#endregion
}
