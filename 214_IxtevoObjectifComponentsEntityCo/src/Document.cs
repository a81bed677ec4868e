/*
 * Document entity persisted through NHibernate, built on a base class whose lifecycle and
 * validation methods it overrides and chains to. Package, ParentDocument and ParentAsPattern are
 * typed views over the one inherited Owner reference. Each of them reloads and unproxies a lazy
 * owner through the session before casting. The collection properties filter the inherited
 * Clients, Servers and OwnedElements into fresh read-only snapshots. Static hook registries for
 * validation, delete, update and save are shared by every Document. Content is stored as a file
 * stream through SqlServerFileStreamService, keyed by the single identifier "Content". Validation
 * rejects owner or composition chains that lead back to the document itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Threading;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	using System;
	using System.Collections;
	using NHibernate;
	using Ixtevo.RiaFramework.RiaServices.RiaLargeDataTransfer;

	/// <summary>
	///	Document entity.
	/// </summary>
    [AllowedCopyMoveActionAttribute(CopyMoveAction.CopyAndMove)]
    [SemanticEntityName("Document")]
    public class Document: IElement, ILargeDataTransfer
    {
        private string _dataFormat;
        /// <summary>
        /// Static delegate registries are shared by every Document instance. They are kept separate
        /// from any hooks the base class keeps.
        /// </summary>
        private static Func<Document, ISession, string> _validationMethod = null;
        /// <summary>
        /// Cached file-stream path, passed by ref to SqlServerFileStreamService so the service can
        /// fill it in on create and reset it on delete.
        /// </summary>
        private string _contentFilePath;
        /// <summary>
        /// The only file-stream identifier this entity accepts; every identifier-based file-stream
        /// method throws for any other name.
        /// </summary>
        private const string ContentId = "Content";
        /// <summary>
        /// Raw mapped references that may hold NHibernate proxies; the ContextElement and
        /// ContextStereoType getters unwrap them.
        /// </summary>
        private IElement _contextElement;
        private IStereoType _contextStereoType;
        private static Action<ISession, Document> _deletedMethod = null;
        private static Action<ISession, Document, string> _updatedMethod = null;
        private static Action<ISession, Document> _savedMethod = null;

        public virtual string DataFormat
        {
            get => this._dataFormat;
            set => this._dataFormat = value;
        }
        public virtual string ContentIdentifier => ContentId;
        /// <summary>
        /// A typed view of the inherited Owner: it returns the owner only when it is a package and
        /// null otherwise.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual IPackage Package
        {
            get
            {
                var owner = InternalGetOwner();

                // A lazy proxy's runtime type need not be the concrete owner type, so the `as
                // IPackage` cast could fail on it. The owner is loaded by Id and unproxied first.
                // Without a session, the raw owner is cast as it is.
                if (owner is INHibernateProxy && _session is not null)
                {
                    owner = _session.Get<IPackage>(owner.Id);
                    if (owner is not null)
                    {
                        owner = (IPackage)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
                    }
                }

                return owner as IPackage;
            }
            // Owner is assigned only when it differs from the new value, so setting the current
            // owner again leaves Owner untouched.
            set
            { if (Owner is null || !Owner.Equals(value)) Owner = value; }
        }
        
        /// <summary>
        /// The setter is private, so callers change the registry only through AddValidationMethod
        /// and RemoveValidationMethod. Each change swaps the whole combined delegate.
        /// </summary>
        public static Func<Document, ISession, string> ValidationMethod
        {
            get => _validationMethod;
            private set => System.Threading.Interlocked.Exchange(ref _validationMethod, value);
        }

        protected override void OnLoad()
        {
            base.OnLoad();
        }

        /// <summary>
        /// The base save logic runs first, and only then are the Document-specific save hooks
        /// called with the current session.
        /// </summary>
        protected override void OnSave()
        {
            base.OnSave();

            SavedMethod?.Invoke(this._session, this);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        /// <summary>
        /// Delete hooks run while ContextElement and ContextStereoType are still set, so they can
        /// still read them. The two references are cleared next, and base.OnDelete runs last.
        /// </summary>
        protected override void OnDelete()
        {
            //-- Document post-delete event:

            //-- Call delete method, if assigned
            DeletedMethod?.Invoke(this._session, this);

            // remove from oppposite side, if exists
            ContextElement = null;
            ContextStereoType = null;
            // Call delete method of the entity base class
            base.OnDelete();
        }

        /// <summary>
        /// Checks run in a fixed order: base validation first, then every registered Document
        /// validator, then the recursion check. The first failing stage throws ValidationFailure,
        /// and later stages do not run.
        /// </summary>
        public override void Validate()
        {
            base.Validate();

            //call of the registered methods
            if (ValidationMethod != null)
            {
                var message = string.Empty;
                // Each delegate in the invocation list is called on its own, because invoking a
                // multicast Func returns only the last result. Non-empty results are joined with
                // line breaks.
                foreach (Func<Document, ISession, string> itm in ValidationMethod.GetInvocationList())
                    message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + itm(this, _session);
                if (!string.IsNullOrEmpty(message))
                    throw new ValidationFailure(message);
            }

            // A document being deleted skips the recursion check, so a delete is not blocked by a
            // cycle in its structure.
            if (!IsEntityDeleted)
            {
                this.CheckContraints();
            }
        }

        private void CheckContraints()
        {
            this.CheckForRecursiveDocument();
        }

        /// <summary>
        /// The check starts from the direct owner, so a document that owns itself fails at once.
        /// </summary>
        private void CheckForRecursiveDocument()
        {
            if (this.CheckForRecursiveDocument(this, this.ParentDocument))
            {
                throw new ValidationFailure("_MESSAGE_|Entity_DocumentComposition_Validation_RecursiveDocumentCompositionNotAllowed");
            }
        }

        /// <summary>
        /// Searches upward from sourceDocument for targetDocument, following both the
        /// ParentDocument of each parent composition and the owner chain. Example: if A is owned by
        /// B and B is owned by A, then (A, B) finds B unequal to A and recurses on B's
        /// ParentDocument, which is A, so it returns true.
        /// </summary>
        private bool CheckForRecursiveDocument(Document targetDocument, Document sourceDocument)
        {
            if (targetDocument is null || sourceDocument is null)
                return false;

            // A null document at either end ends that branch with false.
            if (targetDocument is Document && sourceDocument is Document && targetDocument == sourceDocument) return true;

            // check if there is a new relation to the parent document, which refers to the child document
            if (sourceDocument.ParentDocumentCompositions.Any(cur => this.CheckForRecursiveDocument(targetDocument, cur.ParentDocument)))   // checking for the targetDocument in the ParentDocument of the soureDocument
            {
                return true;
            }

            // After the composition branches, the plain owner chain is followed.
            if (this.CheckForRecursiveDocument(targetDocument, sourceDocument.ParentDocument))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// ParentDocumentComposition is the list of all current DocumentCompositions that refer to this document as Client.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Clients")]
        public virtual ReadOnlyCollection<DocumentComposition> ParentDocumentCompositions
        {
            // A new list is built on every read, so the result is a snapshot in the order of
            // Clients. A null Clients gives an empty collection.
            get
            {
                IList<DocumentComposition> res = new List<DocumentComposition>();
                if (this.Clients is not null)
                {
                    foreach (var item in this.Clients)
                    {
                        if (item is DocumentComposition documentComposition && documentComposition is not null)
                            res.Add(documentComposition);
                    }
                }

                return new ReadOnlyCollection<DocumentComposition>(res);
            }
        }

        /// <summary>
        /// ChildDocumentComposition.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Servers")]
        public virtual ReadOnlyCollection<DocumentComposition> ChildDocumentCompositions
        {
            // This is a snapshot of the Servers entries that are DocumentCompositions. A null
            // Servers gives an empty collection.
            get
            {
                IList<DocumentComposition> res = new List<DocumentComposition>();
                if (this.Servers is not null)
                {
                    foreach (var item in this.Servers)
                    {
                        if (item is DocumentComposition documentComposition && documentComposition is not null)
                            res.Add(documentComposition);
                    }
                }

                return new ReadOnlyCollection<DocumentComposition>(res);
            }
        }

        /// <summary>
        /// ChildDocument
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<Document> ChildDocuments
        {
            // Only owned elements that are Documents are included. Any other owned element types
            // are left out.
            get
            {
                IList<Document> res = new List<Document>();
                if (this.OwnedElements is not null)
                {
                    foreach (var item in this.OwnedElements)
                    {
                        if (item is Document document && document is not null)
                            res.Add(document);
                    }
                }

                return new ReadOnlyCollection<Document>(res);
            }
        }

        /// <summary>
        /// Parent
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual Document ParentDocument
        {
            // It follows the same owner-unproxying path as Package, but returns the owner only
            // when it is a Document.
            get
            {
                var owner = InternalGetOwner();

                if (owner is INHibernateProxy && _session is not null)
                {
                    owner = _session.Get<Document>(owner.Id);
                    if (owner is not null)
                    {
                        owner = (Document)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
                    }
                }
                
                return owner as Document;
            }
            set
            { if (Owner is null || !Owner.Equals(value)) Owner = value; }
        }

        /// <summary>
        /// DocumentTemplateReferences is the list of Children DocumentReferences.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Servers")]
        public virtual ReadOnlyCollection<DocumentReference> DocumentTemplateReferences
        {
            // These are the DocumentReferences found among Servers. ChildsAsDocumentReferences
            // instead picks DocumentReferences from OwnedElements.
            get
            {
                IList<DocumentReference> res = new List<DocumentReference>();
                if (this.Servers is not null)
                {
                    foreach (var item in this.Servers)
                    {
                        if (item is DocumentReference documentReference && documentReference is not null)
                            res.Add(documentReference);
                    }
                }

                return new ReadOnlyCollection<DocumentReference>(res);
            }
        }

        /// <summary>
        /// Check if this document has a content file stream association
        /// </summary>
        /// <returns>returns true if a content file stream association is found</returns>
        public virtual bool ExistContentFileStream() => this.ExistFileStream(ContentId);

        /// <summary>
        /// Get the content file stream object
        /// </summary>
        /// <returns>returns the file stream object</returns>
        public virtual Stream GetContentFileStream(FileAccess fileAccess) => GetFileStream(ContentId, fileAccess);

        /// <summary>
        /// Delete the content file stream
        /// </summary>
        public virtual  void DeleteContentFileStream()
        {
            DeleteFileStream(ContentId);
        }

        /// <summary>
        /// Check the existence a filestream object to a given column
        /// </summary>
        /// <param name="fileStreamIdentifier">Identifier of the file stream</param>
        /// <returns>returns true when a file stream object exists</returns>
        public virtual bool ExistFileStream(string fileStreamIdentifier)
        {
            // The session and the entity are passed so the service can find this document's row
            // for the given column.
            if (fileStreamIdentifier == ContentId)
            {
                return SqlServerFileStreamService.ExistDocumentFileStream(this._session, this, ContentId);
            }
            throw new Exception(String.Format("filestream property '{0}' does not exist.", fileStreamIdentifier));
        }

        /// <summary>
        /// The getter forces a lazy proxy to load, even if that needs a database round trip, and
        /// returns the real object. Callers never see the proxy.
        /// </summary>
        public virtual IElement ContextElement
		{
			get
			{
                if (_contextElement is INHibernateProxy)
                {
                    NHibernate.Proxy.INHibernateProxy hibernateProxy = (_contextElement as NHibernate.Proxy.INHibernateProxy);
                    NHibernate.Proxy.ILazyInitializer hibernateLazyInitializer = hibernateProxy.HibernateLazyInitializer;
                    if (hibernateLazyInitializer.IsUninitialized)
                    {
                        hibernateLazyInitializer.Initialize();
                    }
                    return (IElement)hibernateLazyInitializer.GetImplementation();
                }

                return _contextElement;
			}
			set
			{
                 // The field is written only when the new value differs from the stored one.
                 if (_contextElement != value)
                    _contextElement = value;
			}
		}

        public virtual void DeleteFileStream(string fileStreamIdentifier)
        {
            if (fileStreamIdentifier == ContentId)
            {
                // Touch is called before the file stream is deleted. The cached path is passed by
                // ref so the service can update it.
                Touch();
                SqlServerFileStreamService.DeleteDocumentFileStream(this._session, this, ContentId, ref this._contentFilePath);
            }
            else
            {
                throw new Exception(String.Format("filestream property '{0}' does not exist.", fileStreamIdentifier));
            }
        }

        /// <summary>
        /// WarpedContents as DocumentReferences
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<DocumentReference> ChildsAsDocumentReferences
        {
            // These are the DocumentReferences that are owned by this document, not those linked
            // through Servers.
            get
            {
                IList<DocumentReference> res = new List<DocumentReference>();
                if (this.OwnedElements is not null)
                {
                    foreach (var item in this.OwnedElements)
                    {
                        if (item is DocumentReference documentReference && documentReference is not null)
                            res.Add(documentReference);
                    }
                }

                return new ReadOnlyCollection<DocumentReference>(res);
            }
        }

        /// <summary>
        /// WarpedContents as DocumentCompositions
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<DocumentComposition> ChildsAsDocumentCompositions
        {
            get
            {
                IList<DocumentComposition> res = new List<DocumentComposition>();
                if (this.OwnedElements is not null)
                {
                    foreach (var item in this.OwnedElements)
                    {
                        if (item is DocumentComposition documentComposition && documentComposition is not null)
                            res.Add(documentComposition);
                    }
                }

                return new ReadOnlyCollection<DocumentComposition>(res);
            }
        }


        /// <summary>
        /// Adds a <see cref="Func<Document, ISession, string>"/> method..
        /// </summary>
        /// <param name="validationMethod">The method to add.</param>
        public static void AddValidationMethod(Func<Document, ISession, string> validationMethod)
        {
            // Delegates are combined with +=, and each call adds one more entry to the invocation
            // list. Removing a delegate that was never added leaves the list unchanged.
            ValidationMethod += validationMethod;
        }

        /// <summary>
        /// Removes a <see cref="Func<Document, ISession, string>"/> method..
        /// </summary>
        /// <param name="validationMethod">The method to remove.</param>
        public static void RemoveValidationMethod(Func<Document, ISession, string> validationMethod)
        {
            ValidationMethod -= validationMethod;
        }

        /// <summary>
        /// Returns the object that is stored for the given
        ///  reference attribute casted to a typed instance.
        /// </summary>
        /// <typeparam>The to be returned type.</typeparam>
        /// <returns>The target element as type T</returns>
        public virtual T GetContextElementAs<T>()
        {
            // Reads the field directly rather than through ContextElement, so it never calls a
            // proxy's initializer directly.
            IElement _unproxiedContextElement = this._contextElement;
            object contextElementHelper = _unproxiedContextElement;
            // With a session, a proxy is replaced by the entity loaded as T by Id and then
            // unproxied. Without a session, the proxy itself is tested against T.
            if (_unproxiedContextElement is INHibernateProxy && this._session is not null)
            {
                contextElementHelper = this._session.Get<T>(_unproxiedContextElement.Id);
                if (contextElementHelper is not null)
                {
                    contextElementHelper = (T)this._session.GetSessionImplementation().PersistenceContext.Unproxy(contextElementHelper);
                }
            }
            // cast to T
            if (contextElementHelper is T t)
                return t;
            else
                return default;
        }

		/// <summary>
		/// Uses the same proxy-unwrapping getter and change-only setter as ContextElement.
		/// </summary>
		public virtual IStereoType ContextStereoType
		{
			get
			{
                if (_contextStereoType is INHibernateProxy)
                {
                    NHibernate.Proxy.INHibernateProxy hibernateProxy = (_contextStereoType as NHibernate.Proxy.INHibernateProxy);
                    NHibernate.Proxy.ILazyInitializer hibernateLazyInitializer = hibernateProxy.HibernateLazyInitializer;
                    if (hibernateLazyInitializer.IsUninitialized)
                    {
                        hibernateLazyInitializer.Initialize();
                    }
                    return (IStereoType)hibernateLazyInitializer.GetImplementation();
                }

                return _contextStereoType;
			}
			set
			{
                 if (_contextStereoType != value)
                    _contextStereoType = value;
			}
		}

        /// <summary>
        /// Get the filestream object.
        /// </summary>
        /// <param name="fileStreamIdentifier">Identifier of the file stream.</param>
        /// <returns>Returns the corresponding filestream object</returns>
        public virtual Stream GetFileStream(string fileStreamIdentifier, FileAccess fileAccess)
        {
            // Every access other than Read asks for the entity to be flushed. Example:
            // FileAccess.Write passes true and FileAccess.Read passes false.
            return this.GetFileStream(fileStreamIdentifier, (fileAccess != FileAccess.Read), fileAccess);
        }

        /// <summary>
        /// Get the filestream object.
        /// </summary>
        /// <param name="fileStreamIdentifier">Identifier of the file stream.</param>
        /// <param name="ensureEntityIsFlushed">Parameter for internal usage only, dont use!</param>
        /// <returns>Returns the corresponding filestream object</returns>
        public virtual Stream GetFileStream(string fileStreamIdentifier, bool ensureEntityIsFlushed, FileAccess fileAccess)
        {
            // The identifier is checked here so that only "Content" reaches the private helper,
            // together with its cached path field.
            if (fileStreamIdentifier == ContentId)
            {
                return this.GetFileStream(ContentId, ensureEntityIsFlushed, ref _contentFilePath, fileAccess);
            }
            throw new Exception(String.Format("filestream property '{0}' does not exist.", fileStreamIdentifier));
        }

        /// <summary>
        /// Tries to open an existing stream first. A write request calls Touch whether or not a
        /// stream exists.
        /// </summary>
        private Stream GetFileStream(string fileStreamColumnName, bool ensureEntityIsFlushed, ref string filePath, FileAccess fileAccess)
        {
            var res = SqlServerFileStreamService.RequestDocumentFileStream(this._session, this, fileStreamColumnName, ref filePath, fileAccess);
            // update, if write access is requested
            if (fileAccess != FileAccess.Read)
            {
                Touch();
            }

            // An existing stream is returned as it is. A read with no stream returns null rather
            // than creating one.
            if (res is not null)
                return res;

            // create if fileAccess grants it and the stream for writing is not already created
            if (fileAccess == FileAccess.Read)
                return res;

            // The stream is created only when no path is cached, and then requested again.
            // Example: the first write gets null with an empty path, so it creates the stream and
            // requests it again. If a path is cached but no stream is returned, the result is
            // null.
            if (string.IsNullOrEmpty(filePath))
            {
                SqlServerFileStreamService.CreateDocumentFileStream(this._session, this, fileStreamColumnName, ensureEntityIsFlushed, ref filePath);
                res = SqlServerFileStreamService.RequestDocumentFileStream(this._session, this, fileStreamColumnName, ref filePath, fileAccess);
            }
            return res;
        }

        /// <summary>
        /// Parent
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual Pattern ParentAsPattern
        {
            // It follows the same owner-unproxying path as Package, but returns the owner only
            // when it is a Pattern.
            get 
            {
                var owner = InternalGetOwner();

                if (owner is INHibernateProxy && _session is not null)
                {
                    owner = _session.Get<Pattern>(owner.Id);
                    if (owner is not null)
                    {
                        owner = (Pattern)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
                    }
                }
                
                return owner as Pattern; 
            }
            set 
            { if (this.Owner is null || !this.Owner.Equals(value) ) this.Owner = value; }
        }

        /// <summary>
        /// Hooks added here run in OnDelete before the context references are cleared.
        /// </summary>
        public static Action<ISession, Document> DeletedMethod
        {
            get => _deletedMethod;
            private set => System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
        }
        /// <summary>
        /// Adds a <see cref="Action<ISession, Document>"/> method..
        /// </summary>
        /// <param name="deletedMethod">The method to add.</param>
        public static void AddDeletedMethod(Action<ISession, Document> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        /// <summary>
        /// Removes a <see cref="Action<ISession, Document>"/> method..
        /// </summary>
        /// <param name="deletedMethod">The method to remove.</param>
        public static void RemoveDeletedMethod(Action<ISession, Document> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        /// <summary>
        /// Hooks added here receive the session, the document and the name of the property that
        /// changed.
        /// </summary>
        public static Action<ISession, Document, string> UpdatedMethod
        {
            get => _updatedMethod;
            private set => System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
        }
        /// <summary>
        /// Adds a <see cref="Action<ISession, Document, string>"/> method..
        /// </summary>
        /// <param name="updatedMethod">The method to add.</param>
        public static void AddUpdatedMethod(Action<ISession, Document, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        /// <summary>
        /// Removes a <see cref="Action<ISession, Document, string>"/> method..
        /// </summary>
        /// <param name="updatedMethod">The method to remove.</param>
        public static void RemoveUpdatedMethod(Action<ISession, Document, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        /// <summary>
        /// Hooks added here run in OnSave, after the base save logic.
        /// </summary>
        public static Action<ISession, Document> SavedMethod
        {
            get => _savedMethod;
            private set => System.Threading.Interlocked.Exchange(ref _savedMethod, value);
        }
        /// <summary>
        /// Adds a <see cref="Action<ISession, Document>"/> method..
        /// </summary>
        /// <param name="savedMethod">The method to add.</param>
        public static void AddSavedMethod(Action<ISession, Document> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        /// <summary>
        /// Removes a <see cref="Action<ISession, Document>"/> method..
        /// </summary>
        /// <param name="savedMethod">The method to remove.</param>
        public static void RemoveSavedMethod(Action<ISession, Document> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        /// <summary>
        /// A nullable UID stored in this document, mapped with NoAccess for queries.
        /// </summary>
        private System.Nullable<System.Guid> _documentTemplateUid;
        private string _checksum;

        /// <summary>
        /// The DocumentTemplate UID.
        /// </summary>
        [QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
        public virtual System.Nullable<System.Guid> DocumentTemplateUid
        {
            get => _documentTemplateUid;
            // Update hooks are called on every assignment, even when the new value equals the old
            // one.
            set
            {
                _documentTemplateUid = value;
                this.InvokeUpdatedMethods("DocumentTemplateUid");
            }
        }

        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
        public virtual string Checksum
        {
            get => _checksum;
            // Works like DocumentTemplateUid: every assignment calls the update hooks with the
            // property name "Checksum".
            set
            {
                _checksum = value;
                this.InvokeUpdatedMethods("Checksum");
            }
        }
        
        /// <summary>
        /// Document hooks run before the base class's hooks. A hook that throws stops
        /// base.InvokeUpdatedMethods from running.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod is not null)
            {
                UpdatedMethod(this._session, this, propertyName);
            }
            base.InvokeUpdatedMethods(propertyName);
        }

    }
}
