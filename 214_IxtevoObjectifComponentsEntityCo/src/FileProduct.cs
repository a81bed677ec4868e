#region Using Directives
using System;
using System.IO;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.RiaLargeDataTransfer;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Intercept;
using NHibernate.Hql;
using NHibernate.Proxy;
using NHibernate.SqlCommand;
using NHibernate.Criterion;
using NHibernate.Transform;
using NHibernate.Type;
using NHibernate.AdoNet;
using Ixtevo.RiaFramework.RiaServices;
#endregion

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>
    /// <para>
    /// --------------------------------------------------
    /// Class: FileProduct
    /// =========================================================================
    ///
    /// Description
    /// -----------
    /// Represents a store location for one type of file. The file can contain text, graphic images, sound, or other objects. A file is
    /// a collection of data that is stored on a computer's hard disk or on some other storage device and treated as a unit.
    ///
    /// Responsibilities
    /// ----------------
    /// Keeps track of information about the file that the file server does not maintain.
    ///
    /// Attributes
    /// ----------------
    /// FileCreationDate
    /// FileModificationDate
    /// FileAccessDate
    /// FileSizeInBytes
    /// FileAttributes
    /// CheckOutPath
    /// CheckOutDate
    /// CheckOutComputer
    /// Checksum
    /// FileDescription
    /// FileExtension
    /// FileDescriptionAsPlainText
    /// </para>
    /// </summary>
    [SemanticEntityName("FileProduct")]
    [AllowedCopyMoveAction(CopyMoveAction.Move | CopyMoveAction.Copy, false)]
    public class FileProduct : IElement, ILargeDataTransfer
    {

        private DateTime _fileCreationDate;
        /// <summary>
        /// <para>
        /// Contains the date and time that the file was created.
        /// </para>
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
        [TimeFormatAttribute(TimeFormatKind.Local)]
        public virtual DateTime FileCreationDate { get { return _fileCreationDate; } set { _fileCreationDate = value; } }

        private DateTime _fileModificationDate;
        /// <summary>
        /// <para>
        /// Contains the date and time that the file was last updated by an application.
        /// </para>
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
        [TimeFormatAttribute(TimeFormatKind.Local)]
        public virtual DateTime FileModificationDate { get { return _fileModificationDate; } set { _fileModificationDate = value; } }

        private DateTime _fileAccessDate;
        /// <summary>
        /// <para>
        /// Contains the date and time that the file was last accessed.
        /// </para>
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
        [TimeFormatAttribute(TimeFormatKind.Local)]
        public virtual DateTime FileAccessDate { get { return _fileAccessDate; } set { _fileAccessDate = value; } }

        private long _fileSizeInBytes;
        /// <summary>
        /// Contains the size of this file in bytes.
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
        public virtual long FileSizeInBytes { get { return _fileSizeInBytes; } set { _fileSizeInBytes = value; } }

        private long _fileAttributes;
        /// <summary>
        /// <para>
        /// FileAttributes describes the read-only/hidden/system/directory/archive/encrypted/compressed attributes of the file as a bit pattern.
        /// </para>
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public virtual long FileAttributes { get { return _fileAttributes; } set { _fileAttributes = value; } }

        private string _checkOutPath;
        /// <summary>
        /// <para>
        /// Contains the path to the file on the file server when the file is checked out.
        /// </para>
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
        public virtual string CheckOutPath { get { return _checkOutPath; } set { _checkOutPath = value; } }

        private DateTime? _checkOutDate;
        /// <summary>
        /// <para>
        /// Contains the date and time the file was last checked out.
        /// </para>
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
        public virtual DateTime? CheckOutDate { get { return _checkOutDate; } set { _checkOutDate = value; } }

        private string _checkOutComputer;
        /// <summary>
        /// <para>
        /// Contains the name of the computer on which the file was checked out.
        /// </para>
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
        public virtual string CheckOutComputer { get { return _checkOutComputer; } set { _checkOutComputer = value; } }

        private string _checksum;
        /// <summary>
        /// <para>
        /// Contains the checksum of the file at the last save time.
        /// </para>
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
        public virtual string Checksum
        {
            get { return _checksum; }
            set
            {
                // The updated hooks run only on a real change. Assigning the same checksum again
                // raises nothing.
                if (_checksum != value)
                {
                    _checksum = value;
                    this.InvokeUpdatedMethods("Checksum");
                }
            }
        }

        /// <summary>
        /// The only stream identifier this entity accepts. All content-stream members compare
        /// against it.
        /// </summary>
        private const string ContentId = "Content";

        public virtual string ContentIdentifier { get { return ContentId; } }

        public virtual bool ExistContentFileStream()
        {
            return this.ExistFileStream(ContentId);
        }

        /// <summary>
        /// <para>
        /// Use <see cref="GetFileStream(string,FileAccess)"/> instead.
        /// </para>
        /// </summary>
        public virtual System.IO.Stream GetContentFileStream(System.IO.FileAccess fileAccess)
        {
            return this.GetFileStream(ContentId, fileAccess);
        }

        /// <summary>
        /// <para>
        /// Use <see cref="DeleteFileStream(string)"/> instead.
        /// </para>
        /// </summary>
        public virtual void DeleteContentFileStream()
        {
            this.DeleteFileStream(ContentId);
        }

        private string _contentFilePath;

        public virtual bool ExistFileStream(string fileStreamIdentifier)
        {
            // Only the "Content" identifier is supported. Any other name throws.
            if (fileStreamIdentifier == ContentId)
            {
                return SqlServerFileStreamService.ExistDocumentFileStream(_session, this, ContentId);
            }
            else
                throw new Exception(string.Format("filestream property '{0}' does not exist.", fileStreamIdentifier));
        }

        public virtual void DeleteFileStream(string fileStreamIdentifier)
        {
            if (fileStreamIdentifier == ContentId)
            {
                // Deleting the content counts as a modification of this entity, so Touch runs
                // before the stream is removed.
                Touch();
                SqlServerFileStreamService.DeleteDocumentFileStream(_session, this, ContentId, ref _contentFilePath);
            }
            else
                throw new Exception(string.Format("filestream property '{0}' does not exist.", fileStreamIdentifier));
        }

        /// <summary>
        /// <para>
        /// A static object that contains all methods that handle a validation.
        /// A validation method has to take a FileProduct as its first argument.
        /// A validation method is able to change the given FileProduct and has to return
        /// a string with an description if (and only if) the validation failed.
        /// </para>
        /// </summary>
        public static Func<FileProduct, ISession, String> ValidationMethod
        {
            get { return _validationMethod; }
            // Delegates are immutable. Add and Remove build a new combined delegate, and the
            // exchange publishes that new instance as the current one.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }
        private static Func<FileProduct, ISession, String> _validationMethod = null;

        public static void AddValidationMethod(Func<FileProduct, ISession, String> validationMethod)
        {
            // Combine with a null current value just returns the added method. Adding the same
            // method twice registers it twice, so it also runs twice.
            ValidationMethod = (Func<FileProduct, ISession, String>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<FileProduct, ISession, String> validationMethod)
        {
            // Remove takes out the last matching registration only. A method added twice needs two
            // removals, and removing an unregistered method leaves the list unchanged.
            ValidationMethod = (Func<FileProduct, ISession, String>)Delegate.Remove(ValidationMethod, validationMethod);
         }

        /// <summary>
        /// <para>
        /// This method will be called directly after the database operation. 
        /// </para>
        /// </summary>
        protected override void OnLoad()
        {
            base.OnLoad();
        }

        /// <summary>
        /// <para>
        /// This method will be called before the database operation. 
        /// </para>
        /// </summary>
        protected override void OnSave()
        {
            // Base save processing runs before the saved hooks, so the hooks observe the entity
            // after it.
            base.OnSave();
            if (SavedMethod != null)
            {
                SavedMethod(_session, this);
            }
        }

        /// <summary>
        /// <para>
        /// This method will be called before the database operation. 
        /// </para>
        /// </summary>
        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        /// <summary>
        /// <para>
        /// This method will be called before the database operation. 
        /// </para>
        /// </summary>
        protected override void OnDelete()
        {
            // Delete hooks run first, while the file content, checkout user and extension link are
            // still in place for them to inspect.
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }
            // The stored content is removed together with the entity, so no orphaned file stream
            // remains.
            this.DeleteContentFileStream();
            CheckOutUser = null;
            // The extension's back reference to this script is cleared only while that extension
            // is not itself being deleted. The local link is dropped in either case.
            if (_extension != null && !_extension.IsEntityDeleted)
            {
                _extension.SetMainScript(null);
            }
            _extension = null;
            // Base delete processing runs last, after the links owned by this class have been
            // cleared.
            base.OnDelete();
        }

        /// <summary>
        /// <para>
        /// This method will be called before the database operation. This method may throw a NHibernate.Classic.ValidationFailure.
        /// </para>
        /// <para>
        /// Throws an exception if the validation fails.
        /// </para>
        /// </summary>
        public override void Validate()
        {
            base.Validate();
            if (ValidationMethod != null)
            {
                string result = string.Empty;
                // Each registered validator is called on its own, rather than invoking the
                // combined delegate. Invoking it directly would return only the last validator's
                // result. Calling each one in turn collects every failure message.
                foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<FileProduct, ISession, string>>())
                {
                    string message = method(this, _session);
                    // A null or empty message means that validator passed. Only non-empty messages
                    // count as failures.
                    if (!string.IsNullOrEmpty(message))
                    {
                        // Messages are joined with newlines in registration order. Failures "A"
                        // and "B" produce "A" + NewLine + "B", with no leading separator.
                        result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + message;
                    }
                }

                if (!string.IsNullOrEmpty(result))
                {
                    // A single ValidationFailure carries all collected messages. It is thrown only
                    // after every validator has run, so one failure does not hide another.
                    throw new ValidationFailure(result);
                }
            }
        }

        #region OwnedWorkingFolders

        [SubsetsAttribute(typeof(IElement), "OwnedElements")]
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<WorkingFolder> WorkingFolders
        {
            get
            {

                // Filters OwnedElements down to WorkingFolder instances. The result is empty when
                // OwnedElements is null, and it is a read-only snapshot, so adding to it does not
                // change the relationship.
                IList<WorkingFolder> result = new List<WorkingFolder>();
                if (OwnedElements != null)
                {
                    bool retVal = true;
                    foreach (var item in OwnedElements)
                    {
                        WorkingFolder child = item as WorkingFolder;
                        retVal = true;
                        if (child != null && retVal)
                        {
                            result.Add(child);
                        }
                    }
                }

                return new System.Collections.ObjectModel.ReadOnlyCollection<WorkingFolder>(result);
            }
        }

        #endregion

        #region ParentDirectoryProduct

        [SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual DirectoryProduct ParentDirectoryProduct
        {
            get
            {
                IElement owner = InternalGetOwner();
                // A proxied owner is fetched through the session and unproxied, so that the type
                // test below sees the concrete class rather than the proxy. Without a session, a
                // proxy is returned as-is to the type test.
                if ((owner is INHibernateProxy) && _session != null)
                {
                    owner = _session.Get<DirectoryProduct>(owner.Id);
                    if (owner != null)
                    {
                        owner = (DirectoryProduct)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
                    }
                }
                // Null when the owner is not a DirectoryProduct, for example when it is a Pattern.
                return owner as DirectoryProduct;

            }
            set
            {
                // Owner is written only when it differs from the new value, so assigning the
                // current owner causes no change.
                if (Owner == null || (Owner.Equals(value) == false))
                {
                    Owner= value;
                }
            }
        }

        #endregion

        #region UserWorkingFolders

        [SubsetsAttribute(typeof(IElement), "Servers")]
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<WorkingFolder> UserWorkingFolders
        {
            get
            {

                // Filters Servers down to WorkingFolder instances. The result is empty when
                // Servers is null.
                IList<WorkingFolder> result = new List<WorkingFolder>();
                if (Servers != null)
                {
                    bool retVal = true;
                    foreach (var item in Servers)
                    {
                        WorkingFolder child = item as WorkingFolder;
                        retVal = true;
                        if (child != null && retVal)
                        {
                            result.Add(child);
                        }
                    }
                }

                return new System.Collections.ObjectModel.ReadOnlyCollection<WorkingFolder>(result);
            }
        }

        #endregion

        #region FileStream methods

        public virtual System.IO.Stream GetFileStream(string fileStreamIdentifier, System.IO.FileAccess fileAccess)
        {
            // The entity is flushed before the stream is created only when the caller wants to
            // write. Read-only access passes false, because it never creates a stream.
            return this.GetFileStream(fileStreamIdentifier, (fileAccess != FileAccess.Read), fileAccess);
        }

        /// <summary>
        /// Only the "Content" identifier is recognised. Any other value throws, so callers cannot
        /// add stream columns by passing a new name here.
        /// </summary>
        public virtual System.IO.Stream GetFileStream(string fileStreamIdentifier, bool ensureEntityIsFlushed, FileAccess fileAccess)
        {
            if (fileStreamIdentifier == ContentId)
            {
                // Passes _contentFilePath by reference, so the path learned or created by the file
                // stream service is cached on this instance for later calls.
                return this.GetFileStream(ContentId, ensureEntityIsFlushed, ref _contentFilePath, fileAccess);
            }
            else
                throw new Exception(string.Format("filestream property '{0}' does not exist.", fileStreamIdentifier));
        }

        /// <summary>
        /// Shared by every content-stream request. Any non-read access also counts as a change, so
        /// Touch runs even when a stream already exists. A stream is created only when none exists,
        /// the access is not read-only and no file path is known yet. A read-only request for
        /// absent content returns null and never creates anything, so callers must handle null.
        /// </summary>
        private System.IO.Stream GetFileStream(string fileStreamColumnName, bool ensureEntityIsFlushed, ref string filePath, System.IO.FileAccess fileAccess)
        {
            var retVal = SqlServerFileStreamService.RequestDocumentFileStream(_session, this, fileStreamColumnName, ref filePath, fileAccess);
            if (fileAccess != FileAccess.Read)
            {
                Touch();
            }
            if (retVal == null && fileAccess != FileAccess.Read)
            {
                if (string.IsNullOrEmpty(filePath))
                {

                    // Creating the stream sets filePath through the ref argument. The second
                    // request below then opens it with the access the caller asked for.
                    SqlServerFileStreamService.CreateDocumentFileStream(_session, this, fileStreamColumnName, ensureEntityIsFlushed, ref filePath);

                    retVal = SqlServerFileStreamService.RequestDocumentFileStream(_session, this, fileStreamColumnName, ref filePath, fileAccess);
                }
            }
            return retVal;
        }

        #endregion

        #region ParentAsPattern

        [SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual Pattern ParentAsPattern
        {
            get
            {
                IElement owner = InternalGetOwner();
                if ((owner is INHibernateProxy) && _session != null)
                {
                    owner = _session.Get<Pattern>(owner.Id);
                    if (owner != null)
                    {
                        owner = (Pattern)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
                    }
                }
                // Null when the owner is not a Pattern.
                return owner as Pattern;

            }
            set
            {
                if (Owner == null || (Owner.Equals(value) == false))
                {
                    Owner= value;
                }
            }
        }

        #endregion

        /// <summary>
        /// <para>
        /// A static object that contains all methods that has to be called when an FileProduct is going to be deleted.
        /// A deleted method has to take a IElement and a ISession as its arguments.
        /// </para>
        /// </summary>
        public static Action<ISession, FileProduct> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }
        private static Action<ISession, FileProduct> _deletedMethod;

        /// <summary>
        /// <para>
        /// Adds a new deleted method.
        /// </para>
        /// </summary>
        public static void AddDeletedMethod(Action<ISession, FileProduct> deletedMethod)
        {
            DeletedMethod = (Action<ISession, FileProduct>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// <para>
        /// Removes an deleted method.
        /// </para>
        /// </summary>
        public static void RemoveDeletedMethod(Action<ISession, FileProduct> deletedMethod)
        {
            DeletedMethod = (Action<ISession, FileProduct>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// <para>
        /// A static object that contains all methods that has to be called when an FileProduct is going to be updated.
        /// A updated method has to take a IElement, a ISession and as a string as its arguments.
        /// </para>
        /// </summary>
        public static Action<ISession, FileProduct, String> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }
        private static Action<ISession, FileProduct, String> _updatedMethod;

        /// <summary>
        /// <para>
        /// Adds a new updated method.
        /// </para>
        /// </summary>
        public static void AddUpdatedMethod(Action<ISession, FileProduct, String> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, FileProduct, String>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// <para>
        /// Removes an updated method.
        /// </para>
        /// </summary>
        public static void RemoveUpdatedMethod(Action<ISession, FileProduct, String> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, FileProduct, String>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// <para>
        /// A static object that contains all methods that has to be called when an FileProduct is going to be saved.
        /// A saved method has to take a IElement and a ISession as its arguments.
        /// </para>
        /// </summary>
        public static Action<ISession, FileProduct> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }
        private static Action<ISession, FileProduct> _savedMethod;

        #region CheckedOutBy

        private DatabaseUser _checkOutUser;

        /// <summary>
        /// <para>
        /// If the file is checked out this attribute contains the user that has checked out the file.
        /// </para>
        /// </summary>
        public virtual DatabaseUser CheckOutUser
        {
            get
            {
                // A lazy proxy is initialised and unwrapped, so callers always get the real
                // DatabaseUser instance. This loads from the database and needs the proxy's
                // session to be open.
                var p = _checkOutUser as INHibernateProxy;
                // need initialized
                if (p != null)
                {
                    var li = p.HibernateLazyInitializer;
                    if (li.IsUninitialized)
                    {
                        li.Initialize();
                    }
                    return (DatabaseUser)li.GetImplementation();
                }

                return _checkOutUser;
            }
            set
            {
                // Assigns only on change. No updated hooks are raised for the checkout user.
                if (_checkOutUser != value)
                {
                    _checkOutUser = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// <para>
        /// Adds a new saved method.
        /// </para>
        /// </summary>
        public static void AddSavedMethod(Action<ISession, FileProduct> savedMethod)
        {
            SavedMethod = (Action<ISession, FileProduct>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// <para>
        /// Removes an saved method.
        /// </para>
        /// </summary>
        public static void RemoveSavedMethod(Action<ISession, FileProduct> savedMethod)
        {
            SavedMethod = (Action<ISession, FileProduct>)Delegate.Remove(SavedMethod, savedMethod);
        }

        #region FileDescription

        private string _fileDescription;

        /// <summary>
        /// <para>
        /// FileDescription is an option to describe the difference between this version
        /// of the file and a previous version.
        /// </para>
        /// </summary>
        [LargeTextFormatAttribute("RTF")]
        public virtual string FileDescription
        {
            get { return _fileDescription; }
            set
            {
                // Unlike Checksum, this setter raises the updated hooks even when the new value
                // equals the old one.
                _fileDescription = value;
                this.InvokeUpdatedMethods("FileDescription");
                // The plain-text copy is recomputed after the updated hooks run. A hook reacting
                // to "FileDescription" still sees the previous FileDescriptionAsPlainText. Keep
                // this order in mind before moving the line.
                FileDescriptionAsPlainText = Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion.RtfConverter.GetRtfAsPlainText(value, false);
            }
        }
        #endregion

        #region UseCaseAttachRships

        [SubsetsAttribute(typeof(IElement), "Clients")]
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<UseCaseAttachRship> UseCaseAttachRships
        {
            get
            {

                // Filters Clients by type. The same client list also feeds the review and mail
                // attachment views, each keeping only its own type.
                IList<UseCaseAttachRship> result = new List<UseCaseAttachRship>();
                if (Clients != null)
                {
                    bool retVal = true;
                    foreach (var item in Clients)
                    {
                        UseCaseAttachRship child = item as UseCaseAttachRship;
                        retVal = true;
                        if (child != null && retVal)
                        {
                            result.Add(child);
                        }
                    }
                }

                return new System.Collections.ObjectModel.ReadOnlyCollection<UseCaseAttachRship>(result);
            }
        }

        #endregion

        #region FileExtension

        private string _fileExtension;

        /// <summary>
        /// <para>
        /// The file extension. Should preferrably include the initial ".".
        /// </para>
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public virtual string FileExtension
        {
            get { return _fileExtension; }
            set
            {
                _fileExtension = value;
                this.InvokeUpdatedMethods("FileExtension");
            }
        }

        /// <summary>
        /// Derives FileExtension from Name each time the name changes. "report.docx" gives ".docx".
        /// A name with no extension, an empty name, or one where Path.GetExtension throws (for
        /// example because of invalid path characters) gives ".". FileExtension is therefore never
        /// null or empty after a name update.
        /// </summary>
        protected override void OnNameUpdated()
        {
            string ext = ".";
            try
            {
                ext = System.IO.Path.GetExtension(Name);
            }
            catch (Exception)
            { }
            // GetExtension returns an empty string when there is no extension, and null for a null
            // name. Both are mapped to "." so the stored value keeps a consistent leading dot.
            this.FileExtension = string.IsNullOrEmpty(ext) ? "." : ext;
        }

        #endregion

        #region FileDescriptionAsPlainText

        private string _fileDescriptionAsPlainText;

        /// <summary>
        /// <para>
        /// Store the plain text equivalent of the FileDescription for indexation
        /// of this field.
        /// </para>
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public virtual string FileDescriptionAsPlainText { get { return _fileDescriptionAsPlainText; } protected set { _fileDescriptionAsPlainText = value; } }

        #endregion

        #region ReviewAttachments

        [SubsetsAttribute(typeof(IElement), "Clients")]
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<ReviewAttachment> ReviewAttachments
        {
            get
            {

                IList<ReviewAttachment> result = new List<ReviewAttachment>();
                if (Clients != null)
                {
                    bool retVal = true;
                    foreach (var item in Clients)
                    {
                        ReviewAttachment child = item as ReviewAttachment;
                        retVal = true;
                        if (child != null && retVal)
                        {
                            result.Add(child);
                        }
                    }
                }

                return new System.Collections.ObjectModel.ReadOnlyCollection<ReviewAttachment>(result);
            }
        }

        #endregion

        #region MailAttachmentRships

        [SubsetsAttribute(typeof(IElement), "Clients")]
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<MailAttachmentRship> MailAttachmentRships
        {
            get
            {

                IList<MailAttachmentRship> result = new List<MailAttachmentRship>();
                if (Clients != null)
                {
                    bool retVal = true;
                    foreach (var item in Clients)
                    {
                        MailAttachmentRship child = item as MailAttachmentRship;
                        retVal = true;
                        if (child != null && retVal)
                        {
                            result.Add(child);
                        }
                    }
                }

                return new System.Collections.ObjectModel.ReadOnlyCollection<MailAttachmentRship>(result);
            }
        }

        #endregion

        private Extension _extension;

        /// <summary>
        /// <para>
        /// Role that the element has from Extension.
        /// </para>
        /// </summary>
        public virtual Extension Extension
        {
            get
            {

                // Same unwrapping as CheckOutUser: a lazy proxy is loaded and the real Extension
                // returned instead of the proxy.
                var p = _extension as INHibernateProxy;
                // need initialized
                if (p != null)
                {
                    var li = p.HibernateLazyInitializer;
                    if (li.IsUninitialized)
                    {
                        li.Initialize();
                    }
                    return (Extension)li.GetImplementation();
                }

                return _extension;
            }
            set
            {
                // Changes are ignored once the entity is deleted. Otherwise both sides are kept in
                // sync: the old extension's main script is cleared and the new one is pointed at
                // this file.
                if (!IsEntityDeleted && _extension != value)
                {
                    if (_extension != null)
                    {
                        _extension.SetMainScript(null);
                    }
                    _extension = value;
                    if (value != null)
                    {
                        value.SetMainScript(this);
                    }
                }
            }
        }

        /// <summary>
        /// One-sided update, meant to be called from the extension side without calling back into
        /// it. Null only clears the local field. A different item replaces it, and the old
        /// extension is cleared only if it still points at this file and is not deleted.
        /// </summary>
        protected internal virtual void SetExtension(Extension item)
        {
            if (item == null)
            {
                _extension = null;
            }
            else if (item != _extension)
            {
                var old = _extension;
                _extension = item;
                // Remove old reference from the other side
                if (old != null && !old.IsEntityDeleted && this.Equals(old.MainScript))
                {
                    old.SetMainScript(null);
                }
            }
        }

        /// <summary>
        /// <para>
        /// This method will be used to invoke the methods that has been put into the UpdatedMethod variable.
        /// </para>
        /// </summary>
        public override void InvokeUpdatedMethods(String propertyName)
        {
            // Hooks registered on this type run before base processing of the update.
            if (UpdatedMethod != null)
            {
                UpdatedMethod(_session, this, propertyName);
            }

            base.InvokeUpdatedMethods(propertyName);
        }

        #region MultiReviewAttachmentRships

        [SubsetsAttribute(typeof(IElement), "Clients")]
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<MultiReviewAttachmentRship> MultiReviewAttachments
        {
            get
            {

                IList<MultiReviewAttachmentRship> result = new List<MultiReviewAttachmentRship>();
                if (Clients != null)
                {
                    bool retVal = true;
                    foreach (var item in Clients)
                    {
                        MultiReviewAttachmentRship child = item as MultiReviewAttachmentRship;
                        retVal = true;
                        if (child != null && retVal)
                        {
                            result.Add(child);
                        }
                    }
                }

                return new System.Collections.ObjectModel.ReadOnlyCollection<MultiReviewAttachmentRship>(result);
            }
        }

        #endregion
    }

    /// <summary>
    /// Links a client element, either a DirectoryProduct or a FileProduct, to a DatabaseUser server
    /// element. It records a path that is either relative or absolute, as IsRelative states.
    /// </summary>
    [SemanticEntityName("WorkingFolder")]
    public class WorkingFolder : IDependsRelationship
    {

        #region Path

        private string _path;

        /// <summary>
        /// <para>
        /// The path denotes the actual working folder in which a client element resides.
        /// </para>
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
        public virtual string Path { get { return _path; } set { _path = value; } }

        #endregion

        #region IsRelative

        private bool _isRelative;

        /// <summary>
        /// <para>
        /// States whether the path is relative or absolute.
        /// </para>
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
        public virtual bool IsRelative { get { return _isRelative; } set { _isRelative = value; } }

        #endregion
        /// <summary>
        /// <para>
        /// A static object that contains all methods that handle a validation.
        /// A validation method has to take a WorkingFolder as its first argument.
        /// A validation method is able to change the given WorkingFolder and has to return
        /// a string with an description if (and only if) the validation failed.
        /// </para>
        /// </summary>
        public static Func<WorkingFolder, ISession, String> ValidationMethod
        {
            get { return _validationMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }
        private static Func<WorkingFolder, ISession, String> _validationMethod = null;

        public static void AddValidationMethod(Func<WorkingFolder, ISession, String> validationMethod)
        {
            ValidationMethod = (Func<WorkingFolder, ISession, String>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<WorkingFolder, ISession, String> validationMethod)
        {
            ValidationMethod = (Func<WorkingFolder, ISession, String>)Delegate.Remove(ValidationMethod, validationMethod);
         }

        /// <summary>
        /// <para>
        /// This method will be called directly after the database operation. 
        /// </para>
        /// </summary>
        protected override void OnLoad()
        {
            base.OnLoad();
        }

        /// <summary>
        /// <para>
        /// This method will be called before the database operation. 
        /// </para>
        /// </summary>
        protected override void OnSave()
        {
            base.OnSave();
            // Saved hooks run after base save processing.
            if (SavedMethod != null)
            {
                SavedMethod(_session, this);
            }
        }

        /// <summary>
        /// <para>
        /// This method will be called before the database operation. 
        /// </para>
        /// </summary>
        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        /// <summary>
        /// <para>
        /// This method will be called before the database operation. 
        /// </para>
        /// </summary>
        protected override void OnDelete()
        {
            // Delete hooks run before base delete processing, while the folder's links are still
            // intact.
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }
            base.OnDelete();
        }

        /// <summary>
        /// <para>
        /// This method will be called before the database operation. This method may throw a NHibernate.Classic.ValidationFailure.
        /// </para>
        /// <para>
        /// Throws an exception if the validation fails.
        /// </para>
        /// </summary>
        public override void Validate()
        {
            base.Validate();
            if (ValidationMethod != null)
            {
                string result = string.Empty;
                // Each validator is called separately so that every failure message is collected,
                // not only the last delegate's return value.
                foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<WorkingFolder, ISession, string>>())
                {
                    string message = method(this, _session);
                    if (!string.IsNullOrEmpty(message))
                    {
                        // Messages are joined with newlines in registration order, with no leading
                        // separator.
                        result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + message;
                    }
                }

                if (!string.IsNullOrEmpty(result))
                {
                    throw new ValidationFailure(result);
                }
            }
        }

        #region ParentDirectoryProduct

        [SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual DirectoryProduct ParentDirectoryProduct
        {
            get
            {
                IElement owner = InternalGetOwner();
                // The proxy is resolved through the session so that the type test sees the
                // concrete owner class.
                if ((owner is INHibernateProxy) && _session != null)
                {
                    owner = _session.Get<DirectoryProduct>(owner.Id);
                    if (owner != null)
                    {
                        owner = (DirectoryProduct)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
                    }
                }
                return owner as DirectoryProduct;

            }
            set
            {
                if (Owner == null || (Owner.Equals(value) == false))
                {
                    Owner= value;
                }
            }
        }

        #endregion

        #region ParentFileProduct

        [SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual FileProduct ParentFileProduct
        {
            get
            {
                IElement owner = InternalGetOwner();
                if ((owner is INHibernateProxy) && _session != null)
                {
                    owner = _session.Get<FileProduct>(owner.Id);
                    if (owner != null)
                    {
                        owner = (FileProduct)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
                    }
                }
                return owner as FileProduct;

            }
            set
            {
                if (Owner == null || (Owner.Equals(value) == false))
                {
                    Owner= value;
                }
            }
        }

        #endregion

        #region DirectoryProduct

        [SubsetsAttribute(typeof(IDependsRelationship), "ClientElement")]
        public virtual DirectoryProduct DirectoryProduct
        {
            get
            {
                IElement clientElement = InternalGetClientElement();
                if ((clientElement is INHibernateProxy) && _session != null)
                {
                    clientElement = _session.Get<DirectoryProduct>(clientElement.Id);
                    if (clientElement != null)
                    {
                        clientElement = (DirectoryProduct)_session.GetSessionImplementation().PersistenceContext.Unproxy(clientElement);
                    }
                }
                return clientElement as DirectoryProduct;
            }
            set
            {
                // ClientElement is written only when it differs, so reassigning the same element
                // causes no change.
                if (ClientElement== null || (ClientElement.Equals(value) == false))
                {
                    ClientElement= value;
                }
            }
        }

        #endregion

        #region FileProduct

        [SubsetsAttribute(typeof(IDependsRelationship), "ClientElement")]
        public virtual FileProduct FileProduct
        {
            get
            {
                IElement clientElement = InternalGetClientElement();
                // A proxied client element is loaded and unproxied. The result is null when the
                // element is not a FileProduct.
                if ((clientElement is INHibernateProxy) && _session != null)
                {
                    clientElement = _session.Get<FileProduct>(clientElement.Id);
                    if (clientElement != null)
                    {
                        clientElement = (FileProduct)_session.GetSessionImplementation().PersistenceContext.Unproxy(clientElement);
                    }
                }
                return clientElement as FileProduct;
            }
            set
            {
                if (ClientElement== null || (ClientElement.Equals(value) == false))
                {
                    ClientElement= value;
                }
            }
        }

        #endregion
        /// <summary>
        /// <para>
        /// A static object that contains all methods that has to be called when an WorkingFolder is going to be deleted.
        /// A deleted method has to take a IElement and a ISession as its arguments.
        /// </para>
        /// </summary>
        public static Action<ISession, WorkingFolder> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }
        private static Action<ISession, WorkingFolder> _deletedMethod;

        /// <summary>
        /// <para>
        /// Adds a new deleted method.
        /// </para>
        /// </summary>
        public static void AddDeletedMethod(Action<ISession, WorkingFolder> deletedMethod)
        {
            DeletedMethod = (Action<ISession, WorkingFolder>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// <para>
        /// Removes an deleted method.
        /// </para>
        /// </summary>
        public static void RemoveDeletedMethod(Action<ISession, WorkingFolder> deletedMethod)
        {
            DeletedMethod = (Action<ISession, WorkingFolder>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// <para>
        /// A static object that contains all methods that has to be called when an WorkingFolder is going to be updated.
        /// A updated method has to take a IElement, a ISession and as a string as its arguments.
        /// </para>
        /// </summary>
        public static Action<ISession, WorkingFolder, String> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }
        private static Action<ISession, WorkingFolder, String> _updatedMethod;

        /// <summary>
        /// <para>
        /// Adds a new updated method.
        /// </para>
        /// </summary>
        public static void AddUpdatedMethod(Action<ISession, WorkingFolder, String> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, WorkingFolder, String>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// <para>
        /// Removes an updated method.
        /// </para>
        /// </summary>
        public static void RemoveUpdatedMethod(Action<ISession, WorkingFolder, String> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, WorkingFolder, String>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// <para>
        /// A static object that contains all methods that has to be called when an WorkingFolder is going to be saved.
        /// A saved method has to take a IElement and a ISession as its arguments.
        /// </para>
        /// </summary>
        public static Action<ISession, WorkingFolder> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }
        private static Action<ISession, WorkingFolder> _savedMethod;

        /// <summary>
        /// <para>
        /// Adds a new saved method.
        /// </para>
        /// </summary>
        public static void AddSavedMethod(Action<ISession, WorkingFolder> savedMethod)
        {
            SavedMethod = (Action<ISession, WorkingFolder>)Delegate.Combine(SavedMethod, savedMethod);
        }

        #region DatabaseUser

        [SubsetsAttribute(typeof(IDependsRelationship), "ServerElement")]
        public virtual DatabaseUser DatabaseUser
        {
            get
            {
                // A proxied server element is loaded and unproxied. The result is null when it is
                // not a DatabaseUser.
                IElement serverElement = InternalGetServerElement();
                if ((serverElement is INHibernateProxy) && _session != null)
                {
                    serverElement = _session.Get<DatabaseUser>(serverElement.Id);
                    if (serverElement != null)
                    {
                        serverElement = (DatabaseUser)_session.GetSessionImplementation().PersistenceContext.Unproxy(serverElement);
                    }
                }
                return serverElement as DatabaseUser;
            }
            set
            {
                // ServerElement is written only when it differs from the new value.
                if (ServerElement == null || (ServerElement.Equals(value) == false))
                {
                    ServerElement= value;
                }
            }
        }

        #endregion

        /// <summary>
        /// <para>
        /// Removes an saved method.
        /// </para>
        /// </summary>
        public static void RemoveSavedMethod(Action<ISession, WorkingFolder> savedMethod)
        {
            SavedMethod = (Action<ISession, WorkingFolder>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// <para>
        /// This method will be used to invoke the methods that has been put into the UpdatedMethod variable.
        /// </para>
        /// </summary>
        public override void InvokeUpdatedMethods(String propertyName)
        {
            // Type-specific hooks run before base processing of the update.
            if (UpdatedMethod != null)
            {
                UpdatedMethod(_session, this, propertyName);
            }

            base.InvokeUpdatedMethods(propertyName);
        }

        #region Constructor
        /// <summary>
        /// <para>
        /// Empty constructor.
        /// </para>
        /// </summary>
        public WorkingFolder()
        {
        }
        #endregion
    }


}
