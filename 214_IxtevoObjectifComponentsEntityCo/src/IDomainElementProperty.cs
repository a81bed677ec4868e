/*
 * Represents one named value attached to a domain element and persisted through NHibernate with
 * classic lifecycle and validation callbacks. The value sits in typed slots (text, RTF with a
 * derived plain-text copy, bool, long, double, date, bytes, a referenced element, and a file
 * stream reached through SqlServerFileStreamService). Changing a value slot touches the owning
 * element, and most of these setters then run the static updated handlers with the slot's name.
 * The sign of Version encodes state: zero while unsaved, positive once stored, negative once
 * deleted. The ILifecycle callbacks store the session that hooks, file-stream access and Remove
 * later use. OnSave fills missing identifiers, and OnDelete validates, runs handlers and detaches
 * from the parent.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using NHibernate;
using NHibernate.Proxy;
using NHibernate.Classic;
using System.IO;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    [Ixtevo.RiaFramework.RiaEntityAttributes.SemanticEntityNameAttribute("DomainElementProperty")]
    public class IDomainElementProperty : Ixtevo.RiaFramework.RiaServices.RiaLargeDataTransfer.ILargeDataTransfer, NHibernate.Classic.ILifecycle, NHibernate.Classic.IValidatable
  {
    #region
      #region Fields

      #region Id
            /// <summary>
            /// Has no setter and is never written in this class; Equals and GetHashCode compare it.
            /// </summary>
            private long _id = default(long); // backing field

            public virtual long Id
            {
                    get
                    {
                        return _id;
                    }
            }
      #endregion

      #region Version
            /// <summary>
            /// Drives IsEntityTransient, IsEntityPersistent and IsEntityDeleted. In this class only
            /// ILifecycle.OnDelete writes it, setting -1 and restoring the old value on failure.
            /// </summary>
            private long _version = default(long); // backing field

            [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
            public virtual long Version
            {
                    get
                    {
                        return _version;
                    }
            }

            /// <summary>
            /// Increments the semantic version and passes the touch up to the owning element, so a
            /// change here also marks the element as changed. The value setters do not call this
            /// method; they touch the owner directly and leave this counter unchanged. Within this
            /// class, only the file-stream methods call it.
            /// </summary>
            public virtual void Touch()
            {
                _semanticVersion = _semanticVersion + 1;
                if ((DomainElement != null)) {
                    DomainElement.Touch();
                }
            }
      #endregion

      #region SemanticVersion
            private int _semanticVersion = default(int); // backing field

            [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
            protected internal virtual int SemanticVersion
            {
                    get
                    {
                        return _semanticVersion;
                    }
            }
      #endregion

      #region DomainElement
            private IDomainElement _domainElement; // backing field

            public virtual IDomainElement DomainElement
            {
                    // A proxied owner is initialized, which may hit the database, and its real
                    // implementation is returned, so callers never see the proxy.
                    get
                    {
                        if ((_domainElement is INHibernateProxy)) {
                          ILazyInitializer hibernateLazyInitializer = ((INHibernateProxy)(_domainElement)).HibernateLazyInitializer;
                          if ((hibernateLazyInitializer.IsUninitialized)) {
                              hibernateLazyInitializer.Initialize();
                          }
                          return ((IDomainElement)(hibernateLazyInitializer.GetImplementation()));
                       }
                       return _domainElement;
                    }
                    // Keeps both sides of the association consistent. The old owner drops this
                    // property before the field changes, and the new owner adds it afterwards.
                    // Moving from owner A to B calls A.InternalRemove then B.InternalAdd, and A's
                    // list stays unchanged if A is already deleted. Setting null only detaches,
                    // and assigning the current owner again does nothing.
                    set
                    {
                        if (!(_domainElement == value)) {
                          if ((_domainElement != null)) {
                              _domainElement.InternalRemoveItemFromDomainElementProperties(this);
                          }
                          _domainElement = value;
                          if ((_domainElement != null)) {
                              _domainElement.InternalAddItemToDomainElementProperties(this);
                          }
                      }
                    }
            }
      #endregion

      #region Stub
            private bool _stub = default(bool); // backing field

            [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
            public virtual bool Stub
            {
                    get
                    {
                        return _stub;
                    }
                    set
                    {
                        _stub = value;
                    }
            }
      #endregion

      #region Uuid
            private System.Guid _uuid = default(System.Guid); // backing field

            public virtual System.Guid Uuid
            {
                    get
                    {
                        return _uuid;
                    }
                    // The owner is touched only when the value changes and an owner exists. The
                    // updated handlers run on every assignment, including one of the same value.
                    // OnSave replaces an empty Guid with a new one.
                    set
                    {
                        bool needsTouchCall = true;

                        if (_uuid != value && DomainElement != null && needsTouchCall) {
                            DomainElement.Touch();
                        }

                        _uuid = value;

                        InvokeUpdatedMethods("Uuid");
                    }
            }
      #endregion

      #region Cuid
            private System.Guid _cuid = default(System.Guid); // backing field

            [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
            public virtual System.Guid Cuid
            {
                    get
                    {
                        return _cuid;
                    }
                    // Assigning the current value returns early. A change neither touches the
                    // owner nor runs updated handlers. OnSave copies Uuid here when this is still
                    // empty.
                    set
                    {
                        if (_cuid == value) return;

                        _cuid = value;
                    }
            }
      #endregion

      #region PropertyName
            private string _propertyName = default(string); // backing field

            public virtual string PropertyName
            {
                    get
                    {
                        return _propertyName;
                    }
                    set
                    {
                        bool needsTouchCall = true;

                        if (_propertyName != value && DomainElement != null && needsTouchCall) {
                            DomainElement.Touch();
                        }

                        _propertyName = value;

                        InvokeUpdatedMethods("PropertyName");
                    }
            }
      #endregion

      #region Ouid
            private System.Guid _ouid = default(System.Guid); // backing field

            public virtual System.Guid Ouid
            {
                    get
                    {
                        return _ouid;
                    }
                    // Plain storage: no touch and no updated handlers.
                    set
                    {
                        _ouid = value;
                    }
            }
      #endregion

      #region ValueAsString
            private string _valueAsString = default(string); // backing field

            [Ixtevo.RiaFramework.RiaEntityAttributes.LargeTextFormatAttribute("Undefined")]
            public virtual string ValueAsString
            {
                    get
                    {
                        return _valueAsString;
                    }
                    set
                    {
                        bool needsTouchCall = true;

                        if (_valueAsString != value && DomainElement != null && needsTouchCall) {
                            DomainElement.Touch();
                        }

                        _valueAsString = value;

                        InvokeUpdatedMethods("ValueAsString");
                    }
            }
      #endregion

      #region ValueAsBool
            private bool? _valueAsBool = default(bool?); // backing field

            public virtual bool? ValueAsBool
            {
                    get
                    {
                        return _valueAsBool;
                    }
                    set
                    {
                        bool needsTouchCall = true;

                        // A nullable value counts as changed when exactly one side is null or both
                        // hold different values. Null to false touches the owner, false to false
                        // does not, and false to true does.
                        if (((_valueAsBool.HasValue != value.HasValue) || (_valueAsBool.HasValue && (_valueAsBool.GetValueOrDefault() != value.GetValueOrDefault()))) && DomainElement != null && needsTouchCall) {
                            DomainElement.Touch();
                        }

                        _valueAsBool = value;

                        InvokeUpdatedMethods("ValueAsBool");
                    }
            }
      #endregion

      #region ValueAsLong
            private long? _valueAsLong = default(long?); // backing field

            public virtual long? ValueAsLong
            {
                    get
                    {
                        return _valueAsLong;
                    }
                    set
                    {
                        bool needsTouchCall = true;

                        // Uses the same change test as ValueAsBool: null to 0 counts as a change,
                        // while 5 to 5 does not.
                        if (((_valueAsLong.HasValue != value.HasValue) || (_valueAsLong.HasValue && (_valueAsLong.GetValueOrDefault() != value.GetValueOrDefault()))) && DomainElement != null && needsTouchCall) {
                            DomainElement.Touch();
                        }

                        _valueAsLong = value;

                        InvokeUpdatedMethods("ValueAsLong");
                    }
            }
      #endregion

      #region ValueAsDouble
            private double? _valueAsDouble = default(double?); // backing field

            public virtual double? ValueAsDouble
            {
                    get
                    {
                        return _valueAsDouble;
                    }
                    set
                    {
                        bool needsTouchCall = true;

                        // The test compares with !=, so NaN assigned over NaN counts as a change
                        // and touches the owner again.
                        if (((_valueAsDouble.HasValue != value.HasValue) || (_valueAsDouble.HasValue && (_valueAsDouble.GetValueOrDefault() != value.GetValueOrDefault()))) && DomainElement != null && needsTouchCall) {
                            DomainElement.Touch();
                        }

                        _valueAsDouble = value;

                        InvokeUpdatedMethods("ValueAsDouble");
                    }
            }
      #endregion

      #region IsEntityTransient
            /// <summary>
            /// The three state flags depend only on the sign of Version: 0 is transient, above 0
            /// persistent, below 0 deleted. Exactly one of them is true at any time.
            /// </summary>
            public virtual bool IsEntityTransient
            {
                    get
                    {
                        return Version == 0;
                    }
            }
      #endregion

      #region IsEntityPersistent
            public virtual bool IsEntityPersistent
            {
                    get
                    {
                        return Version > 0;
                    }
            }
      #endregion

      #region IsEntityDeleted
            public virtual bool IsEntityDeleted
            {
                    get
                    {
                        return Version < 0;
                    }
            }
      #endregion

      /// <summary>
      /// Set by each ILifecycle callback to the session NHibernate passes. It stays null until one
      /// of them runs; hooks then receive null, and Remove throws for a persistent entity.
      /// </summary>
      protected NHibernate.ISession _session;

      #endregion

      #region NHibernate Lifecycle Methods

      /// <summary>
      /// Each callback records the session before calling the matching virtual hook, so the hook
      /// and the static handlers it invokes see the current session. None of them vetoes.
      /// </summary>
      void ILifecycle.OnLoad(ISession s, object id)
      {
          if (_session != s)
          {
              _session = s;
          }

           OnLoad();
      }

      LifecycleVeto ILifecycle.OnSave(ISession s)
      {
          if (_session != s)
          {
              _session = s;
          }

          OnSave();

         return LifecycleVeto.NoVeto;
         }

      LifecycleVeto ILifecycle.OnUpdate(ISession s)
      {
          if (_session != s)
          {
              _session = s;
          }

          OnUpdate();

          return LifecycleVeto.NoVeto;
      }

      /// <summary>
      /// Version becomes -1 before the hook runs, so IsEntityDeleted is already true inside
      /// OnDelete, the validators and the deleted handlers. If any of them throws, the previous
      /// version is restored and the exception rethrown.
      /// </summary>
      LifecycleVeto ILifecycle.OnDelete(ISession s)
      {
          if (_session != s)
          {
              _session = s;
          }

           long previousVersion = _version;
           _version = -1;

           try
           {
               OnDelete();
           }
           catch
           {
               _version = previousVersion;
               throw;
           }

           return LifecycleVeto.NoVeto;
      }

      #endregion

      #region NHibernate Validation Methods

      private static System.Func<IDomainElementProperty, NHibernate.ISession, string> _validationMethod;
      public static System.Func<IDomainElementProperty, NHibernate.ISession, string> ValidationMethod {
          get {
          return _validationMethod;
          }
            private set {
             System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
      }

      /// <summary>
      /// This explicit interface method is the one NHibernate calls. It forwards to the public
      /// virtual Validate, so overrides take effect.
      /// </summary>
      void IValidatable.Validate()
      {
          Validate();
      }

      protected virtual void OnLoad()
      {
      }

      /// <summary>
      /// Identifiers are filled before the saved handlers run. An empty Uuid gets a new Guid, and
      /// an empty Cuid then takes that same Uuid, so a new entity saved with neither set ends with
      /// Cuid equal to Uuid. A Cuid set earlier is kept. The fields are written directly, so no
      /// touch or updated handler fires.
      /// </summary>
      protected virtual void OnSave()
      {
          if (_uuid == System.Guid.Empty) {
            _uuid = System.Guid.NewGuid();
          }

          if (_cuid == System.Guid.Empty) {
            _cuid = _uuid;
          }

          if (SavedMethod != null) {
              SavedMethod(_session, this);
          }
      }

      protected virtual void OnUpdate()
      {
      }

      /// <summary>
      /// Validation runs during delete too, with IsEntityDeleted already true. After the deleted
      /// handlers, clearing DomainElement removes this property from its owner's list. The owner is
      /// then null, so clearing ValueAsReference touches nothing.
      /// </summary>
      protected virtual void OnDelete()
      {
          Validate();
          if (DeletedMethod != null) {
              DeletedMethod(_session, this);
          }
          DomainElement = null;
          ValueAsReference = null;
      }
      #endregion

      #region Equals and Hashcode

      /// <summary>
      /// Each registered validator is invoked separately because a multicast Func returns only the
      /// last result. Any non-empty joined text raises ValidationFailure, which propagates out of
      /// the NHibernate call that triggered validation.
      /// </summary>
      public virtual void Validate()
      {
          if (ValidationMethod != null) {
              string validationFailures = string.Empty;
              foreach (System.Func<IDomainElementProperty, NHibernate.ISession, string> item in ValidationMethod.GetInvocationList().Cast<System.Func<IDomainElementProperty, NHibernate.ISession, string>>()) {
                                     // The messages are joined with a line break between them.
                                     validationFailures +=  (string.IsNullOrEmpty(validationFailures)? "" : System.Environment.NewLine) + item(this, _session);
                      }

               if(!string.IsNullOrEmpty(validationFailures)) {
                throw new NHibernate.Classic.ValidationFailure(validationFailures);
             }
          }
      }

      /// <summary>
      /// Two unsaved instances are equal only if they are the same object; in every other case Ids
      /// are compared. An unsaved instance keeps the default Id of 0.
      /// </summary>
      public override bool Equals(object obj)
      {
           IDomainElementProperty that = obj as IDomainElementProperty;
           if (that == null)
              return false;

           //transient until saved into db
           if (IsEntityTransient && that.IsEntityTransient)
             return Object.ReferenceEquals(this, that);

           return Id == that.Id;
      }

      /// <summary>
      /// The cast to object keeps the null check from calling this operator again. With item1 null,
      /// object.Equals returns true only if item2 is also null; otherwise item1.Equals decides.
      /// </summary>
      public static bool operator ==(IDomainElementProperty item1, IDomainElementProperty item2)
      {
          return ((object)item1 != null) ? item1.Equals(item2) : Equals(item2, null);
      }

      public static bool operator !=(IDomainElementProperty item1, IDomainElementProperty item2)
      {
          return !(item1 == item2);
      }

      /// <summary>
      /// The hash comes from the type name and Id. All instances with Id 0 share one hash, and an
      /// instance's hash changes once its Id is assigned.
      /// </summary>
      public override int GetHashCode()
      {
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty|" + Id.ToString()).GetHashCode();
      }
      #endregion

      /// <summary>
      /// Only persistent entities are deleted through the session; transient or already-deleted
      /// instances are ignored. A persistent entity without a stored session throws.
      /// </summary>
      public virtual void Remove()
      {
            if (IsEntityPersistent) {
                if (_session == null) {
                    throw new System.Exception("_session is null.");
                }
                _session.Delete(this);
            }
      }

      #region ValueAsByteArray
            private byte[] _valueAsByteArray = default(byte[]); // backing field

            [Ixtevo.RiaFramework.RiaEntityAttributes.ByteArrayFormatAttribute("Undefined")]
            public virtual byte[] ValueAsByteArray
            {
                    get
                    {
                        return _valueAsByteArray;
                    }
                    set
                    {
                        bool needsTouchCall = true;

                        // Compares array references, not contents, so assigning a new array with
                        // equal bytes still touches the owner.
                        if (_valueAsByteArray != value && DomainElement != null && needsTouchCall) {
                            DomainElement.Touch();
                        }

                        _valueAsByteArray = value;

                        InvokeUpdatedMethods("ValueAsByteArray");
                    }
            }
      #endregion

      #region ValueAsDateTime
            private System.DateTime? _valueAsDateTime = default(System.DateTime?); // backing field

            public virtual System.DateTime? ValueAsDateTime
            {
                    get
                    {
                        return _valueAsDateTime;
                    }
                    set
                    {
                        bool needsTouchCall = true;

                        // DateTime equality compares ticks only, so two values that differ only in
                        // Kind count as unchanged.
                        if (((_valueAsDateTime.HasValue != value.HasValue) || (_valueAsDateTime.HasValue && (_valueAsDateTime.GetValueOrDefault() != value.GetValueOrDefault()))) && DomainElement != null && needsTouchCall) {
                            DomainElement.Touch();
                        }

                        _valueAsDateTime = value;

                        InvokeUpdatedMethods("ValueAsDateTime");
                    }
            }
      #endregion

        #region NHibernate Lifecycle Gofer Methods

        /// <summary>
        /// Delegate.Combine appends, so adding a validator twice runs it twice; Remove then drops
        /// one copy.
        /// </summary>
        public static void AddValidationMethod(System.Func<IDomainElementProperty, NHibernate.ISession, string> validationMethod)
        {
           ValidationMethod = (System.Func<IDomainElementProperty, NHibernate.ISession, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(System.Func<IDomainElementProperty, NHibernate.ISession, string> validationMethod)
        {
           ValidationMethod = (System.Func<IDomainElementProperty, NHibernate.ISession, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Shared by all instances. OnDelete calls it after validation and before the owner link is
        /// cleared.
        /// </summary>
        private static System.Action<NHibernate.ISession, IDomainElementProperty> _deletedMethod;
        public static System.Action<NHibernate.ISession, IDomainElementProperty> DeletedMethod {
            get {
                return _deletedMethod;
            }
            private set {
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
             }
        }

        public static void AddDeletedMethod(System.Action<NHibernate.ISession, IDomainElementProperty> deletedMethod)
        {
           DeletedMethod = (System.Action<NHibernate.ISession, IDomainElementProperty>)System.Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(System.Action<NHibernate.ISession, IDomainElementProperty> deletedMethod)
        {
           DeletedMethod = (System.Action<NHibernate.ISession, IDomainElementProperty>)System.Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// InvokeUpdatedMethods calls it with the name of the changed slot, such as "ValueAsLong".
        /// </summary>
        private static System.Action<NHibernate.ISession, IDomainElementProperty, string> _updatedMethod;
        public static System.Action<NHibernate.ISession, IDomainElementProperty, string> UpdatedMethod {
            get {
                return _updatedMethod;
            }
            private set {
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
             }
        }

        public static void AddUpdatedMethod(System.Action<NHibernate.ISession, IDomainElementProperty, string> updatedMethod)
        {
           UpdatedMethod = (System.Action<NHibernate.ISession, IDomainElementProperty, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(System.Action<NHibernate.ISession, IDomainElementProperty, string> updatedMethod)
        {
           UpdatedMethod = (System.Action<NHibernate.ISession, IDomainElementProperty, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// OnSave calls it once Uuid and Cuid have been set.
        /// </summary>
        private static System.Action<NHibernate.ISession, IDomainElementProperty> _savedMethod;
        public static System.Action<NHibernate.ISession, IDomainElementProperty> SavedMethod {
            get {
                return _savedMethod;
            }
            private set {
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
             }
        }

        public static void AddSavedMethod(System.Action<NHibernate.ISession, IDomainElementProperty> savedMethod)
        {
           SavedMethod = (System.Action<NHibernate.ISession, IDomainElementProperty>)System.Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(System.Action<NHibernate.ISession, IDomainElementProperty> savedMethod)
        {
           SavedMethod = (System.Action<NHibernate.ISession, IDomainElementProperty>)System.Delegate.Remove(SavedMethod, savedMethod);
        }
        #endregion

        #region ValueAsRtf
            private string _valueAsRtf = default(string); // backing field

            [Ixtevo.RiaFramework.RiaEntityAttributes.LargeTextFormatAttribute("RTF")]
            public virtual string ValueAsRtf
            {
                    get
                    {
                        return _valueAsRtf;
                    }
                    set
                    {
                        bool needsTouchCall = true;

                        if (_valueAsRtf != value && DomainElement != null && needsTouchCall) {
                            DomainElement.Touch();
                        }

                        _valueAsRtf = value;

                        InvokeUpdatedMethods("ValueAsRtf");

                      // The plain-text copy is recomputed on every assignment, after the updated
                      // handlers, so a handler for "ValueAsRtf" still reads the previous plain
                      // text. Its setter is protected, and in this class nothing else writes it.
                      ValueAsRtfAsPlainText = EntityComponent.Entities.RtfConversion.RtfConverter.GetRtfAsPlainText(value, false);
                    }
            }
      #endregion

      #region ValueAsRtfAsPlainText
            private string _valueAsRtfAsPlainText = default(string); // backing field

            [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
            public virtual string ValueAsRtfAsPlainText
            {
                    get
                    {
                        return _valueAsRtfAsPlainText;
                    }
                    protected set
                    {
                        _valueAsRtfAsPlainText = value;
                    }
            }
      #endregion

        #region ValueAsFileStream
        /// <summary>
        /// The only file-stream identifier this entity accepts; every method taking an identifier
        /// throws for any other string.
        /// </summary>
        private const string ValueAsFileStreamId = "ValueAsFileStream";
        /// <summary>
        /// Passed by ref to SqlServerFileStreamService, so a path returned by one request is reused
        /// by later requests and by DeleteFileStream.
        /// </summary>
        private string _valueAsFileStreamFilePath;

        public virtual string ValueAsFileStreamIdentifier
        {
            get
            {
                return ValueAsFileStreamId;
            }
        }

        public virtual bool ExistValueAsFileStreamFileStream()
        {
            return ExistFileStream(ValueAsFileStreamId);
        }

        public virtual Stream GetValueAsFileStreamFileStream(FileAccess fileAccess)
        {
            return GetFileStream(ValueAsFileStreamId, fileAccess);
        }

        public virtual void DeleteValueAsFileStreamFileStream()
        {
            DeleteFileStream(ValueAsFileStreamId);
        }

        public virtual bool ExistFileStream(string fileStreamIdentifier)
        {
            if (fileStreamIdentifier == ValueAsFileStreamId)
            {
                return EntityComponent.Entities.SqlServerFileStreamService.ExistDocumentFileStream(_session, this, ValueAsFileStreamId);
            }
            else
            {
                throw new System.Exception(string.Format("filestream property '{0}' does not exist.", fileStreamIdentifier));
            }
        }

        public virtual Stream GetFileStream(string fileStreamIdentifier, FileAccess fileAccess)
        {
            // Read access passes false for ensureEntityIsFlushed; Write and ReadWrite pass true.
            return GetFileStream(fileStreamIdentifier, fileAccess == FileAccess.Read ? false : true, fileAccess);
        }

        public virtual Stream GetFileStream(string fileStreamIdentifier, bool ensureEntityIsFlushed, FileAccess fileAccess)
        {
            if (fileStreamIdentifier == ValueAsFileStreamId)
            {
                return GetFileStream(ValueAsFileStreamId, ensureEntityIsFlushed, ref _valueAsFileStreamFilePath, fileAccess);
            }
            else
            {
                throw new System.Exception(string.Format("filestream property '{0}' does not exist.", fileStreamIdentifier));
            }
        }

        /// <summary>
        /// The stream is requested first. Any non-read access touches this entity and its owner
        /// even if no stream comes back. A read returns whatever was found, possibly null. For a
        /// write with no stream and no cached path, the stream is created and requested again. If a
        /// path is cached but no stream came back, null is returned.
        /// </summary>
        private Stream GetFileStream(string fileStreamColumnName, bool ensureEntityIsFlushed, ref string filePath, FileAccess fileAccess)
        {
            var fileStream = EntityComponent.Entities.SqlServerFileStreamService.RequestDocumentFileStream(this._session, this, fileStreamColumnName, ref filePath, fileAccess);

            if (fileAccess != FileAccess.Read)
            {
                Touch();
            }
            
            if (fileStream != null || fileAccess == FileAccess.Read)
            {
                return fileStream;
            }
            else if (string.IsNullOrEmpty(filePath))
            {
                EntityComponent.Entities.SqlServerFileStreamService.CreateDocumentFileStream(this._session, this, fileStreamColumnName, ensureEntityIsFlushed, ref filePath);
                fileStream = EntityComponent.Entities.SqlServerFileStreamService.RequestDocumentFileStream(this._session, this, fileStreamColumnName, ref filePath, fileAccess);
            }
            return fileStream;
        }

        /// <summary>
        /// Touch runs before the service is asked to delete, so the entity and its owner are
        /// already marked changed when the deletion starts.
        /// </summary>
        public virtual void DeleteFileStream(string fileStreamIdentifier)
        {
            if (fileStreamIdentifier == ValueAsFileStreamId)
            {
                Touch();
                EntityComponent.Entities.SqlServerFileStreamService.DeleteDocumentFileStream(_session, this, ValueAsFileStreamId, ref _valueAsFileStreamFilePath);
            }
            else
            {
                throw new System.Exception(string.Format("filestream property '{0}' does not exist.", fileStreamIdentifier));
            }
        }
        #endregion

        #region ValueAsReference
            private IElement _valueAsReference; // backing field

            public virtual IElement ValueAsReference
            {
                    get
                    {
                        if ((_valueAsReference is INHibernateProxy)) {
                          ILazyInitializer hibernateLazyInitializer = ((INHibernateProxy)(_valueAsReference)).HibernateLazyInitializer;
                          if ((hibernateLazyInitializer.IsUninitialized)) {
                              hibernateLazyInitializer.Initialize();
                          }
                          return ((IElement)(hibernateLazyInitializer.GetImplementation()));
                       }
                       return _valueAsReference;
                    }
                    set
                    {
                        // Compares against the raw field, which may still be a proxy. A change
                        // touches the owner but, unlike the value setters, runs no updated
                        // handlers.
                        if (_valueAsReference != value) {
                          if ((DomainElement != null)) {
                              DomainElement.Touch();
                          }
                          _valueAsReference = value;
                      }
                    }
            }

            /// <summary>
            /// Reads the raw field. A proxy is fetched again as T through the session and
            /// unwrapped; without a session the proxy is returned only if it is already a T. Null,
            /// missing or non-T references give default(T).
            /// </summary>
            public virtual T GetValueAsReferenceAs<T>()
            {
                object objectToReturn = _valueAsReference;
                if (_valueAsReference is NHibernate.Proxy.INHibernateProxy && _session != null) {
                    objectToReturn = _session.Get<T>(_valueAsReference.Id);
                    if (objectToReturn != null) {
                        objectToReturn = (T)_session.GetSessionImplementation().PersistenceContext.Unproxy(objectToReturn);
                    }
                }
                if (objectToReturn is T) {
                    return (T)objectToReturn;
                } else {
                    return default(T);
                }
            }
      #endregion

        #region Updated

        /// <summary>
        /// Value setters call this on every assignment, even when the value did not change. It is
        /// virtual, so subclasses can add their own notification.
        /// </summary>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null) {
                UpdatedMethod(_session, this, propertyName);
            }
        }
        #endregion
    #endregion
    }
}
