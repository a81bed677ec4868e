using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Classic;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <summary>
	/// Describes a view attribute: its name, type, Uuid, profile relevance, and its links to a
	/// ViewType and a ViewTypePath. It has the same lifecycle, validation and callback behaviour as
	/// the other entities.
	/// </summary>
	[SemanticEntityName("ViewAttribute")]
	public class ViewAttribute : IValidatable, ILifecycle
	{
		#region Fields

		/// <summary>
		/// Database id
		/// </summary>
		private long _id;

		/// <summary>
		/// Database table version tag
		/// </summary>
		private long _version;

		/// <summary>
		/// Model relevant change counter
		/// </summary>
		private int _semanticVersion = 0;

		/// <summary>
		/// reference - Name &quot;__Name__&quot; of the given representation.
		/// </summary>
		private string _name;

		/// <summary>
		/// reference - Type &quot;__Type__&quot; of the given representation.	The representation type has been selected during editing in particular by means of a selection dialog using Type.	In particular, this can be &lt;ckhood Tag=&quot;2f36f08b-921e-39bf-ad4c-a5cc2c72d280&quot; Name=&quot;Graphic Representation&quot;&gt;Graphic Representation&lt;/ckhood&gt; or &lt;ckhood Tag=&quot;5d027a47-fc1d-3a41-8bb2-773b85a112f5&quot; Name=&quot;Table Representation&quot;&gt;Table Representation&lt;/ckhood&gt;.	The following additional information is available for the individual representation types.	— &lt;strong&gt;Graphical&lt;br/&gt;&lt;/strong&gt;Naming conventions according to &lt;codeph&gt;HXG&lt;/codeph&gt; &lt;em&gt;Hermes Extensible Graphical&lt;br/&gt;&lt;/em&gt;— &lt;strong&gt;and table, text and index representation&lt;br/&gt;&lt;/strong&gt;The names are predefined corresponding to the view type. Please see &lt;ckhood Tag=&quot;1d8bfb00-33f3-3e07-b65c-d29c31cd273a&quot; Name=&quot;Table Representation&quot;&gt;&lt;xref href=&quot;../rumod/table-representation.xml&quot;&gt;Table Representation&lt;/xref&gt;&lt;/ckhood&gt;, &lt;ckhood Tag=&quot;2016355b-65c0-3e75-ace0-c4a877583e51&quot; Name=&quot;Text Representation&quot;&gt;&lt;xref href=&quot;../rumod/text-representation.xml&quot;&gt;Text Representation&lt;/xref&gt;&lt;/ckhood&gt;, &lt;ckhood Tag=&quot;630fa584-b93c-367c-98be-0f3398ac84c9&quot; Name=&quot;Index Representation&quot;&gt;&lt;xref href=&quot;../rumod/index-representation.xml&quot;&gt;Index Representation&lt;/xref&gt;&lt;/ckhood&gt;.	— In the &lt;xref href=&quot;../rumod/view-catalog-data-source.xml&quot;&gt;View Catalog Data Source&lt;/xref&gt; with the representation type Catalogue? Dictionary? ListOfValue? please use the translation domain entry as name in translatable languages; otherwise use the name in the given language.
		/// </summary>
		private string _type;

		/// <summary>
		/// Uuid of representation.	For additional information refer to &lt;ckHood Tag=&quot;7dc05074-37f7-3f54-bd05-24fc1cc6f6d2&quot; Name=&quot;ViewAttributePath-Uuid&quot;&gt;&lt;xref href=&quot;../PROP-ID/viewattributepath-uuid.xml&quot;&gt;ViewAttributePath-Uuid&lt;/xref&gt;&lt;/ckHood&gt;.
		/// </summary>
		private System.Guid _attributeUuid;

		/// <summary>
		/// Refers to a &lt;ckhood Tag=&quot;30e2acac-682e-3edb-aec6-54eb67a78e03&quot; Name=&quot;Hierarchical View Type&quot;&gt;Hierarchical View Type&lt;/ckhood&gt; or a &lt;ckhood Tag=&quot;d6e7821f-0d4a-320f-ada1-7ebfbf5d4070&quot; Name=&quot;Dynamic Data Model View Type&quot;&gt;Dynamic Data Model View Type&lt;/ckhood&gt; with which the representation is associated.
		/// </summary>
		private ViewType _viewType;

		/// <summary>
		/// Validation methods for validate operation based on new model.
		/// </summary>
		private static Func<ViewAttribute, ISession, string> _validationMethod;
		/// <summary>
		/// Plain flag with no relationship bookkeeping; it defaults to false.
		/// </summary>
		private bool _isProfileRelevant;

		/// <summary>
		/// Represents a &lt;ckHood Tag=&quot;37c32f60-75c8-33b9-815f-551416cf992f&quot; Name=&quot;ViewAttributePath&quot;&gt;&lt;xref href=&quot;../PROP-ENT/viewattributepath.xml&quot;&gt;ViewAttributePath&lt;/xref&gt;&lt;/ckHood&gt; on a &lt;ckhood Tag=&quot;30e2acac-682e-3edb-aec6-54eb67a78e03&quot; Name=&quot;Hierarchical View Type&quot;&gt;Hierarchical View Type&lt;/ckhood&gt; or a &lt;ckhood Tag=&quot;d6e7821f-0d4a-320f-ada1-7ebfbf5d4070&quot; Name=&quot;Dynamic Data Model View Type&quot;&gt;Dynamic Data Model View Type&lt;/ckhood&gt; that contains the content of the representation.
		/// </summary>
		private ViewTypePath _viewTypePath;

		/// <summary>
		/// Deleted methods for afterDelete operation based on new model.
		/// </summary>
		private static Action<ISession, ViewAttribute> _deletedMethod;

		/// <summary>
		/// Updated methods for afterUpdate operation based on new model.
		/// </summary>
		private static Action<ISession, ViewAttribute, string> _updatedMethod;

		/// <summary>
		/// Saved methods for afterSave operation based on new model.
		/// </summary>
		private static Action<ISession, ViewAttribute> _savedMethod;

		/// <summary>
		/// Repository where ViewAttribute has been read
		/// </summary>
		protected ISession _session = null;
		#endregion

		#region Constructors
		/// <summary>
		/// New instances have Id and Version 0, so they count as transient until saved.
		/// </summary>
		public ViewAttribute() { }
		#endregion

		#region Properties

		/// <summary>
		/// Database id
		/// </summary>
		public virtual long Id
		{
			get
			{
				return _id;
			}
		}

		/// <summary>
		/// Database table version tag
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual long Version
		{
			get
			{
				return _version;
			}
		}

		/// <summary>
		/// Model relevant change counter
		/// </summary>
		public virtual void Touch()
		{
			// Counts changes that matter to the model, separately from the database Version.
			// Nothing here resets it.
			_semanticVersion++;
		}

		/// <summary>
		/// Model relevant change counter
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion
        {
            get { return _semanticVersion; }
        }

        /// <summary>
        /// reference - Name &quot;__Name__&quot; of the given representation.
        /// </summary>
        /// <remarks>
        /// Name: Bezeichnung
        /// </remarks>
        public virtual string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// reference - Type &quot;__Type__&quot; of the given representation.	The representation type has been selected during editing in particular by means of a selection dialog using Type.	In particular, this can be &lt;ckhood Tag=&quot;2f36f08b-921e-39bf-ad4c-a5cc2c72d280&quot; Name=&quot;Graphic Representation&quot;&gt;Graphic Representation&lt;/ckhood&gt; or &lt;ckhood Tag=&quot;5d027a47-fc1d-3a41-8bb2-773b85a112f5&quot; Name=&quot;Table Representation&quot;&gt;Table Representation&lt;/ckhood&gt;.	The following additional information is available for the individual representation types.	— &lt;strong&gt;Graphical&lt;br/&gt;&lt;/strong&gt;Naming conventions according to &lt;codeph&gt;HXG&lt;/codeph&gt; &lt;em&gt;Hermes Extensible Graphical&lt;br/&gt;&lt;/em&gt;— &lt;strong&gt;and table, text and index representation&lt;br/&gt;&lt;/strong&gt;The names are predefined corresponding to the view type. Please see &lt;ckhood Tag=&quot;1d8bfb00-33f3-3e07-b65c-d29c31cd273a&quot; Name=&quot;Table Representation&quot;&gt;&lt;xref href=&quot;../rumod/table-representation.xml&quot;&gt;Table Representation&lt;/xref&gt;&lt;/ckhood&gt;, &lt;ckhood Tag=&quot;2016355b-65c0-3e75-ace0-c4a877583e51&quot; Name=&quot;Text Representation&quot;&gt;&lt;xref href=&quot;../rumod/text-representation.xml&quot;&gt;Text Representation&lt;/xref&gt;&lt;/ckhood&gt;, &lt;ckhood Tag=&quot;630fa584-b93c-367c-98be-0f3398ac84c9&quot; Name=&quot;Index Representation&quot;&gt;&lt;xref href=&quot;../rumod/index-representation.xml&quot;&gt;Index Representation&lt;/xref&gt;&lt;/ckhood&gt;.	— In the &lt;xref href=&quot;../rumod/view-catalog-data-source.xml&quot;&gt;View Catalog Data Source&lt;/xref&gt; with the representation type Catalogue? Dictionary? ListOfValue? please use the translation domain entry as name in translatable languages; otherwise use the name in the given language.
        /// </summary>
        /// <remarks>
        /// Type: Kategorie
        /// </remarks>
        public virtual string Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        /// <summary>
        /// Uuid of representation.	For additional information refer to &lt;ckHood Tag=&quot;7dc05074-37f7-3f54-bd05-24fc1cc6f6d2&quot; Name=&quot;ViewAttributePath-Uuid&quot;&gt;&lt;xref href=&quot;../PROP-ID/viewattributepath-uuid.xml&quot;&gt;ViewAttributePath-Uuid&lt;/xref&gt;&lt;/ckHood&gt;.
        /// </summary>
        public virtual System.Guid AttributeUuid
        {
            get
            {
                return _attributeUuid;
            }
            set
            {
                _attributeUuid = value;
            }
        }

        /// <summary>
        /// Refers to a &lt;ckhood Tag=&quot;30e2acac-682e-3edb-aec6-54eb67a78e03&quot; Name=&quot;Hierarchical View Type&quot;&gt;Hierarchical View Type&lt;/ckhood&gt; or a &lt;ckhood Tag=&quot;d6e7821f-0d4a-320f-ada1-7ebfbf5d4070&quot; Name=&quot;Dynamic Data Model View Type&quot;&gt;Dynamic Data Model View Type&lt;/ckhood&gt; with which the representation is associated.
        /// </summary>
        public virtual ViewType ViewType
        {
            get
            {
                // Unwraps an NHibernate proxy so callers get the real ViewType. Access can load it
                // from the database.
                if (_viewType is NHibernate.Proxy.INHibernateProxy)
                {
                    NHibernate.Proxy.ILazyInitializer lazyInitializer = ((NHibernate.Proxy.INHibernateProxy)_viewType).HibernateLazyInitializer;
                    if (lazyInitializer.IsUninitialized)
                    {
                        lazyInitializer.Initialize();
                    }
                    return ((ViewType)lazyInitializer.GetImplementation());
                }
                else
                {
                    return _viewType;
                }
            }

            set
            {
                // Unregister from the old view before registering with the new one, so the
                // attribute never appears in two views' ViewAttributes at once. Null only
                // detaches.
                if (_viewType != value)
                {
                    if (_viewType != null)
                    {
                        _viewType.InternalRemoveItemFromViewAttributes(this);
                    }
                    _viewType = value;
                    if (_viewType != null)
                    {
                        _viewType.InternalAddItemToViewAttributes(this);
                    }
                }
            }
        }
        #endregion

        #region Operators
        /// <summary>
        /// Implementation of "Equals" operator
        /// </summary>
        public override bool Equals(Object obj)
        {
            ViewAttribute aViewAttribute = obj as ViewAttribute;
            if (aViewAttribute == null)
            {
                return false;
            }

            // Unsaved instances all have Id 0, so they are compared by reference to keep distinct
            // new attributes apart.
            if (this.IsEntityTransient && aViewAttribute.IsEntityTransient)
            {
                return this == (object)aViewAttribute;
            }
            else
            {
                // When either side is saved, equality is by Id; for example, loaded copies with Id
                // 7 are equal.
                return this.Id == aViewAttribute.Id;
            }
        }

        /// <summary>
        /// Implementation of "==" operator
        /// </summary>
        public static bool operator ==(ViewAttribute item1, ViewAttribute item2)
        {
            // The cast to object stops the operator from calling itself. Null equals only null.
            if (((object)item1) != null)
            {
                return item1.Equals(item2);
            }
            else
            {
                return ((object)item2) == null;
            }
        }

        /// <summary>
        /// Implementation of "!=" operator
        /// </summary>
        public static bool operator !=(ViewAttribute item1, ViewAttribute item2)
        {
            return !(item1==item2);
        }

        /// <summary>
        /// Implementation of "GetHashCode" operator
        /// </summary>
        public override int GetHashCode()
        {
            // Based on type name and Id only; for example, Id 7 hashes "…ViewAttribute|7", and
            // every unsaved instance hashes the same.
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute|" + this.Id.ToString()).GetHashCode();
        }
        #endregion

        #region Entity States

        /// <summary>
        /// True if the entity is new and not bound to a Session.
        /// </summary>
        public virtual bool IsEntityTransient { get { return this.Version == 0; } }

        /// <summary>
        /// True if the entity is bound to a Session.
        /// </summary>
        public virtual bool IsEntityPersistent { get { return this.Version > 0; } }

        /// <summary>
        /// True if the entity has been removed from the Session.
        /// </summary>
        public virtual bool IsEntityDeleted { get { return this.Version < 0; } }
        #endregion

        #region ILifecycle implementation

        /// <summary>
        /// ILifecycle interface implementation. Load, OnLoad, OnSave, OnUpdate, OnDelete methods.
        /// </summary>
        void ILifecycle.OnLoad(ISession s, object id)
        {
            // Store the session from the lifecycle event. Remove, Validate and the callbacks rely
            // on it, and it is null before any event.
            if (_session != s)
            {
                _session = s;
            }
            this.OnLoad();
            return;
        }

        /// <summary>
        /// ILifecycle interface implementation. Save, OnLoad, OnSave, OnUpdate, OnDelete methods.
        /// </summary>
        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            if (_session != s)
            {
                _session = s;
            }
            this.OnSave();
            // Cascading does it itself.
            return LifecycleVeto.NoVeto;
        }

        /// <summary>
        /// ILifecycle interface implementation. Save, OnLoad, OnSave, OnUpdate, OnDelete methods.
        /// </summary>
        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            if (_session != s)
            {
                _session = s;
            }
            this.OnUpdate();
            return LifecycleVeto.NoVeto;
        }

        /// <summary>
        /// ILifecycle interface implementation. Save, OnLoad, OnSave, OnUpdate, OnDelete methods.
        /// </summary>
        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            if (_session != s)
            {
                _session = s;
            }
            // Set the deleted state before OnDelete, so code reached while detaching ViewType and
            // ViewTypePath can already see the entity as deleted.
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
        #endregion

        #region IValidatable implementation

        /// <summary>
        /// Validation methods for validate operation based on new model.
        /// </summary>
        public static Func<ViewAttribute, ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // Atomic swap of a static delegate shared by every ViewAttribute instance.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        /// IValidatable interface implementation. Only collects custom model messages.
        /// </summary>
        void IValidatable.Validate()
        {
            Validate();
        }
        #endregion

        #region LifecycleEvents & validation

        /// <summary>
        /// Stub for lifecycle event that you can override in client code.
        /// </summary>
        protected virtual void OnLoad() { }

        /// <summary>
        /// Stub for lifecycle event that you can override in client code.
        /// </summary>
        protected virtual void OnSave()
        {
            if (SavedMethod != null)
            {
                SavedMethod.Invoke(_session, this);
            }
        }

        /// <summary>
        /// Stub for lifecycle event that you can override in client code.
        /// </summary>
        protected virtual void OnUpdate() { }

        /// <summary>
        /// Stub for lifecycle event that you can override in client code.
        /// </summary>
        protected virtual void OnDelete()
        {
            // A failing validator throws ValidationFailure and stops the deletion steps below,
            // including the deleted handlers.
            Validate();
            if (DeletedMethod != null)
            {
                DeletedMethod.Invoke(_session, this);
            }
            // References are cleared after the deleted handlers run, so those handlers still see
            // ViewType and ViewTypePath.
            this.ViewType = null;
            this.ViewTypePath = null;
        }

        /// <summary>
        /// Entity class validation that can be overwritten for example by aspect
        /// </summary>
        public virtual void Validate()
        {
            // With no validators registered, validation always passes.
            if (ValidationMethod != null)
            {
                string errorMessage = String.Empty;
                // Walking the invocation list gathers every validator's message. Calling the
                // delegate once would keep only the last return value.
                foreach (Func<ViewAttribute, ISession, string> anInvocationItem in ValidationMethod.GetInvocationList())
                {
                    // Messages are joined with new lines, for example "X" and "Y" become "X\nY".
                    // An empty or null result before any message contributes nothing.
                    errorMessage += (string.IsNullOrEmpty(errorMessage)? "": Environment.NewLine) + anInvocationItem(this, _session);
                }
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    throw new ValidationFailure(errorMessage);
                }
            }
        }

        /// <summary>
        /// Remove entity from session.
        /// </summary>
        public virtual void Remove()
        {
            // Only persisted attributes are deleted. Transient or deleted ones are ignored, and a
            // missing session throws.
            if (this.IsEntityPersistent)
            {
                if (_session == null)
                {
                    throw new Exception("_session is null.");
                }
                _session.Delete(this);
            }
        }

        #endregion

        #region Validation methods
        /// <summary>
        /// Add custom validation in master editor
        /// </summary>
        public static void AddValidationMethod(Func<ViewAttribute, ISession, string> validationMethod)
        {
            // Static registration that affects all ViewAttribute instances. Registering a delegate
            // twice makes it run twice.
            ValidationMethod += validationMethod; 
        }

        /// <summary>
        /// Remove already added custom validation.
        /// </summary>
        public static void RemoveValidationMethod(Func<ViewAttribute, ISession, string> validationMethod)
        {
            ValidationMethod -= validationMethod;        
        }
        #endregion

        public virtual bool IsProfileRelevant
        { get{return _isProfileRelevant;}
         set{_isProfileRelevant = value;}         	}

		/// <summary>
		/// Represents a &lt;ckHood Tag=&quot;37c32f60-75c8-33b9-815f-551416cf992f&quot; Name=&quot;ViewAttributePath&quot;&gt;&lt;xref href=&quot;../PROP-ENT/viewattributepath.xml&quot;&gt;ViewAttributePath&lt;/xref&gt;&lt;/ckHood&gt; on a &lt;ckhood Tag=&quot;30e2acac-682e-3edb-aec6-54eb67a78e03&quot; Name=&quot;Hierarchical View Type&quot;&gt;Hierarchical View Type&lt;/ckhood&gt; or a &lt;ckhood Tag=&quot;d6e7821f-0d4a-320f-ada1-7ebfbf5d4070&quot; Name=&quot;Dynamic Data Model View Type&quot;&gt;Dynamic Data Model View Type&lt;/ckhood&gt; that contains the content of the representation.
		/// </summary>
		public virtual ViewTypePath ViewTypePath
		{
      get
      {
        // Unwraps the proxy for the path. Reading this property may load it from the database.
        if (_viewTypePath is NHibernate.Proxy.INHibernateProxy)
        {
        NHibernate.Proxy.ILazyInitializer lazyInitializer = ((NHibernate.Proxy.INHibernateProxy)_viewTypePath).HibernateLazyInitializer;
        if (lazyInitializer.IsUninitialized)
        {
        lazyInitializer.Initialize();
             }
        return ((ViewTypePath)lazyInitializer.GetImplementation());
        }
        else
        {
        return _viewTypePath;
        }
        }         
		
		set
		{
			// Keeps both sides in step: leave the old path's ViewAttributes first, then join the
			// new one. Setting null only detaches.
			if (_viewTypePath != value)
			{
				if (_viewTypePath != null)
				{
					_viewTypePath.InternalRemoveItemFromViewAttributes(this);
				}
				_viewTypePath = value;
				if (_viewTypePath != null)
				{
					_viewTypePath.InternalAddItemToViewAttributes(this);
				}
			}
		}
		}
		#region Delete event

        /// <summary>
        /// Event methods for deleted operation.
        /// </summary>
        public static Action<ISession, ViewAttribute> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                // Atomic swap of the static deleted-handler delegate.
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        /// <summary>
        /// Adds event method for afterDelete operation.
        /// </summary>
        public static void AddDeletedMethod(Action<ISession, ViewAttribute> deletedMethod)
        {   
            DeletedMethod += deletedMethod;
        }

        /// <summary>
        /// Removes event method for afterDelete operation.
        /// </summary>
        public static void RemoveDeletedMethod(Action<ISession, ViewAttribute> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }
        #endregion

        #region Updated method
        /// <summary>
        /// Updated methods for afterUpdate operation based on new model.
        /// </summary>
        public static Action<ISession, ViewAttribute, string> UpdatedMethod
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
        /// Adds event method for afterUpdated operation.
        /// </summary>
        public static void AddUpdatedMethod(Action<ISession, ViewAttribute, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        /// <summary>
        /// Removes event method for afterUpdated operation.
        /// </summary>
        public static void RemoveUpdatedMethod(Action<ISession, ViewAttribute, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }
        #endregion

        #region Saved method
        /// <summary>
        /// Saved methods for afterSave operation based on new model.
        /// </summary>
        public static Action<ISession, ViewAttribute> SavedMethod
        {
            get
            {
                return _savedMethod;
            }
            private set
            {
                // Atomic swap of the static saved-handler delegate. OnSave calls it with the
                // session from the save event.
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        /// <summary>
        /// Adds event method for afterSave operation.
        /// </summary>
        public static void AddSavedMethod(Action<ISession, ViewAttribute> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        /// <summary>
        /// Removes event method for afterSave operation.
        /// </summary>
        public static void RemoveSavedMethod(Action<ISession, ViewAttribute> savedMethod)
        {
            SavedMethod -= savedMethod;
        }
        #endregion

        #region Invoke methods

        /// <summary>
        /// Invokes colected updatedMethods.
        /// </summary>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            // No-op without registered handlers. The session argument is null until a lifecycle
            // event has set it.
            UpdatedMethod?.Invoke(_session, this, propertyName);
        }

        #endregion
    }
}
