/*
 * Holds a persisted document template entity mapped through NHibernate: its format, kind,
 * checksum, owner and context stereotype, typed views over its dependency and ownership links, and
 * one file-stream slot for its content. Static delegate lists let outside code hook into saving,
 * deleting, property updates and validation for every instance, and the persistence hooks and
 * property setters call those lists. Validation runs the registered validators first and then, for
 * entities not being deleted, rejects templates that turn up among their own ancestors. Content
 * streams are served by SqlServerFileStreamService, with the stored file path cached in a field
 * and passed by reference so the service can fill or clear it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.RiaLargeDataTransfer;

using NHibernate;
using NHibernate.SqlCommand;
using NHibernate.Criterion;
using NHibernate.Proxy;
using NHibernate.Type;
using NHibernate.Classic;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;


namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	[SemanticEntityName("DocumentTemplate")]
	[AllowedCopyMoveAction(CopyMoveAction.Copy)]
	public partial class DocumentTemplate : IElement, ILargeDataTransfer
	{
		#region Properties....987c87d0-00ae-465d-9375-ad3627870715
		
		#region Property DataFormat....1ac337db-a2c6-4af0-be14-83c145f9b0fd
		
		private string _dataFormat;
		
		partial void OnDataFormatUpdating(string updatingValue);
		partial void OnDataFormatUpdated();
	
		/// <summary>
		/// The setter runs both hooks on every assignment, even when the value is unchanged, unlike
		/// ContextStereoType below.
		/// </summary>
		public virtual string DataFormat
		{
			get
			{
				OnDataFormatReading();
				return _dataFormat;
			}
			set 
			{
				OnDataFormatUpdating(value); 
				_dataFormat = value;
				OnDataFormatUpdated();
			}
		}
		
		partial void OnDataFormatReading();
		
		#endregion
			
		#region Property TemplateContentFileStream....4114cf20-2f2b-421b-a7d9-350ed21755ec
		
		private const string TemplateContentId = "TemplateContent"; 
		partial void OnTemplateContentFileStreamReading(Stream readValue);
		
		/// <summary>
		/// Returns the fixed key under which the content stream is addressed; reading it also fires
		/// the content-stream reading hook with a null stream, just as GetFileStream does.
		/// </summary>
		public virtual string TemplateContentIdentifier
		{
			get
			{
				OnTemplateContentFileStreamReading(null);
				return TemplateContentId;
			}
		}

		#endregion
		
		#region Property ContextStereoType....7fb5afd5-e5d2-4075-9ac0-4e66be0f03b9

		private IStereoType _contextStereoType;
		
		partial void OnContextStereoTypeUpdating(IStereoType updatingValue);
		partial void OnContextStereoTypeUpdated();
		
		/// <summary>
		/// The getter never hands out an NHibernate proxy: a proxied value is initialized if needed
		/// and its underlying implementation is returned instead. The field itself keeps whatever
		/// was assigned.
		/// </summary>
		public virtual IStereoType ContextStereoType
		{
			get 
			{
				OnContextStereoTypeReading();
				var persistentProxy = _contextStereoType as INHibernateProxy;
				if (persistentProxy != null)
				{
					var lazyInitializer = persistentProxy.HibernateLazyInitializer;
					if (lazyInitializer.IsUninitialized)
					{
						lazyInitializer.Initialize();
					}
					return (IStereoType) lazyInitializer.GetImplementation();
				}
				return _contextStereoType;
			}
			set 
			{
				// Interface operands make this a reference comparison, so hooks fire only when a
				// different object is assigned.
				if (_contextStereoType != value) 
				{
					OnContextStereoTypeUpdating(value); 
					_contextStereoType = value;
					OnContextStereoTypeUpdated();
				}
			}
		}
		
		partial void OnContextStereoTypeReading();
		
		#endregion

		#region Property Package....fe49226f-ce4f-42ae-bf49-ae9a91c1776c

		partial void OnPackageUpdating(IPackage updatingValue);
		partial void OnPackageUpdated();

		/// <summary>
		/// Package and ParentTemplate read and write the same Owner slot, so assigning one replaces
		/// the other; the getter returns null when the owner is not an IPackage.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual IPackage Package
		{
			get
			{
				OnPackageReading();
				var package = InternalGetOwner();
				var proxyLoader = package as INHibernateProxy;
				// A proxied owner is reloaded through the session and unproxied so the final type
				// test runs against the concrete entity rather than the proxy. Without a session
				// the proxy itself goes into the test.
				if ((proxyLoader != null) && (_session != null))
				{
					package = _session.Get<IPackage>(package.Id);
                    if (package != null)
                    {
                        package = (IPackage)_session.GetSessionImplementation().PersistenceContext.Unproxy(package);
                    }
				}
				return package as IPackage;
			}
			set
			{
				// Hooks fire only when the owner actually changes; when Owner is null they fire
				// even for a null assignment.
				if ((Owner == null) || !Owner.Equals(value))
				{
					OnPackageUpdating(value);
					Owner = value;
					OnPackageUpdated();
				}
			}
		}

		partial void OnPackageReading();

		#endregion

		#region Property ValidationMethod....94a0fc49-0c55-4132-805f-0f8d119a029a
		
		/// <summary>
		/// Shared by every instance: one multicast delegate whose targets each return a message for
		/// a template. Validate treats a combined non-empty text as a failure.
		/// </summary>
		private static Func <DocumentTemplate, ISession, string> _validationMethod;
		public static Func <DocumentTemplate, ISession, string> ValidationMethod
		{
			get 
			{ 
				return _validationMethod;
			}
			private set
			{
				// The private setter swaps the reference atomically; AddValidationMethod and
				// RemoveValidationMethod are the only ways callers change it.
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}
		#endregion
		
		#endregion
		
		#region Hooks....3e1bdefb-3bad-4312-96ed-5e355a50cc4b
		
		protected override void OnLoad()
		{
			base.OnLoad();
			
		}
		
		/// <summary>
		/// Saved handlers run after the base save logic, with the current session and this entity.
		/// </summary>
		protected override void OnSave()
		{
			base.OnSave();
			if(SavedMethod != null)
			{
				SavedMethod.Invoke(_session, this);
			}
			
		}
		
		protected override void OnUpdate()
		{
			base.OnUpdate();
		}
		
		/// <summary>
		/// Deleted handlers run first, while ContextStereoType is still set; the link is then
		/// cleared before the base delete logic runs.
		/// </summary>
		protected override void OnDelete()
		{
			if(DeletedMethod != null)
			{
				DeletedMethod.Invoke(_session, this);
			}
			
			ContextStereoType = null;
			base.OnDelete();
		}
		
		/// <summary>
		/// Throws ValidationFailure either with the joined validator messages or with the recursion
		/// message; registered validators are checked before the structural constraint.
		/// </summary>
		public override void Validate()
		{
			base.Validate();
			
			if(ValidationMethod != null)
			{
				var message = string.Empty;
				// Each target of the multicast delegate is called on its own, so every validator's
				// message is collected rather than only the last return value.
				foreach(Func<DocumentTemplate, ISession, string> validationMethod in ValidationMethod.GetInvocationList())
				{
					// The messages are joined with a line break between them.
					message += (string.IsNullOrEmpty(message) ? "" : System.Environment.NewLine) + validationMethod(this, _session);
				}
				
				// When every validator returns null or empty text the combined message stays empty
				// and nothing is thrown.
				if (!string.IsNullOrEmpty(message))
				{
					throw new NHibernate.Classic.ValidationFailure(message);
				}
			}
			// Deleted entities skip the structural checks, since their links are being removed
			// anyway.
			if (!IsEntityDeleted)
            {
                CheckContraints();
            }
		}
		
		#region Constraints....50c46e51-2550-41ec-baf3-f89fbcf32a6f
        private void CheckContraints()
        {
            CheckForRecursiveDocumentComposition();
        }
		
		#region RecursiveDocumentComposition....1a47afef-6ff8-4a62-b708-fd99247975ce
        /// <summary>
        /// Starts the search at this template's own ParentTemplate, so a template that is its own
        /// direct owner is also caught.
        /// </summary>
        private void CheckForRecursiveDocumentComposition()
        {
            if (CheckForRecursiveDocument(this, ParentTemplate))
            {
                throw new NHibernate.Classic.ValidationFailure("_MESSAGE_|Entity_DocumentTemplateComposition_Validation_RecursiveDocumentCompositionNotAllowed");
            }
        }

        /// <summary>
        /// Returns true when targetDocument is reached from sourceDocument by following
        /// ParentTemplate owners and the ParentTemplate of each composition in
        /// ParentTemplateCompositions. Example: A.ParentTemplate is B and B.ParentTemplate is A;
        /// validating A calls this with (A, B), B has no compositions, the owner step calls (A, A),
        /// which returns true, and Validate throws.
        /// </summary>
        private bool CheckForRecursiveDocument(DocumentTemplate targetDocument, DocumentTemplate sourceDocument)
        {
            // A null on either side ends that branch of the walk, which is how a chain of owners
            // terminates.
            if (targetDocument == null || sourceDocument == null)
                return false;

            // Reference equality: the same loaded object instance, not an equal Id.
            if (targetDocument == sourceDocument)
                return true;

            // Composition links are followed before the owner chain; any branch reaching the
            // target ends the search at once.
            if (sourceDocument.ParentTemplateCompositions.Any(cur => CheckForRecursiveDocument(targetDocument, cur.ParentTemplate)))
                return true;


            if (CheckForRecursiveDocument(targetDocument, sourceDocument.ParentTemplate))
                return true;

            return false;
        }
		#endregion
		
		#endregion
		#endregion

		#region TemplateKind....902f6e08-b32c-44c0-8703-ebff68d27486
		
		private DocumentTemplateKind _templateKind;
		
		partial void OnTemplateKindUpdating(DocumentTemplateKind updatingValue);
		partial void OnTemplateKindUpdated();

		public virtual DocumentTemplateKind TemplateKind
		{
			get
			{
				OnTemplateKindReading();
				return _templateKind;
			}
			set
			{
				OnTemplateKindUpdating(value);
				_templateKind = value;
				OnTemplateKindUpdated();
			}
		}
		
		partial void OnTemplateKindReading();
		
		#endregion
		
		#region Path....5c44b48b-291b-468a-9045-b041bd29ba4a
		
		/// <summary>
		/// Cached storage path of the content stream; the file-stream service reads and updates it
		/// by reference on request, create and delete.
		/// </summary>
		private string _templateContentFilePath;
		/// <summary>
		/// These static handler lists are shared by all instances and changed only through the
		/// matching Add and Remove methods.
		/// </summary>
		private static Action<ISession, DocumentTemplate> _deletedMethod;
		private static Action<ISession, DocumentTemplate, string> _updatedMethod;
		private static Action<ISession, DocumentTemplate> _savedMethod;

		#endregion
		
		#region Navigations....a434aee9-83cf-4be5-8996-2444be863ca5
		
		#region ParentTemplateCompositions....0d76c52d-5a27-448a-b15c-9bcc72e71696

		/// <summary>
		/// Clients filtered to DocumentTemplateComposition. Each read builds a new snapshot list,
		/// so later changes to Clients are not reflected in a list already returned, and a null
		/// Clients gives an empty list.
		/// </summary>
		[Subsets(typeof(IElement), "Clients")]
		public virtual ReadOnlyCollection<DocumentTemplateComposition> ParentTemplateCompositions
		{
			get 
			{
				OnParentTemplateCompositionsReading();
				IList<DocumentTemplateComposition> results = new List<DocumentTemplateComposition>();
				
				if(Clients != null) 
				{
					foreach(IDependsRelationship result in Clients) 
					{
						DocumentTemplateComposition castElement = result as DocumentTemplateComposition;
						if((castElement != null) && true)
						{
							results.Add(castElement);
						}
					}
				}
				return new ReadOnlyCollection<DocumentTemplateComposition>(results);
			}
		}
		
		partial void OnParentTemplateCompositionsReading();
		
		#endregion

		#region ChildTemplateCompositions....0d236483-6990-48ce-81d5-dd883d5fef23

		/// <summary>
		/// Servers filtered to DocumentTemplateComposition; same snapshot and empty-on-null
		/// behaviour as above.
		/// </summary>
		[Subsets(typeof(IElement), "Servers")]
		public virtual ReadOnlyCollection<DocumentTemplateComposition> ChildTemplateCompositions
		{
			get 
			{
				OnChildTemplateCompositionsReading();
				IList<DocumentTemplateComposition> results = new List<DocumentTemplateComposition>();
				
				if(Servers != null) 
				{
					foreach(IDependsRelationship result in Servers) 
					{
						DocumentTemplateComposition castElement = result as DocumentTemplateComposition;
						if((castElement != null) && true)
						{
							results.Add(castElement);
						}
					}
				}
				return new ReadOnlyCollection<DocumentTemplateComposition>(results);
			}
		}
		
		partial void OnChildTemplateCompositionsReading();
		
		#endregion

		#region ParentDocumentTemplateReferences....1508c17c-0905-4a68-bde1-a157cd14b2c9

		/// <summary>
		/// Clients filtered to DocumentTemplateReference; a client of another type is left out
		/// rather than raising an error.
		/// </summary>
		[Subsets(typeof(IElement), "Clients")]
		public virtual ReadOnlyCollection<DocumentTemplateReference> ParentDocumentTemplateReferences
		{
			get 
			{
				OnParentDocumentTemplateReferencesReading();
				IList<DocumentTemplateReference> results = new List<DocumentTemplateReference>();
				
				if(Clients != null) 
				{
					foreach(IDependsRelationship result in Clients) 
					{
						DocumentTemplateReference castElement = result as DocumentTemplateReference;
						if((castElement != null) && true)
						{
							results.Add(castElement);
						}
					}
				}
				return new ReadOnlyCollection<DocumentTemplateReference>(results);
			}
		}
		
		partial void OnParentDocumentTemplateReferencesReading();
		
		#endregion

		#region ChildDocumentTemplateReferences....ece71b40-db18-423d-977b-1abe5d25d09c

		/// <summary>
		/// Servers filtered to DocumentTemplateReference, built fresh on every read.
		/// </summary>
		[Subsets(typeof(IElement), "Servers")]
		public virtual ReadOnlyCollection<DocumentTemplateReference> ChildDocumentTemplateReferences
		{
			get 
			{
				OnChildDocumentTemplateReferencesReading();
				IList<DocumentTemplateReference> results = new List<DocumentTemplateReference>();
				
				if(Servers != null) 
				{
					foreach(IDependsRelationship result in Servers) 
					{
						DocumentTemplateReference castElement = result as DocumentTemplateReference;
						if((castElement != null) && true)
						{
							results.Add(castElement);
						}
					}
				}
				return new ReadOnlyCollection<DocumentTemplateReference>(results);
			}
		}
		
		partial void OnChildDocumentTemplateReferencesReading();
		
		#endregion

		#region DocumentReferences....f17cdf32-b9b6-4f68-a918-c6e039b934b6

		/// <summary>
		/// Clients filtered to DocumentReference, built fresh on every read.
		/// </summary>
		[Subsets(typeof(IElement), "Clients")]
		public virtual ReadOnlyCollection<DocumentReference> DocumentReferences
		{
			get 
			{
				OnDocumentReferencesReading();
				IList<DocumentReference> results = new List<DocumentReference>();
				
				if(Clients != null) 
				{
					foreach(IDependsRelationship result in Clients) 
					{
						DocumentReference castElement = result as DocumentReference;
						if((castElement != null) && true)
						{
							results.Add(castElement);
						}
					}
				}
				return new ReadOnlyCollection<DocumentReference>(results);
			}
		}
		
		partial void OnDocumentReferencesReading();
		
		#endregion

		#endregion
		
		#region Methods....72cd39fb-bb54-4f23-ad7f-e8d75705bcfb
		public virtual bool ExistTemplateContentFileStream()
		{
			return ExistFileStream(TemplateContentId);
		}

		/// <summary>
		/// Delegates to the two-argument overload, which asks for a flush whenever the access is
		/// not read-only.
		/// </summary>
		public virtual System.IO.Stream GetTemplateContentFileStream(FileAccess fileAccess)
		{
			return GetFileStream(TemplateContentId, fileAccess);
		}

		public virtual void DeleteTemplateContentFileStream()
		{
			DeleteFileStream(TemplateContentId);
		}
		
			//Document FileStreamPropertyImplementation methods
		public virtual bool ExistFileStream(string fileStreamIdentifier)
		{
			if(fileStreamIdentifier == TemplateContentId)
			{
                return SqlServerFileStreamService.ExistDocumentFileStream(_session, this, TemplateContentId);
			}
			throw new System.Exception(string.Format(
				"filestream property '{0}' does not exist.", fileStreamIdentifier));
		}

		public virtual void DeleteFileStream(string fileStreamIdentifier)
		{
			if(fileStreamIdentifier == TemplateContentId)
			{
				// The entity is touched before the stream is removed; the path field is passed by
				// reference so the service can update the cached location.
				Touch();

                SqlServerFileStreamService.DeleteDocumentFileStream(_session, this, TemplateContentId, ref _templateContentFilePath);
				return;
			}
			throw new System.Exception(string.Format(
				"filestream property '{0}' does not exist.", fileStreamIdentifier));
		}
		
		#endregion

		
			#region ParentChildTemplate
		#region GenericNavigationEnd Child OwnedElements....d21b1227-5f12-44b6-a67e-2b881e43d855

		/// <summary>
		/// OwnedElements filtered to DocumentTemplate; these are templates whose Owner is this one,
		/// the inverse of ParentTemplate.
		/// </summary>
		[Subsets(typeof(IElement), "OwnedElements")]
		public virtual ReadOnlyCollection<DocumentTemplate> ChildTemplates
		{
			get 
			{
				OnChildTemplatesReading();
				IList<DocumentTemplate> results = new List<DocumentTemplate>();
				
				if(OwnedElements != null) 
				{
					foreach(IElement result in OwnedElements) 
					{
						DocumentTemplate castElement = result as DocumentTemplate;
						if((castElement != null) && true)
						{
							results.Add(castElement);
						}
					}
				}
				return new ReadOnlyCollection<DocumentTemplate>(results);
			}
		}
		
		partial void OnChildTemplatesReading();
		
		#endregion

		#region GenericNavigationEnd Parent Owner....cccbe366-e23b-454f-a72d-544b79edb7fc

		partial void OnParentTemplateUpdating(DocumentTemplate updatingValue);
		partial void OnParentTemplateUpdated();

		[Subsets(typeof(IElement), "Owner")]
		public virtual DocumentTemplate ParentTemplate
		{
			get
			{
				OnParentTemplateReading();
				// Same proxy reload and unproxy as Package, over the shared Owner slot; an owner
				// that is a package yields null here.
				var parentTemplate = InternalGetOwner();
				var proxyLoader = parentTemplate as INHibernateProxy;
				if ((proxyLoader != null) && (_session != null))
				{
					parentTemplate = _session.Get<DocumentTemplate>(parentTemplate.Id);
                    if (parentTemplate != null)
                    {
                        parentTemplate = (DocumentTemplate)_session.GetSessionImplementation().PersistenceContext.Unproxy(parentTemplate);
                    }
				}
				return parentTemplate as DocumentTemplate;
			}
			set
			{
				if ((Owner == null) || !Owner.Equals(value))
				{
					OnParentTemplateUpdating(value);
					Owner = value;
					OnParentTemplateUpdated();
				}
			}
		}
		
		partial void OnParentTemplateReading();
		
		#endregion
		
			#endregion
		
		
			#region Childs As
		#region OwnedElementNavigation As DocumentTemplateReference Childs....6b0ccbb2-cb0f-4984-9b8f-3147e2b43b75

		/// <summary>
		/// OwnedElements filtered to DocumentTemplateReference, built fresh on every read.
		/// </summary>
		[Subsets(typeof(IElement), "OwnedElements")]
		public virtual ReadOnlyCollection<DocumentTemplateReference> ChildsAsDocumentTemplateReferences
		{
			get 
			{
				OnChildsAsDocumentTemplateReferencesReading();
				IList<DocumentTemplateReference> results = new List<DocumentTemplateReference>();
				
				if(OwnedElements != null) 
				{
					foreach(IElement result in OwnedElements) 
					{
						DocumentTemplateReference castElement = result as DocumentTemplateReference;
						if((castElement != null) && true)
						{
							results.Add(castElement);
						}
					}
				}
				return new ReadOnlyCollection<DocumentTemplateReference>(results);
			}
		}
		
		partial void OnChildsAsDocumentTemplateReferencesReading();
		
		#endregion

		#region OwnedElementNavigation As DocumentTemplateComposition Childs....64458bc8-a746-44f2-a3a7-bb1d33ee3d93

		/// <summary>
		/// OwnedElements filtered to DocumentTemplateComposition, built fresh on every read.
		/// </summary>
		[Subsets(typeof(IElement), "OwnedElements")]
		public virtual ReadOnlyCollection<DocumentTemplateComposition> ChildsAsDocumentTemplateCompositions
		{
			get 
			{
				OnChildsAsDocumentTemplateCompositionsReading();
				IList<DocumentTemplateComposition> results = new List<DocumentTemplateComposition>();
				
				if(OwnedElements != null) 
				{
					foreach(IElement result in OwnedElements) 
					{
						DocumentTemplateComposition castElement = result as DocumentTemplateComposition;
						if((castElement != null) && true)
						{
							results.Add(castElement);
						}
					}
				}
				return new ReadOnlyCollection<DocumentTemplateComposition>(results);
			}
		}
		
		partial void OnChildsAsDocumentTemplateCompositionsReading();
		
		#endregion

			#endregion
		
		
		#region Methods....46cdd311-e565-4666-9ad0-4d15d5bcfbb8
		public virtual Stream GetFileStream(string fileStreamIdentifier, FileAccess fileAccess)
		{
			// ensureEntityIsFlushed is derived from the access mode: Read gives false, while Write
			// or ReadWrite give true.
			return GetFileStream(fileStreamIdentifier, fileAccess != FileAccess.Read, fileAccess);
		}
		public static void AddValidationMethod(Func<DocumentTemplate, ISession, string> validationMethod)
		{
			// Appends to the shared invocation list; registering the same delegate twice makes it
			// run twice during validation.
			ValidationMethod = (Func<DocumentTemplate, ISession, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
		}
        
		/// <summary>
		/// Fires the content reading hook, then hands the cached path field by reference to the
		/// private worker; unknown identifiers throw.
		/// </summary>
		public virtual Stream GetFileStream(string fileStreamIdentifier, bool ensureEntityIsFlushed, FileAccess fileAccess)
		{
			if(fileStreamIdentifier == TemplateContentId)
			{
				OnTemplateContentFileStreamReading(null);

				return GetFileStream(TemplateContentId, ensureEntityIsFlushed, ref _templateContentFilePath, fileAccess);
			}
			throw new System.Exception(string.Format(
				"filestream property '{0}' does not exist.", fileStreamIdentifier));
		}
		public static void RemoveValidationMethod(Func<DocumentTemplate, ISession, string> validationMethod)
		{
			// Delegate.Remove drops the last matching registration; removing one that was never
			// added leaves the list unchanged.
			ValidationMethod = (Func<DocumentTemplate, ISession, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
		}
		#endregion
		
		
		/// <summary>
		/// Requests the stream first. Non-read access touches the entity. When no stream exists and
		/// write access is wanted, the stream is created and requested again, but only if no path
		/// is cached yet.
		/// </summary>
		private Stream GetFileStream(string fileStreamColumnName, bool ensureEntityIsFlushed, ref string filePath, FileAccess fileAccess)
		{
            var fileStream = SqlServerFileStreamService.RequestDocumentFileStream(_session, this, fileStreamColumnName, ref filePath, fileAccess);

			if(fileAccess != FileAccess.Read) Touch();

			// A read never creates storage, so it may return null when no content exists.
			if(fileStream != null || fileAccess == FileAccess.Read) return fileStream;

			// If a path is cached but the request still gave no stream, nothing is created and
			// null is returned.
			if(String.IsNullOrEmpty(filePath)) 
			{
                SqlServerFileStreamService.CreateDocumentFileStream(_session, this, fileStreamColumnName, ensureEntityIsFlushed, ref filePath);

				fileStream = SqlServerFileStreamService.RequestDocumentFileStream(_session, this, fileStreamColumnName, ref filePath, fileAccess);
			}
			return fileStream;
		}		

		#region DeletedMethod....0fdca00d-7ad1-4154-8cae-229124b92e31
		public static Action<ISession, DocumentTemplate> DeletedMethod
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
		public static void AddDeletedMethod(Action<ISession, DocumentTemplate> deletedMethod)
		{
			// Handlers run from OnDelete in registration order, before the entity's stereotype
			// link is cleared.
			DeletedMethod = (Action<ISession, DocumentTemplate>)System.Delegate.Combine(DeletedMethod, deletedMethod);
		}
		public static void RemoveDeletedMethod(Action<ISession, DocumentTemplate> deletedMethod)
		{
			DeletedMethod = (Action<ISession, DocumentTemplate>)System.Delegate.Remove(DeletedMethod, deletedMethod);
		}
		#endregion
		#region UpdatedMethod....1c32a80a-5fbf-4dcc-bd2c-711020fe0ee6
		public static Action<ISession, DocumentTemplate, string> UpdatedMethod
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
		/// <summary>
		/// Update handlers get the session, the entity and the changed property name, for example
		/// "Checksum".
		/// </summary>
		public static void AddUpdatedMethod(Action<ISession, DocumentTemplate, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, DocumentTemplate, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		public static void RemoveUpdatedMethod(Action<ISession, DocumentTemplate, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, DocumentTemplate, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
		}
		#endregion
		#region SavedMethod....b84495ea-bf90-48f3-9ad3-9f5ef9f5186b
		public static Action<ISession, DocumentTemplate> SavedMethod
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
		/// <summary>
		/// Saved handlers run from OnSave after base.OnSave.
		/// </summary>
		public static void AddSavedMethod(Action<ISession, DocumentTemplate> savedMethod)
		{
			SavedMethod = (Action<ISession, DocumentTemplate>)System.Delegate.Combine(SavedMethod, savedMethod);
		}
		public static void RemoveSavedMethod(Action<ISession, DocumentTemplate> savedMethod)
		{
			SavedMethod = (Action<ISession, DocumentTemplate>)System.Delegate.Remove(SavedMethod, savedMethod);
		}
		#endregion
		
		#region StereotypeDescriptionTemplates....b16063a7-d891-40ae-ae5e-658c0b349b9a
		/// <summary>
		/// Backing list that may hold NHibernate proxies; the public getter resolves them before
		/// returning.
		/// </summary>
		private IList<StereotypeDescriptionTemplate> _stereotypeDescriptionTemplates = new List<StereotypeDescriptionTemplate>();
		
		partial void OnStereotypeDescriptionTemplatesReading();
		
		/// <summary>
		/// Returns a read-only copy in which each proxy is initialized and replaced by its
		/// implementation, so callers never get uninitialized items.
		/// </summary>
		public virtual ReadOnlyCollection<StereotypeDescriptionTemplate> StereotypeDescriptionTemplates
		{
			get
			{
				OnStereotypeDescriptionTemplatesReading();
				var stereotypeDescriptionTemplates = new List<StereotypeDescriptionTemplate>();
				for (int i = 0; i < _stereotypeDescriptionTemplates.Count; i++)
				{
					var item = _stereotypeDescriptionTemplates[i];
					var persistentProxy = item as INHibernateProxy;
					if (persistentProxy != null)
					{
						var lazyInitializer = persistentProxy.HibernateLazyInitializer;
						if (lazyInitializer.IsUninitialized)
						{
							lazyInitializer.Initialize();
						}
						item = (StereotypeDescriptionTemplate)lazyInitializer.GetImplementation();
					}
					stereotypeDescriptionTemplates.Add(item);
				}
				return stereotypeDescriptionTemplates.AsReadOnly();
			}
		}

		/// <summary>
		/// Changes the list only indirectly: it assigns the item's DescriptionDocumentTemplate when
		/// it does not already point here, while the Internal method below is the one that touches
		/// the backing list.
		/// </summary>
		public virtual void AddItemToStereotypeDescriptionTemplates(StereotypeDescriptionTemplate item)
		{
			if(item.DescriptionDocumentTemplate != this)
			{
				item.DescriptionDocumentTemplate = this;
			}
		}

		
		protected internal virtual void InternalAddItemToStereotypeDescriptionTemplates(StereotypeDescriptionTemplate item)
		{
			_stereotypeDescriptionTemplates.Add(item);
		}

		/// <summary>
		/// Does nothing once this template is deleted. A deleted item is dropped from the list
		/// directly; a live item only has its back-reference cleared, and only when that reference
		/// points at this template.
		/// </summary>
		public virtual void RemoveItemFromStereotypeDescriptionTemplates(StereotypeDescriptionTemplate item)
		{
			if(IsEntityDeleted)
			{
				return;
			}
			
			if(item.IsEntityDeleted)
			{
				InternalRemoveItemFromStereotypeDescriptionTemplates(item);
				return; 
			}
			
			if(item.DescriptionDocumentTemplate == this)
			{
				item.DescriptionDocumentTemplate = null;
			}
		}

		/// <summary>
		/// Leaves the list untouched once this template is deleted.
		/// </summary>
		protected internal virtual void InternalRemoveItemFromStereotypeDescriptionTemplates(StereotypeDescriptionTemplate item)
		{
			if(!IsEntityDeleted)
			{
				_stereotypeDescriptionTemplates.Remove(item);
			}
		}

		#endregion
		#region property Checksum....1ab7fb5c-12e9-416a-87e9-acada0f30b04
		
		private string _checksum;

		partial void OnChecksumUpdating(string updatingValue);
		partial void OnChecksumUpdated();
		partial void OnChecksumReading();
		
		#endregion

		#region Checksum....3e7a08d4-c606-42f9-858f-4c5128c999bf
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual string Checksum
		{
			get
			{
				OnChecksumReading();
				return _checksum;
			}
			// The setter calls the update handlers with "Checksum" before OnChecksumUpdated, and
			// does so on every assignment, including an unchanged value.
			set
			{
				OnChecksumUpdating(value);
				_checksum = value;
				InvokeUpdatedMethods("Checksum");
				OnChecksumUpdated();
			}
		}
		#endregion
		
		/// <summary>
		/// This type's static update handlers run before the base implementation's own handling of
		/// the same property name.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod.Invoke(_session, this, propertyName);
			}
			
			
			base.InvokeUpdatedMethods(propertyName); 
		}
	}
}
