using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	///<summary>
	/// Directory describes a logical directory structure that can be used to structure an implementation of the development method. A Directory may hold other	Directories and FileProducts in a hierarchical structure.
	///</summary>
	[SemanticEntityNameAttribute("DirectoryProduct")]
	[AllowedCopyMoveActionAttribute(CopyMoveAction.Copy | CopyMoveAction.Move)]
	public class DirectoryProduct: IElement
	{
		#region Entity management
		#region Initialization fields
		private IList<DirectoryProductReference> _directoryProductReferences = new List<DirectoryProductReference>();

		private IList<IPackage> _architectureComponents = new List<IPackage>();
		#endregion

		private System.DateTime _creationDate;

		///<summary>
		/// Specifies the date the entity was created.
		///</summary>
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
		[TimeFormatAttribute(TimeFormatKind.Local)]
		public virtual System.DateTime CreationDate
		{
			get { return _creationDate; }
			set { _creationDate = value; }
		}

		private static Func<DirectoryProduct, ISession, string> _validationMethod = null;

		///<summary>
		/// Constant holding a method that, if specified, will allow custom validation of the entity.
		///</summary>
		public static Func<DirectoryProduct, ISession, string> ValidationMethod
		{
			get { return _validationMethod; }
			private set
			{
				// Interlocked.Exchange makes the assignment atomic, but the read, combine and
				// write in Add and Remove are not one step, so concurrent registrations can
				// overwrite each other.
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		///<summary>
		/// Add a custom validate method for a DirectoryProduct.
		///</summary>
		public static void AddValidationMethod(Func<DirectoryProduct, ISession, string> validationMethod)
		{
			// Delegate.Combine accepts a null current value, so the first registration simply
			// becomes the handler; validators run in the order they were added.
			ValidationMethod = (Func<DirectoryProduct, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		///<summary>
		/// Remove a custom validate method for a DirectoryProduct.
		///</summary>
		public static void RemoveValidationMethod(Func<DirectoryProduct, ISession, string> validationMethod)
		{
			// Delegate.Remove drops the last matching registration and gives null once the list is
			// empty, which the null checks in the callbacks rely on.
			ValidationMethod = (Func<DirectoryProduct, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		///<summary>
		/// Called by NHibernate when the entity is loaded.
		///</summary>
		protected override void OnLoad()
		{
			base.OnLoad();
		}

		///<summary>
		/// Called by NHibernate when the entity is saved (inserted).
		///</summary>
		protected override void OnSave()
		{
			// The base save logic runs before the saved handlers, so handlers see the entity after
			// the base step.
			base.OnSave();

			// user-specified saved methods
			if (SavedMethod != null)
				SavedMethod(_session, this);
		}

		///<summary>
		/// Called by NHibernate when the entity is updated.
		///</summary>
		protected override void OnUpdate()
		{
			base.OnUpdate();
		}

		///<summary>
		/// Called by NHibernate when the entity is deleted.
		///</summary>
		protected override void OnDelete()
		{
			// user-specified deleted methods
			if (DeletedMethod != null)
				DeletedMethod(_session, this);

			base.OnDelete();
		}

		///<summary>
		/// Validate the entity. This method is called by NHibernate before the entity is saved or updated.
		///</summary>
		public override void Validate()
		{
			base.Validate();

			// user-specified validations
			if (ValidationMethod != null)
			{
				string message = string.Empty;
				// Each registered validator runs on its own so every message is collected;
				// invoking the combined delegate directly would return only the last validator's
				// result.
				foreach (Func<DirectoryProduct, ISession, string> func in ValidationMethod.GetInvocationList().Cast<Func<DirectoryProduct, ISession, string>>())
				{
					// Messages are joined with newlines; the separator is skipped only while
					// nothing has been collected yet, so a validator returning null or an empty
					// string adds no text, though one returning empty after a non-empty message
					// still adds a blank line.
					message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + func(this, _session);
				}
				// Any non-empty combined message fails validation, so a validator signals success
				// by returning null or an empty string.
				if (!string.IsNullOrEmpty(message))
					throw new ValidationFailure(message);
			}
		}
		#endregion


		///<summary>
		/// Gets all owned elements that are FileProducts.
		///</summary>
		[SubsetsAttribute(typeof(IElement), nameof(OwnedElements))]
		public virtual ReadOnlyCollection<FileProduct> FileProducts
		{
			get
			{
				IList<FileProduct> fileProducts = new List<FileProduct>();
				// A null OwnedElements gives an empty collection rather than null, and the result
				// is a copy filtered by type.
				if (OwnedElements != null)
				{
					foreach (FileProduct fileProduct in OwnedElements.OfType<FileProduct>())
					{
						if (fileProduct != null)
						{
							fileProducts.Add(fileProduct);
						}
					}
				}
				return new ReadOnlyCollection<FileProduct>(fileProducts);
			}
		}

		///<summary>
		/// Gets all owned elements that are WorkingFolders.
		///</summary>
		[SubsetsAttribute(typeof(IElement), nameof(OwnedElements))]
		public virtual ReadOnlyCollection<WorkingFolder> WorkingFolders
		{
			get
			{
				IList<WorkingFolder> workingFolders = new List<WorkingFolder>();
				if (OwnedElements != null)
				{
					foreach (WorkingFolder workingFolder in OwnedElements.OfType<WorkingFolder>())
					{
						if (workingFolder != null)
						{
							workingFolders.Add(workingFolder);
						}
					}
				}
				return new ReadOnlyCollection<WorkingFolder>(workingFolders);
			}
		}

		///<summary>
		/// Gets all owned elements that are DirectoryProducts.
		///</summary>
		[SubsetsAttribute(typeof(IElement), nameof(OwnedElements))]
		public virtual ReadOnlyCollection<DirectoryProduct> SubDirectoryProducts
		{
			get
			{
				IList<DirectoryProduct> subDirectoryProducts = new List<DirectoryProduct>();
				if (OwnedElements != null)
				{
					foreach (DirectoryProduct subDirectoryProduct in OwnedElements.OfType<DirectoryProduct>())
					{
						if (subDirectoryProduct != null)
						{
							subDirectoryProducts.Add(subDirectoryProduct);
						}
					}
				}
				return new ReadOnlyCollection<DirectoryProduct>(subDirectoryProducts);
			}
		}

		///<summary>
		/// Gets or sets the Parent DirectoryProduct that owns the DirectoryProduct.
		///</summary>
		[SubsetsAttribute(typeof(IElement), "Owner")]
		public virtual DirectoryProduct ParentDirectoryProduct
		{
			get
			{
				// The owner may be an uninitialized NHibernate proxy of the base type; loading it
				// by id and unproxying yields the concrete entity so the "as" cast below can
				// succeed. Without a session the raw owner is cast as is, and a proxy then gives
				// null.
				IElement proxy = InternalGetOwner();
				if (proxy is INHibernateProxy && _session != null)
				{
					proxy = _session.Get<DirectoryProduct>(proxy.Id);
					if (proxy != null)
					{
						proxy = (DirectoryProduct)_session.GetSessionImplementation().PersistenceContext.Unproxy(proxy);
					}
				}
				return proxy as DirectoryProduct;
			}

			set
			{
				// Owner is reassigned only when it differs, so setting the same parent again does
				// not repeat whatever the Owner setter triggers.
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}

		///<summary>
		/// Gets or sets the Parent IPackage that owns the DirectoryProduct.
		///</summary>
		[SubsetsAttribute(typeof(IElement), "Owner")]
		public virtual IPackage ParentAsPackage
		{
			get
			{
				IElement proxy = InternalGetOwner();
				if (proxy is INHibernateProxy && _session != null)
				{
					proxy = _session.Get<IPackage>(proxy.Id);
					if (proxy != null)
					{
						proxy = (IPackage)_session.GetSessionImplementation().PersistenceContext.Unproxy(proxy);
					}
				}
				return proxy as IPackage;
			}

			set
			{
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}

		///<summary>
		/// Gets all servers that are WorkingFolders.
		///</summary>
		[SubsetsAttribute(typeof(IElement), nameof(Servers))]
		public virtual ReadOnlyCollection<WorkingFolder> UserWorkingFolders
		{
			get
			{
				IList<WorkingFolder> userWorkingFolders = new List<WorkingFolder>();
				// Servers is filtered the same way; a null Servers yields an empty collection.
				if (Servers != null)
				{
					foreach (WorkingFolder userWorkingFolder in Servers.OfType<WorkingFolder>())
					{
						if (userWorkingFolder != null)
						{
							userWorkingFolders.Add(userWorkingFolder);
						}
					}
				}
				return new ReadOnlyCollection<WorkingFolder>(userWorkingFolders);
			}
		}

		///<summary>
		/// Gets or sets the Parent Pattern that owns the DirectoryProduct.
		///</summary>
		[SubsetsAttribute(typeof(IElement), "Owner")]
		public virtual Pattern ParentAsPattern
		{
			get
			{
				IElement proxy = InternalGetOwner();
				if (proxy is INHibernateProxy && _session != null)
				{
					proxy = _session.Get<Pattern>(proxy.Id);
					if (proxy != null)
					{
						proxy = (Pattern)_session.GetSessionImplementation().PersistenceContext.Unproxy(proxy);
					}
				}
				return proxy as Pattern;
			}

			set
			{
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}

		private static Action<ISession, DirectoryProduct> _deletedMethod = null;

		///<summary>
		/// Constant holding a method that, if specified, will be called when deleting a DirectoryProduct.
		///</summary>
		public static Action<ISession, DirectoryProduct> DeletedMethod
		{
			get { return _deletedMethod; }
			private set
			{
				System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
			}
		}

		///<summary>
		/// Add a custom deleting method for a DirectoryProduct.
		///</summary>
		public static void AddDeletedMethod(Action<ISession, DirectoryProduct> deletedMethod)
		{
			DeletedMethod = (Action<ISession, DirectoryProduct>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		///<summary>
		/// Remove a custom deleting method for a DirectoryProduct.
		///</summary>
		public static void RemoveDeletedMethod(Action<ISession, DirectoryProduct> deletedMethod)
		{
			DeletedMethod = (Action<ISession, DirectoryProduct>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		private static Action<ISession, DirectoryProduct, string> _updatedMethod = null;

		///<summary>
		/// Constant holding a method that, if specified, will be called when updating a DirectoryProduct.
		///</summary>
		public static Action<ISession, DirectoryProduct, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set
			{
				System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
			}
		}

		///<summary>
		/// Add a custom updating method for a DirectoryProduct.
		///</summary>
		public static void AddUpdatedMethod(Action<ISession, DirectoryProduct, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, DirectoryProduct, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		///<summary>
		/// Remove a custom updating method for a DirectoryProduct.
		///</summary>
		public static void RemoveUpdatedMethod(Action<ISession, DirectoryProduct, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, DirectoryProduct, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		private static Action<ISession, DirectoryProduct> _savedMethod = null;

		///<summary>
		/// Constant holding a method that, if specified, will be called when saving a DirectoryProduct.
		///</summary>
		public static Action<ISession, DirectoryProduct> SavedMethod
		{
			get { return _savedMethod; }
			private set
			{
				System.Threading.Interlocked.Exchange(ref _savedMethod, value);
			}
		}

		///<summary>
		/// Add a custom saving method for a DirectoryProduct.
		///</summary>
		public static void AddSavedMethod(Action<ISession, DirectoryProduct> savedMethod)
		{
			SavedMethod = (Action<ISession, DirectoryProduct>)Delegate.Combine(SavedMethod, savedMethod);
		}

		private string _directoryDescriptionAsPlainText;

		///<summary>
		/// Returns the DirectoryDescription as noted in plain text format.
		///</summary>
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
		public virtual string DirectoryDescriptionAsPlainText
		{
			get { return _directoryDescriptionAsPlainText; }
			protected set { _directoryDescriptionAsPlainText = value; }
		}


		///<summary>
		/// Remove a custom saving method for a DirectoryProduct.
		///</summary>
		public static void RemoveSavedMethod(Action<ISession, DirectoryProduct> savedMethod)
		{
			SavedMethod = (Action<ISession, DirectoryProduct>)Delegate.Remove(SavedMethod, savedMethod);
		}

		#region Relationships
		private string _directoryDescription;

		private Project _mailAttachmentInboxProject;

		private UploadFileSizeLimit _uploadFileSizeLimit;

		private double? _maxFileSize;

		///<summary>
		/// All text information that describes the data.
		///</summary>
		[LargeTextFormatAttribute("RTF")]
		public virtual string DirectoryDescription
		{
			get { return _directoryDescription; }
			set {
				_directoryDescription = value;
				// Updated handlers run before the plain-text copy is refreshed, so a handler
				// reading DirectoryDescriptionAsPlainText still sees the previous text.
				InvokeUpdatedMethods(nameof(DirectoryDescription));
				// The plain-text copy is derived on every set, keeping it in step with the RTF
				// description; its setter is protected so outside code cannot make the two
				// disagree.
				DirectoryDescriptionAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
			}
		}

		protected internal virtual Project MailAttachmentInboxProject
		{
			get
			{
				// A lazy proxy is initialized and unwrapped so callers get the concrete Project
				// rather than the proxy.
				if (_mailAttachmentInboxProject is INHibernateProxy)
				{
					INHibernateProxy proxy = (INHibernateProxy)_mailAttachmentInboxProject;
					ILazyInitializer initalizer = proxy.HibernateLazyInitializer;
					if (initalizer.IsUninitialized)
						initalizer.Initialize();
					return (Project)initalizer.GetImplementation();
				}
				return _mailAttachmentInboxProject;
			}
			set
			{
				// Both sides of the one-to-one inbox link are kept in step: the old project is
				// detached, then the new one is pointed at this directory. Changes are ignored
				// once this entity is deleted.
				if (!IsEntityDeleted && !Equals(_mailAttachmentInboxProject, value))
				{
					if (_mailAttachmentInboxProject != null)
					{
						_mailAttachmentInboxProject.SetMailAttachmentInbox(null);
					}
					_mailAttachmentInboxProject = value;
					if (value != null)
					{
						value.SetMailAttachmentInbox(this);
					}
				}
			}
		}

		/// <summary>
		/// Counterpart entry used from the Project side; it sets only this end of the link, and
		/// clears the previous project's link only if that project still points here and is not
		/// deleted, which avoids endless mutual calls.
		/// </summary>
		protected internal virtual void SetMailAttachmentInboxProject(Project item)
		{
			if (item == null)
			{
				_mailAttachmentInboxProject = null;
			}
			else
			{
				if (!Equals(item, _mailAttachmentInboxProject))
				{
					var oldValue = _mailAttachmentInboxProject;
					_mailAttachmentInboxProject = item;
					if (oldValue != null && !oldValue.IsEntityDeleted)
					{
						if (Equals(oldValue.MailAttachmentInbox))
							oldValue.SetMailAttachmentInbox(null);
					}
				}
			}
		}

		///<summary>
		/// The DirectoryProductReferences pointing to the DirectoryProduct.
		///</summary>
		public virtual ReadOnlyCollection<DirectoryProductReference> DirectoryProductReferences
		{
			// Each element is initialized and unproxied so the returned snapshot holds concrete
			// objects; the snapshot does not follow later changes to the list.
			get
			{
				IList<DirectoryProductReference> tmp = new List<DirectoryProductReference>();
				for (int i = 0; i < _directoryProductReferences.Count; i++)
				{
					DirectoryProductReference item = _directoryProductReferences[i];
					if (item is INHibernateProxy)
					{
						INHibernateProxy proxy = (INHibernateProxy)item;
						ILazyInitializer initalizer = proxy.HibernateLazyInitializer;
						if (initalizer.IsUninitialized)
							initalizer.Initialize();
						item = (DirectoryProductReference) initalizer.GetImplementation();
					}
					tmp.Add(item);
				}
				return new ReadOnlyCollection<DirectoryProductReference>(tmp);
			}
		}

		///<summary>
		/// Gets all owned elements that are FileProductReferences.
		///</summary>
		[SubsetsAttribute(typeof(IElement), nameof(OwnedElements))]
		public virtual ReadOnlyCollection<FileProductReference> FileProductReferences
		{
			get
			{
				IList<FileProductReference> fileProductReferences = new List<FileProductReference>();
				if (OwnedElements != null)
				{
					foreach (FileProductReference fileProductReference in OwnedElements.OfType<FileProductReference>())
					{
						if (fileProductReference != null)
						{
							fileProductReferences.Add(fileProductReference);
						}
					}
				}
				return new ReadOnlyCollection<FileProductReference>(fileProductReferences);
			}
		}

		///<summary>
		/// Gets all owned elements that are DirectoryProductReferences.
		///</summary>
		[SubsetsAttribute(typeof(IElement), nameof(OwnedElements))]
		public virtual ReadOnlyCollection<DirectoryProductReference> ChildDirectoryProductReferences
		{
			get
			{
				IList<DirectoryProductReference> childDirectoryProductReferences = new List<DirectoryProductReference>();
				if (OwnedElements != null)
				{
					foreach (DirectoryProductReference childDirectoryProductReference in OwnedElements.OfType<DirectoryProductReference>())
					{
						if (childDirectoryProductReference != null)
						{
							childDirectoryProductReferences.Add(childDirectoryProductReference);
						}
					}
				}
				return new ReadOnlyCollection<DirectoryProductReference>(childDirectoryProductReferences);
			}
		}

		///<summary>
		/// Gets or sets the parent Extension that owns the DirectoryProduct.
		///</summary>
		[SubsetsAttribute(typeof(IElement), "Owner")]
		public virtual Extension Extension
		{
			get
			{
				IElement proxy = InternalGetOwner();
				if (proxy is INHibernateProxy && _session != null)
				{
					proxy = _session.Get<Extension>(proxy.Id);
					if (proxy != null)
					{
						proxy = (Extension)_session.GetSessionImplementation().PersistenceContext.Unproxy(proxy);
					}
				}
				return proxy as Extension;
			}

			set
			{
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}

		///<summary>
		/// Adds a item to the DirectoryProductReferences if not already added. 
		///</summary>
		public virtual void AddItemToDirectoryProductReferences(DirectoryProductReference item)
		{
			// The reference's ReferencedDirectoryProduct setter owns the relationship; it is
			// expected to call back into InternalAddItemToDirectoryProductReferences, so this
			// method never touches the list itself.
			if (!Equals(item.ReferencedDirectoryProduct, this))
			{
				item.ReferencedDirectoryProduct = this;
			}
		}

		protected internal virtual void InternalAddItemToDirectoryProductReferences(DirectoryProductReference item)
		{
			this._directoryProductReferences.Add(item);
		}


		///<summary>
		/// Removes a item from the DirectoryProductReferences if not already removed.
		///</summary>
		public virtual void RemoveItemFromDirectoryProductReferences(DirectoryProductReference item)
		{
			// After this entity is deleted its collections are left unchanged.
			if (IsEntityDeleted)
				return;
			// A deleted reference can no longer be re-pointed, so it is taken out of the list
			// directly; otherwise clearing its target lets its setter do the removal.
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromDirectoryProductReferences(item);
			}
			else
			{
				if (Equals(item.ReferencedDirectoryProduct, this))
				{
					item.ReferencedDirectoryProduct = null;
				}
			}
		}

		protected internal virtual void InternalRemoveItemFromDirectoryProductReferences(DirectoryProductReference item)
		{
			if (!IsEntityDeleted)
				_directoryProductReferences.Remove(item);
		}

		///<summary>
		/// The solution directory containing a component package.
		///</summary>
		public virtual ReadOnlyCollection<IPackage> ArchitectureComponents
		{
			get
			{
				IList<IPackage> tmp = new List<IPackage>();
				for (int i = 0; i < _architectureComponents.Count; i++)
				{
					IPackage item = _architectureComponents[i];
					if (item is INHibernateProxy)
					{
						INHibernateProxy proxy = (INHibernateProxy)item;
						ILazyInitializer initalizer = proxy.HibernateLazyInitializer;
						if (initalizer.IsUninitialized)
							initalizer.Initialize();
						item = (IPackage) initalizer.GetImplementation();
					}
					tmp.Add(item);
				}
				return new ReadOnlyCollection<IPackage>(tmp);
			}
		}

		///<summary>
		/// Adds a item to the ArchitectureComponents if not already added. 
		///</summary>
		public virtual void AddItemToArchitectureComponents(IPackage item)
		{
			// As with references, the package's SolutionDirectory setter maintains the collection
			// through InternalAddItemToArchitectureComponents.
			if (!Equals(item.SolutionDirectory, this))
			{
				item.SolutionDirectory = this;
			}
		}

		protected internal virtual void InternalAddItemToArchitectureComponents(IPackage item)
		{
			this._architectureComponents.Add(item);
		}


		///<summary>
		/// Removes a item from the ArchitectureComponents if not already removed.
		///</summary>
		public virtual void RemoveItemFromArchitectureComponents(IPackage item)
		{
			if (IsEntityDeleted)
				return;
			// A deleted package is removed from the list directly instead of through its
			// SolutionDirectory setter.
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromArchitectureComponents(item);
			}
			else
			{
				if (Equals(item.SolutionDirectory, this))
				{
					item.SolutionDirectory = null;
				}
			}
		}

		protected internal virtual void InternalRemoveItemFromArchitectureComponents(IPackage item)
		{
			if (!IsEntityDeleted)
				_architectureComponents.Remove(item);
		}
		#endregion

		#region Attribute properties

		///<summary>
		/// Maximum number of bytes that can be uploaded
		///</summary>
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
		public virtual UploadFileSizeLimit UploadFileSizeLimit
		{
			get { return _uploadFileSizeLimit; }
			set
			{
				_uploadFileSizeLimit = value;
				InvokeUpdatedMethods(nameof(UploadFileSizeLimit));
			}
		}

		///<summary>
		/// Maximum number of bytes that can be uploaded
		///</summary>
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
		public virtual double? MaxFileSize
		{
			get { return _maxFileSize; }
			set
			{
				_maxFileSize = value;
				InvokeUpdatedMethods(nameof(MaxFileSize));
			}
		}

		/// <summary>
		/// Instance handlers run before the base notification, for every property change routed
		/// here, with the property name as the third argument.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null)
				UpdatedMethod(_session, this, propertyName);
			base.InvokeUpdatedMethods(propertyName);
		}

		#endregion
	}
}
