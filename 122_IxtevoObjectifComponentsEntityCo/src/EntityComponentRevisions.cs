namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using NHibernate;
    using NHibernate.Classic;
    using System;
    using System.Collections.ObjectModel;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
    using Ixtevo.RiaFramework.RiaDiagramEnums;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;

    /// <summary>
    /// Entity revision.
    /// </summary>
    [RevisionedEntityTypeAttribute(typeof(FromCodeReference))]
    public class FromCodeReferenceRevision : ILifecycle, IRevision
    {
        /// <summary>
        /// The _id.
        /// </summary>
        private long _id;

        /// <summary>
        /// The _version.
        /// </summary>
        private long _version;
        
        /// <summary>
        /// The _entity version.
        /// </summary>
        private long _entityVersion;

        /// <summary>
        /// The _revision kind.
        /// </summary>
        private EntityRevisionKind _revisionKind;

        /// <summary>
        /// The _from code reference id.
        /// </summary>
        private long _fromCodeReferenceId;

        /// <summary>
        /// The _deleted revision stub.
        /// </summary>
        private bool _deletedRevisionStub;

        /// <summary>
        /// The _uuid.
        /// </summary>
        private Guid _uuid;

        /// <summary>
        /// The _cuid.
        /// </summary>
        private Guid _cuid;
        
        /// <summary>
        /// The _ouid.
        /// </summary>
        private Guid _ouid;
        
        /// <summary>
        /// The _from code reference revision point id.
        /// </summary>
        private long _fromCodeReferenceRevisionPointId;
        
        /// <summary>
        /// The _stub.
        /// </summary>
        private bool _stub;
        
        
		// ----- code to be generated begin ------------------
		
		// <references>
		/// <summary>
		/// The _element.
		/// </summary>
		protected long _element;
		
		/// <summary>
		/// The _code.
		/// </summary>
		protected long _code;
		
		// </references>

		// ----- code to be generated end ------------------

        /// <summary>
        /// The _session.
        /// </summary>
        protected ISession _session;

        /// <summary>
        /// Initializes a new instance of the <see cref="FromCodeReferenceRevision"/> class.
        /// </summary>
        public FromCodeReferenceRevision()
        {
        }

        /// <summary>
        /// Gets the id.
        /// </summary>
        public virtual long Id
        {
            get { return this._id; }
        }

        /// <summary>
        /// Gets the version.
        /// </summary>
        public virtual long Version
        {
            get { return this._version ; }
        }
        
        /// <summary>
        /// Gets the entity version.
        /// </summary>
        public virtual long EntityVersion
        {
            get { return this._entityVersion; }
        }
        
        /// <summary>
        /// Gets the revision kind.
        /// </summary>
        public virtual EntityRevisionKind RevisionKind
        {
            get { return this._revisionKind; }
        }

        /// <summary>
        /// Gets the from code reference id.
        /// </summary>
        public virtual long FromCodeReferenceId
        {
            get { return this._fromCodeReferenceId; }
        }

        /// <summary>
        /// Gets or sets the context revision point id.
        /// </summary>
        public virtual long ContextRevisionPointId { get; set;}

        /// <summary>
        /// Gets the original id.
        /// </summary>
        public virtual long OriginalId
        {
            // OriginalId is the id of the live entity this record is a revision of, not the id of
            // the revision row itself. For a single original, Id differs per revision while
            // OriginalId stays the same.
            get { return this.FromCodeReferenceId; }
        }
        
        /// <summary>
        /// Gets the uuid.
        /// </summary>
        public virtual Guid Uuid
        {
            get { return this._uuid; }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether deleted revision stub.
        /// </summary>
        public virtual bool DeletedRevisionStub
        {
            get { return this._deletedRevisionStub; }
            // This is the only writable stored field in the type; all other stored values are
            // read-only after load.
            set { this._deletedRevisionStub = value;} 
        }
        
        /// <summary>
        /// Gets the cuid.
        /// </summary>
        public virtual Guid Cuid
        {
            get { return this._cuid; }
        }
        
        /// <summary>
        /// Gets the ouid.
        /// </summary>
        public virtual Guid Ouid
        {
            get { return this._ouid; }
        }
        
        /// <summary>
        /// Gets the from code reference revision point id.
        /// </summary>
        public virtual long FromCodeReferenceRevisionPointId
        {
            get { return this._fromCodeReferenceRevisionPointId; }
        }

        /// <summary>
        /// Gets a value indicating whether stub.
        /// </summary>
        public virtual bool Stub
        {
            get { return this._stub; }
        }

        /// <summary>
        /// Gets the revision point id.
        /// </summary>
        public virtual long RevisionPointId 
        { 
            get
            {
                // IRevision exposes the revision point under a general name. This type answers it
                // with its own type-specific field.
                return this.FromCodeReferenceRevisionPointId;
            }
        }
        
        // ----- code to be generated begin ------------------
        
		// <references>
		/// <summary>
		/// Gets the element.
		/// </summary>
		public virtual IElementRevision Element
		{
		    get {
                // This resolves the referenced element's revision as of ContextRevisionPointId.
                // The raw _element id and the context point are handed to RevisionQueryService.
                // The two string arguments before them name the id and revision-point properties
                // of the target revision type.
                return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(this._session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", this._element, this.ContextRevisionPointId);
            }
		}
		
		/// <summary>
		/// Gets the code.
		/// </summary>
		public virtual ICodeRevision Code
		{
		    get {
                // This resolves the referenced code item's revision as of ContextRevisionPointId,
                // in the same way as Element, using the ICodeId and ICodeRevisionPointId
                // properties.
                return RevisionQueryService.GetInverseRelationshipRevision<ICodeRevision>(this._session, "ICodeRevision", "ICodeRevision", "ICodeId", "ICodeRevisionPointId", this._code, this.ContextRevisionPointId);
            }
		}
		
		
		// </references>

 		// ----- code to be generated end ------------------
        

        /// <summary>
        /// Equalses the.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns>Value.</returns>
        public override bool Equals(object obj)
        {
            // Equality depends only on Id. Two instances loaded separately for the same stored row
            // compare equal. Any object that does not cast to this type is never equal.
            FromCodeReferenceRevision entity = obj as FromCodeReferenceRevision;

            if (entity == null)
            {
                return false;
            }

            return this.Id == entity.Id;
        }
        
        /// <summary>
        /// Ops the equal.
        /// </summary>
        /// <param name="item1">The item 1.</param>
        /// <param name="item2">The item 2.</param>
        /// <returns>Value.</returns>
        public static bool operator ==(FromCodeReferenceRevision item1, FromCodeReferenceRevision item2)
        {
            // item1 is cast to object so that this comparison does not call this operator again
            // and recurse. When item1 is null, the result is true only if item2 is also null.
            if ((object)item1 != null)
            {
                return item1.Equals(item2);
            }

            return (object)item2 == null;
        }
        
        /// <summary>
        /// Ops the not equal.
        /// </summary>
        /// <param name="item1">The item 1.</param>
        /// <param name="item2">The item 2.</param>
        /// <returns>Value.</returns>
        public static bool operator !=(FromCodeReferenceRevision item1, FromCodeReferenceRevision item2)
        {
            // Defined as the negation of == so that the null handling and the Id comparison stay
            // the same in both operators.
            return !(item1 == item2);
        }

        /// <summary>
        /// Gets hash code.
        /// </summary>
        /// <returns>Value.</returns>
        public override int GetHashCode()
        {
            // The hash is taken from the type name plus Id, so it changes exactly when Id changes,
            // matching Equals. For example, Id 42 hashes the string ending in "|42". Instances of
            // other revision types with the same Id get a different string.
            return ("Ixtevo.Objectif.Components.EntityComponent.EntitiesRevisions.FromCodeReferenceRevision|" + this.Id.ToString()).GetHashCode();
        }

        /// <summary>
        /// Called when load.
        /// </summary>
        /// <param name="s">The s.</param>
        /// <param name="id">The id.</param>
        void ILifecycle.OnLoad(ISession s, object id)
        {
            // Keeps the session that loaded this record, because every related-record property
            // below queries through _session. Until NHibernate has called OnLoad, _session is
            // unset, so those lookups only work on loaded instances.
            if (this._session != s)
            {
                this._session = s;
            }
            
            // By default, related records are looked up as of this record's own revision point.
            // Callers can set ContextRevisionPointId afterwards to view the same record's
            // references at another point in the history.
            this.ContextRevisionPointId = this._fromCodeReferenceRevisionPointId;
        }

        /// <summary>
        /// Called when save.
        /// </summary>
        /// <param name="s">The s.</param>
        /// <returns>Lifecycle veto.</returns>
        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            RiaSession riaSession;
            // A save goes through only when both checks pass: the session must map to a
            // RiaSession, and its Mode must include the AllowRevisionSave bit. Mode is a bit set,
            // so other bits have no effect here. A plain NHibernate session with no RiaSession is
            // always vetoed.
            if (s.TryGetRiaSession(out riaSession) && ((riaSession.Mode & RiaSessionMode.AllowRevisionAdd) != 0))
            {
                return LifecycleVeto.NoVeto;
            }
            else
            {
                return LifecycleVeto.Veto;
            }
        }

        /// <summary>
        /// Called when update.
        /// </summary>
        /// <param name="s">The s.</param>
        /// <returns>Lifecycle veto.</returns>
        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            RiaSession riaSession;
            // An update needs its own AllowRevisionUpdate bit. A session mode that allows saves
            // still vetoes updates unless this bit is also set.
            if (s.TryGetRiaSession(out riaSession) && ((riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) != 0))
            {
                return LifecycleVeto.NoVeto;
            }
            else
            {
                return LifecycleVeto.Veto;
            }
        }

        /// <summary>
        /// Called when delete.
        /// </summary>
        /// <param name="s">The s.</param>
        /// <returns>Lifecycle veto.</returns>
        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            RiaSession riaSession;
            // A delete needs the AllowRevisionDelete bit. Without a RiaSession it is always
            // vetoed, whatever the mode.
            if (s.TryGetRiaSession(out riaSession) && ((riaSession.Mode & RiaSessionMode.AllowRevisionDelete) != 0))
            {
                return LifecycleVeto.NoVeto;
            }
            else
            {
                return LifecycleVeto.Veto;
            }
        }
        // ----- code to be generated begin ------------------
				
		// <references>
		/// <summary>
		/// Gets the element.
		/// </summary>
		/// <param name="contextRevisionPointId">The context revision point id.</param>
        /// <returns>The element.</returns>
		public virtual IElementRevision GetElement(long contextRevisionPointId)
		{
		    // Same lookup as the Element property, except that the caller picks the history point
		    // instead of ContextRevisionPointId. The record's own context is left unchanged.
		    return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(this._session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", this._element, contextRevisionPointId);

		}

		/// <summary>
		/// Gets the code.
		/// </summary>
		/// <param name="contextRevisionPointId">The context revision point id.</param>
        /// <returns>The code.</returns>
		public virtual ICodeRevision GetCode(long contextRevisionPointId)
		{
		    // Same lookup as the Code property, at a history point chosen by the caller.
		    // ContextRevisionPointId is not changed.
		    return RevisionQueryService.GetInverseRelationshipRevision<ICodeRevision>(this._session, "ICodeRevision", "ICodeRevision", "ICodeId", "ICodeRevisionPointId", this._code, contextRevisionPointId);

		}

		// </references>

		// ----- code to be generated end ------------------


        // ----- code to be generated begin ------------------
		/// <summary>
		/// Gets the element id.
		/// </summary>
        /// <returns>The element id.</returns>
		public virtual long? GetElementId()
		{
            // _element is a non-nullable long, so the returned long? always has a value.
            return this._element;
        }
        // ----- code to be generated end ------------------
        // ----- code to be generated begin ------------------
		/// <summary>
		/// Gets the code id.
		/// </summary>
        /// <returns>The code id.</returns>
		public virtual long? GetCodeId()
		{
            // _code is a non-nullable long, so the returned long? always has a value.
            return this._code;
        }
        // ----- code to be generated end ------------------
        
        // ----- code to be generated begin ------------------
				
		// <references>
		/// <summary>
		/// Gets the element.
		/// </summary>
		/// <param name="entityRevisionCache">The entity revision cache.</param>
        /// <returns>The element.</returns>
		public virtual IElementRevision GetElement(IEntityRevisionCache entityRevisionCache)
		{
		    // Same lookup as the Element property at ContextRevisionPointId, with the given cache
		    // passed through to RevisionQueryService.
		    return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(this._session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", this._element, this.ContextRevisionPointId, entityRevisionCache);

		}

		/// <summary>
		/// Gets the code.
		/// </summary>
		/// <param name="entityRevisionCache">The entity revision cache.</param>
        /// <returns>The code.</returns>
		public virtual ICodeRevision GetCode(IEntityRevisionCache entityRevisionCache)
		{
		    // Same lookup as the Code property at ContextRevisionPointId, with the given cache
		    // passed through.
		    return RevisionQueryService.GetInverseRelationshipRevision<ICodeRevision>(this._session, "ICodeRevision", "ICodeRevision", "ICodeId", "ICodeRevisionPointId", this._code, this.ContextRevisionPointId, entityRevisionCache);

		}

		// </references>

		// ----- code to be generated end ------------------

    }


    /// <summary>
    /// Entity revision.
    /// </summary>
    [RevisionedEntityTypeAttribute(typeof(ICode))]
    public class ICodeRevision : ILifecycle, IRevision
    {
        /// <summary>
        /// The _id.
        /// </summary>
        private long _id;

        /// <summary>
        /// The _version.
        /// </summary>
        private long _version;
        
        /// <summary>
        /// The _entity version.
        /// </summary>
        private long _entityVersion;

        /// <summary>
        /// The _revision kind.
        /// </summary>
        private EntityRevisionKind _revisionKind;

        /// <summary>
        /// The _i code id.
        /// </summary>
        private long _iCodeId;

        /// <summary>
        /// The _uuid.
        /// </summary>
        private Guid _uuid;

        /// <summary>
        /// The _cuid.
        /// </summary>
        private Guid _cuid;

        /// <summary>
        /// The _deleted revision stub.
        /// </summary>
        private bool _deletedRevisionStub;

        /// <summary>
        /// The _ouid.
        /// </summary>
        private Guid _ouid;

        /// <summary>
        /// The _i code revision point id.
        /// </summary>
        private long _iCodeRevisionPointId;
        
        /// <summary>
        /// The _stub.
        /// </summary>
        private bool _stub;
        
        /// <summary>
        /// The _time stamp.
        /// </summary>
        private DateTime _timeStamp;
        
        
		// ----- code to be generated begin ------------------
		
		// <references>
		/// <summary>
		/// The _element.
		/// </summary>
		protected long _element;
		
		// </references>

		// ----- code to be generated end ------------------

        /// <summary>
        /// The _session.
        /// </summary>
        protected ISession _session;

        /// <summary>
        /// Initializes a new instance of the <see cref="ICodeRevision"/> class.
        /// </summary>
        public ICodeRevision()
        {
        }

        /// <summary>
        /// Gets the id.
        /// </summary>
        public virtual long Id
        {
            get { return this._id; }
        }

        /// <summary>
        /// Gets the version.
        /// </summary>
        public virtual long Version
        {
            get { return this._version ; }
        }
        
        /// <summary>
        /// Gets the entity version.
        /// </summary>
        public virtual long EntityVersion
        {
            get { return this._entityVersion; }
        }
        
        /// <summary>
        /// Gets the revision kind.
        /// </summary>
        public virtual EntityRevisionKind RevisionKind
        {
            get { return this._revisionKind; }
        }

        /// <summary>
        /// Gets the i code id.
        /// </summary>
        public virtual long ICodeId
        {
            get { return this._iCodeId; }
        }

        /// <summary>
        /// Gets or sets the context revision point id.
        /// </summary>
        public virtual long ContextRevisionPointId { get; set;}

        /// <summary>
        /// Gets the original id.
        /// </summary>
        public virtual long OriginalId
        {
            // OriginalId is the live code item's id. Child lookups match on this value, not on the
            // revision row Id.
            get { return this.ICodeId; }
        }
        
        /// <summary>
        /// Gets the cuid.
        /// </summary>
        public virtual Guid Cuid
        {
            get { return this._cuid; }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether deleted revision stub.
        /// </summary>
        public virtual bool DeletedRevisionStub
        {
            get { return this._deletedRevisionStub; }
            set { this._deletedRevisionStub = value;} 
        }
        
        /// <summary>
        /// Gets the uuid.
        /// </summary>
        public virtual Guid Uuid
        {
            get { return this._uuid; }
        }

        /// <summary>
        /// Gets a value indicating whether stub.
        /// </summary>
        public virtual bool Stub
        {
            get { return this._stub; }
        }

        /// <summary>
        /// Gets the i code revision point id.
        /// </summary>
        public virtual long ICodeRevisionPointId
        {
            get { return this._iCodeRevisionPointId; }
        }
        
        /// <summary>
        /// Gets the ouid.
        /// </summary>
        public virtual Guid Ouid
        {
            get { return this._ouid; }
        }
        
        /// <summary>
        /// Gets the time stamp.
        /// </summary>
        public virtual DateTime TimeStamp
        {
            get { return this._timeStamp; }
        }

        /// <summary>
        /// Gets the revision point id.
        /// </summary>
        public virtual long RevisionPointId 
        { 
            get
            {
                // IRevision's revision point, answered from this type's own field.
                return this.ICodeRevisionPointId;
            }
        }
        
        // ----- code to be generated begin ------------------
  		//  <children>
        		
        	// <to_many field_name="_namedCodes" relation_name="Code">
        		/// <summary>
        		/// Gets the named codes.
        		/// </summary>
		         public virtual ReadOnlyCollection<INamedCodeRevision> NamedCodes
		         {
		            get
                    {
                        // This returns the named-code revisions whose "Code" relation points at
                        // this code item's original id (_iCodeId, not Id), as of
                        // ContextRevisionPointId. The collection is read-only and built again on
                        // each access.
                        return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<INamedCodeRevision>(this._session, "INamedCodeRevision", "INamedCodeRevision", "INamedCodeId", "Code", "INamedCodeRevisionPointId", this._iCodeId, this.ContextRevisionPointId);
                    }
		         }
        		
        	// </to_many>
        	
        	// <to_many field_name="_fromCodeReferences" relation_name="Code">
        		/// <summary>
        		/// Gets the from code references.
        		/// </summary>
		         public virtual ReadOnlyCollection<FromCodeReferenceRevision> FromCodeReferences
		         {
		            get
                    {
                        // This returns the from-code-reference revisions that point at this code
                        // item through their "Code" relation, as of ContextRevisionPointId. Each
                        // access runs a new lookup.
                        return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<FromCodeReferenceRevision>(this._session, "FromCodeReferenceRevision", "FromCodeReferenceRevision", "FromCodeReferenceId", "Code", "FromCodeReferenceRevisionPointId", this._iCodeId, this.ContextRevisionPointId);
                    }
		         }
        		
        	// </to_many>
        	
        //	</children>
        
		// <references>
		/// <summary>
		/// Gets the element.
		/// </summary>
		public virtual IElementRevision Element
		{
		    get {
                // This resolves the element revision as of ContextRevisionPointId from the raw
                // _element id.
                return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(this._session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", this._element, this.ContextRevisionPointId);
            }
		}
		
		
		// </references>

 		// ----- code to be generated end ------------------
        

        /// <summary>
        /// Equalses the.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns>Value.</returns>
        public override bool Equals(object obj)
        {
            ICodeRevision entity = obj as ICodeRevision;

            if (entity == null)
            {
                return false;
            }

            // Equality depends only on Id, the revision row's id.
            return this.Id == entity.Id;
        }
        
        /// <summary>
        /// Ops the equal.
        /// </summary>
        /// <param name="item1">The item 1.</param>
        /// <param name="item2">The item 2.</param>
        /// <returns>Value.</returns>
        public static bool operator ==(ICodeRevision item1, ICodeRevision item2)
        {
            // item1 is cast to object to avoid calling this operator again. The result is true
            // when both are null.
            if ((object)item1 != null)
            {
                return item1.Equals(item2);
            }

            return (object)item2 == null;
        }
        
        /// <summary>
        /// Ops the not equal.
        /// </summary>
        /// <param name="item1">The item 1.</param>
        /// <param name="item2">The item 2.</param>
        /// <returns>Value.</returns>
        public static bool operator !=(ICodeRevision item1, ICodeRevision item2)
        {
            return !(item1 == item2);
        }

        /// <summary>
        /// Gets hash code.
        /// </summary>
        /// <returns>Value.</returns>
        public override int GetHashCode()
        {
            // The type name prefix keeps hashes apart from other revision types that share an Id,
            // and the hash stays consistent with Equals.
            return ("Ixtevo.Objectif.Components.EntityComponent.EntitiesRevisions.ICodeRevision|" + this.Id.ToString()).GetHashCode();
        }

        /// <summary>
        /// Called when load.
        /// </summary>
        /// <param name="s">The s.</param>
        /// <param name="id">The id.</param>
        void ILifecycle.OnLoad(ISession s, object id)
        {
            if (this._session != s)
            {
                this._session = s;
            }
            
            // Related lookups default to this record's own revision point, so children and
            // references match the state recorded with it.
            this.ContextRevisionPointId = this._iCodeRevisionPointId;
        }

        /// <summary>
        /// Called when save.
        /// </summary>
        /// <param name="s">The s.</param>
        /// <returns>Lifecycle veto.</returns>
        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            RiaSession riaSession;
            // A save needs a RiaSession whose Mode has the AllowRevisionSave bit; otherwise it is
            // vetoed.
            if (s.TryGetRiaSession(out riaSession) && ((riaSession.Mode & RiaSessionMode.AllowRevisionAdd) != 0))
            {
                return LifecycleVeto.NoVeto;
            }
            else
            {
                return LifecycleVeto.Veto;
            }
        }

        /// <summary>
        /// Called when update.
        /// </summary>
        /// <param name="s">The s.</param>
        /// <returns>Lifecycle veto.</returns>
        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            RiaSession riaSession;
            // An update needs the AllowRevisionUpdate bit; otherwise it is vetoed.
            if (s.TryGetRiaSession(out riaSession) && ((riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) != 0))
            {
                return LifecycleVeto.NoVeto;
            }
            else
            {
                return LifecycleVeto.Veto;
            }
        }

        /// <summary>
        /// Called when delete.
        /// </summary>
        /// <param name="s">The s.</param>
        /// <returns>Lifecycle veto.</returns>
        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            RiaSession riaSession;
            // A delete needs the AllowRevisionDelete bit; otherwise it is vetoed.
            if (s.TryGetRiaSession(out riaSession) && ((riaSession.Mode & RiaSessionMode.AllowRevisionDelete) != 0))
            {
                return LifecycleVeto.NoVeto;
            }
            else
            {
                return LifecycleVeto.Veto;
            }
        }
        // ----- code to be generated begin ------------------
				
	    // <to_many field_name="_namedCodes" relation_name="Code">
		/// <summary>
		/// Gets the named codes.
		/// </summary>
		/// <param name="contextRevisionPointId">The context revision point id.</param>
        /// <returns>The named codes.</returns>
		public virtual ReadOnlyCollection<INamedCodeRevision> GetNamedCodes(long contextRevisionPointId)
		{
		    // Same as NamedCodes, but at the history point the caller passes in.
		    // ContextRevisionPointId is untouched.
		    return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<INamedCodeRevision>(this._session, "INamedCodeRevision", "INamedCodeRevision", "INamedCodeId", "Code", "INamedCodeRevisionPointId", this._iCodeId, contextRevisionPointId);

		}
		// </to_many>
		
	    // <to_many field_name="_fromCodeReferences" relation_name="Code">
		/// <summary>
		/// Gets the from code references.
		/// </summary>
		/// <param name="contextRevisionPointId">The context revision point id.</param>
        /// <returns>The from code references.</returns>
		public virtual ReadOnlyCollection<FromCodeReferenceRevision> GetFromCodeReferences(long contextRevisionPointId)
		{
		    // Same as FromCodeReferences, but at the history point the caller passes in.
		    return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<FromCodeReferenceRevision>(this._session, "FromCodeReferenceRevision", "FromCodeReferenceRevision", "FromCodeReferenceId", "Code", "FromCodeReferenceRevisionPointId", this._iCodeId, contextRevisionPointId);

		}
		// </to_many>
		
				
		// <references>
		/// <summary>
		/// Gets the element.
		/// </summary>
		/// <param name="contextRevisionPointId">The context revision point id.</param>
        /// <returns>The element.</returns>
		public virtual IElementRevision GetElement(long contextRevisionPointId)
		{
		    // Same as the Element property, but at the history point the caller passes in.
		    return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(this._session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", this._element, contextRevisionPointId);

		}

		// </references>

		// ----- code to be generated end ------------------


        // ----- code to be generated begin ------------------
		/// <summary>
		/// Gets the element id.
		/// </summary>
        /// <returns>The element id.</returns>
		public virtual long? GetElementId()
		{
            // _element is a non-nullable long, so the result always has a value.
            return this._element;
        }
        // ----- code to be generated end ------------------
        
        // ----- code to be generated begin ------------------
				
        // <to_many field_name="_namedCodes" relation_name="Code">
		/// <summary>
		/// Gets the named codes.
		/// </summary>
		/// <param name="entityRevisionCache">The entity revision cache.</param>
        /// <returns>The named codes.</returns>
		public virtual ReadOnlyCollection<INamedCodeRevision> GetNamedCodes(IEntityRevisionCache entityRevisionCache)
		{
		    // Same as NamedCodes at ContextRevisionPointId, with the given cache passed through.
		    return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<INamedCodeRevision>(this._session, "INamedCodeRevision", "INamedCodeRevision", "INamedCodeId", "Code", "INamedCodeRevisionPointId", this._iCodeId, this.ContextRevisionPointId, entityRevisionCache);

		}
		// </to_many>
		
        // <to_many field_name="_fromCodeReferences" relation_name="Code">
		/// <summary>
		/// Gets the from code references.
		/// </summary>
		/// <param name="entityRevisionCache">The entity revision cache.</param>
        /// <returns>The from code references.</returns>
		public virtual ReadOnlyCollection<FromCodeReferenceRevision> GetFromCodeReferences(IEntityRevisionCache entityRevisionCache)
		{
		    // Same as FromCodeReferences at ContextRevisionPointId, with the given cache passed
		    // through.
		    return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<FromCodeReferenceRevision>(this._session, "FromCodeReferenceRevision", "FromCodeReferenceRevision", "FromCodeReferenceId", "Code", "FromCodeReferenceRevisionPointId", this._iCodeId, this.ContextRevisionPointId, entityRevisionCache);

		}
		// </to_many>
		
				
		// <references>
		/// <summary>
		/// Gets the element.
		/// </summary>
		/// <param name="entityRevisionCache">The entity revision cache.</param>
        /// <returns>The element.</returns>
		public virtual IElementRevision GetElement(IEntityRevisionCache entityRevisionCache)
		{
		    // Same as the Element property at ContextRevisionPointId, with the given cache passed
		    // through.
		    return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(this._session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", this._element, this.ContextRevisionPointId, entityRevisionCache);

		}

		// </references>

		// ----- code to be generated end ------------------

    }


    /// <summary>
    /// Entity revision.
    /// </summary>
    [RevisionedEntityTypeAttribute(typeof(IAbstractDiagramLane))]
    public class IAbstractDiagramLaneRevision : IDiagramElementRevision
    {
        /// <summary>
        /// The _i abstract diagram lane revision point id.
        /// </summary>
        private long _iAbstractDiagramLaneRevisionPointId;

        /// <summary>
        /// The _i abstract diagram lane id.
        /// </summary>
        private long _iAbstractDiagramLaneId;

        /// <summary>
        /// The _orientation.
        /// </summary>
        private OrientationKind _orientation;

        /// <summary>
        /// The _start.
        /// </summary>
        private double _start;

        /// <summary>
        /// The _width.
        /// </summary>
        private double _width;

        /// <summary>
        /// Gets the i abstract diagram lane revision point id.
        /// </summary>
        public virtual long IAbstractDiagramLaneRevisionPointId
        {
            get { return this._iAbstractDiagramLaneRevisionPointId; }
        }
        
        /// <summary>
        /// Gets the i abstract diagram lane id.
        /// </summary>
        public virtual long IAbstractDiagramLaneId
        {
            get { return this._iAbstractDiagramLaneId; }
        }
        
        /// <summary>
        /// Gets the orientation.
        /// </summary>
        public virtual OrientationKind Orientation
        {
            get { return this._orientation; }
        }
        
        /// <summary>
        /// Gets the start.
        /// </summary>
        public virtual double Start
        {
            get { return this._start; }
        }
        
        /// <summary>
        /// Gets the width.
        /// </summary>
        public virtual double Width
        {
            get { return this._width; }
        }
        
        // ----- code to be generated begin ------------------
  		//  <children>
        		
        	// <owner_to_many owner_name="Diagram" field_name="_nodeReferences" relation_name="AbstractDiagramLane">
        		/// <summary>
        		/// Gets the node references.
        		/// </summary>
		         public virtual ReadOnlyCollection<IAbstractDiagramLaneNodeReferenceRevision> NodeReferences
		         {
		            get
                    {
                        // This returns the lane node reference revisions whose
                        // "AbstractDiagramLane" relation points at this lane's original id, as of
                        // ContextRevisionPointId inherited from the base revision. The first
                        // type-name argument is "IElementRevision", unlike the code-item lookups,
                        // which pass their own type name twice.
                        return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IAbstractDiagramLaneNodeReferenceRevision>(this._session, "IElementRevision", "IAbstractDiagramLaneNodeReferenceRevision", "IAbstractDiagramLaneNodeReferenceId", "AbstractDiagramLane", "IAbstractDiagramLaneNodeReferenceRevisionPointId", this._iAbstractDiagramLaneId, this.ContextRevisionPointId);
                    }
		         }
        		
        	// </owner_to_many>
        	
        //	</children>

 		// ----- code to be generated end ------------------
        
        // ----- code to be generated begin ------------------
				

	    // <owner_to_many owner_name="Diagram" field_name="_nodeReferences" relation_name="AbstractDiagramLane">
		/// <summary>
		/// Gets the node references.
		/// </summary>
		/// <param name="contextRevisionPointId">The context revision point id.</param>
        /// <returns>The node references.</returns>
		public virtual ReadOnlyCollection<IAbstractDiagramLaneNodeReferenceRevision> GetNodeReferences(long contextRevisionPointId)
		{
		    // Same as NodeReferences, but at the history point the caller passes in.
		    return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IAbstractDiagramLaneNodeReferenceRevision>(this._session, "IElementRevision", "IAbstractDiagramLaneNodeReferenceRevision", "IAbstractDiagramLaneNodeReferenceId", "AbstractDiagramLane", "IAbstractDiagramLaneNodeReferenceRevisionPointId", this._iAbstractDiagramLaneId, contextRevisionPointId);

		}
		// </owner_to_many>
		

		// ----- code to be generated end ------------------


        // ----- code to be generated begin ------------------
				

        // <owner_to_many owner_name="Diagram" field_name="_nodeReferences" relation_name="AbstractDiagramLane">
		/// <summary>
		/// Gets the node references.
		/// </summary>
		/// <param name="entityRevisionCache">The entity revision cache.</param>
        /// <returns>The node references.</returns>
		public virtual ReadOnlyCollection<IAbstractDiagramLaneNodeReferenceRevision> GetNodeReferences(IEntityRevisionCache entityRevisionCache)
		{
		    // Same as NodeReferences at ContextRevisionPointId, with the given cache passed
		    // through.
		    return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IAbstractDiagramLaneNodeReferenceRevision>(this._session, "IElementRevision", "IAbstractDiagramLaneNodeReferenceRevision", "IAbstractDiagramLaneNodeReferenceId", "AbstractDiagramLane", "IAbstractDiagramLaneNodeReferenceRevisionPointId", this._iAbstractDiagramLaneId, this.ContextRevisionPointId, entityRevisionCache);

		}
		// </owner_to_many>
		

		// ----- code to be generated end ------------------

    }


    /// <summary>
    /// Entity revision.
    /// </summary>
    [RevisionedEntityTypeAttribute(typeof(IAbstractDiagramRegion))]
    public class IAbstractDiagramRegionRevision : IDiagramElementRevision
    {
        /// <summary>
        /// The _i abstract diagram region revision point id.
        /// </summary>
        private long _iAbstractDiagramRegionRevisionPointId;

        /// <summary>
        /// The _i abstract diagram region id.
        /// </summary>
        private long _iAbstractDiagramRegionId;

        /// <summary>
        /// The _x.
        /// </summary>
        private double _x;

        /// <summary>
        /// The _y.
        /// </summary>
        private double _y;

        /// <summary>
        /// The _d X.
        /// </summary>
        private double _dX;

        /// <summary>
        /// The _d Y.
        /// </summary>
        private double _dY;

        /// <summary>
        /// Gets the i abstract diagram region revision point id.
        /// </summary>
        public virtual long IAbstractDiagramRegionRevisionPointId
        {
            get { return this._iAbstractDiagramRegionRevisionPointId; }
        }
        
        /// <summary>
        /// Gets the i abstract diagram region id.
        /// </summary>
        public virtual long IAbstractDiagramRegionId
        {
            get { return this._iAbstractDiagramRegionId; }
        }
        
        /// <summary>
        /// Gets the x.
        /// </summary>
        public virtual double X
        {
            get { return this._x; }
        }
        
        /// <summary>
        /// Gets the y.
        /// </summary>
        public virtual double Y
        {
            get { return this._y; }
        }
        
        /// <summary>
        /// Gets the d X.
        /// </summary>
        public virtual double DX
        {
            get { return this._dX; }
        }
        
        /// <summary>
        /// Gets the d Y.
        /// </summary>
        public virtual double DY
        {
            get { return this._dY; }
        }
        
        // ----- code to be generated begin ------------------
  		//  <children>
        		
        	// <owner_to_many owner_name="Diagram" field_name="_nodeReferences" relation_name="AbstractDiagramRegion">
        		/// <summary>
        		/// Gets the node references.
        		/// </summary>
		         public virtual ReadOnlyCollection<IAbstractDiagramRegionNodeReferenceRevision> NodeReferences
		         {
		            get
                    {
                        // This returns the region node reference revisions whose
                        // "AbstractDiagramRegion" relation points at this region's original id, as
                        // of ContextRevisionPointId. Each access runs a new lookup.
                        return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IAbstractDiagramRegionNodeReferenceRevision>(this._session, "IElementRevision", "IAbstractDiagramRegionNodeReferenceRevision", "IAbstractDiagramRegionNodeReferenceId", "AbstractDiagramRegion", "IAbstractDiagramRegionNodeReferenceRevisionPointId", this._iAbstractDiagramRegionId, this.ContextRevisionPointId);
                    }
		         }
        		
        	// </owner_to_many>
        	
        //	</children>

 		// ----- code to be generated end ------------------
        
        // ----- code to be generated begin ------------------
				

	    // <owner_to_many owner_name="Diagram" field_name="_nodeReferences" relation_name="AbstractDiagramRegion">
		/// <summary>
		/// Gets the node references.
		/// </summary>
		/// <param name="contextRevisionPointId">The context revision point id.</param>
        /// <returns>The node references.</returns>
		public virtual ReadOnlyCollection<IAbstractDiagramRegionNodeReferenceRevision> GetNodeReferences(long contextRevisionPointId)
		{
		    // Same as NodeReferences, but at the history point the caller passes in.
		    return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IAbstractDiagramRegionNodeReferenceRevision>(this._session, "IElementRevision", "IAbstractDiagramRegionNodeReferenceRevision", "IAbstractDiagramRegionNodeReferenceId", "AbstractDiagramRegion", "IAbstractDiagramRegionNodeReferenceRevisionPointId", this._iAbstractDiagramRegionId, contextRevisionPointId);

		}
		// </owner_to_many>
		

		// ----- code to be generated end ------------------


        // ----- code to be generated begin ------------------
				

        // <owner_to_many owner_name="Diagram" field_name="_nodeReferences" relation_name="AbstractDiagramRegion">
		/// <summary>
		/// Gets the node references.
		/// </summary>
		/// <param name="entityRevisionCache">The entity revision cache.</param>
        /// <returns>The node references.</returns>
		public virtual ReadOnlyCollection<IAbstractDiagramRegionNodeReferenceRevision> GetNodeReferences(IEntityRevisionCache entityRevisionCache)
		{
		    // Same as NodeReferences at ContextRevisionPointId, with the given cache passed
		    // through.
		    return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IAbstractDiagramRegionNodeReferenceRevision>(this._session, "IElementRevision", "IAbstractDiagramRegionNodeReferenceRevision", "IAbstractDiagramRegionNodeReferenceId", "AbstractDiagramRegion", "IAbstractDiagramRegionNodeReferenceRevisionPointId", this._iAbstractDiagramRegionId, this.ContextRevisionPointId, entityRevisionCache);

		}
		// </owner_to_many>
		

		// ----- code to be generated end ------------------

    }


    /// <summary>
    /// Entity revision.
    /// </summary>
    [RevisionedEntityTypeAttribute(typeof(IAbstractDiagramLaneNodeReference))]
    public class IAbstractDiagramLaneNodeReferenceRevision : IDiagramElementRevision
    {
        /// <summary>
        /// The _i abstract diagram lane node reference revision point id.
        /// </summary>
        private long _iAbstractDiagramLaneNodeReferenceRevisionPointId;

        /// <summary>
        /// The _i abstract diagram lane node reference id.
        /// </summary>
        private long _iAbstractDiagramLaneNodeReferenceId;
        
        
		// ----- code to be generated begin ------------------
		
		// <references>
		/// <summary>
		/// The _abstract diagram lane.
		/// </summary>
		protected long _abstractDiagramLane;
		
		// </references>

		// ----- code to be generated end ------------------

        /// <summary>
        /// Gets the i abstract diagram lane node reference revision point id.
        /// </summary>
        public virtual long IAbstractDiagramLaneNodeReferenceRevisionPointId
        {
            get { return this._iAbstractDiagramLaneNodeReferenceRevisionPointId; }
        }
        
        /// <summary>
        /// Gets the i abstract diagram lane node reference id.
        /// </summary>
        public virtual long IAbstractDiagramLaneNodeReferenceId
        {
            get { return this._iAbstractDiagramLaneNodeReferenceId; }
        }
        
        // ----- code to be generated begin ------------------
        
		// <references>
		/// <summary>
		/// Gets the abstract diagram lane.
		/// </summary>
		public virtual IAbstractDiagramLaneRevision AbstractDiagramLane
		{
		    get {
                // This resolves the lane revision from the raw _abstractDiagramLane id as of
                // ContextRevisionPointId.
                return RevisionQueryService.GetInverseRelationshipRevision<IAbstractDiagramLaneRevision>(this._session, "IElementRevision", "IAbstractDiagramLaneRevision", "IAbstractDiagramLaneId", "IAbstractDiagramLaneRevisionPointId", this._abstractDiagramLane, this.ContextRevisionPointId);
            }
		}
		
		/// <summary>
		/// Gets the abstract diagram node.
		/// </summary>
		[SubsetsAttribute(typeof(IElementRevision), "Owner")]
		public virtual IAbstractDiagramNodeRevision AbstractDiagramNode
		{
		    get {
                // This uses the mapping lookup rather than the relationship lookup, keyed by the
                // inherited _owner value. The attribute above marks this property as a subset of
                // Owner on IElementRevision.
                return RevisionQueryService.GetInverseMappingRelationshipRevision<IAbstractDiagramNodeRevision>(this._session, "IAbstractDiagramNodeRevision", "IAbstractDiagramNodeId", "IAbstractDiagramNodeRevisionPointId", this._owner, this.ContextRevisionPointId);
            }
		}
		
		
		// </references>

 		// ----- code to be generated end ------------------
        

		// <references>
		/// <summary>
		/// Gets the abstract diagram lane.
		/// </summary>
		/// <param name="contextRevisionPointId">The context revision point id.</param>
        /// <returns>The abstract diagram lane.</returns>
		public virtual IAbstractDiagramLaneRevision GetAbstractDiagramLane(long contextRevisionPointId)
		{
		    // Same as AbstractDiagramLane, but at the history point the caller passes in.
		    return RevisionQueryService.GetInverseRelationshipRevision<IAbstractDiagramLaneRevision>(this._session, "IElementRevision", "IAbstractDiagramLaneRevision", "IAbstractDiagramLaneId", "IAbstractDiagramLaneRevisionPointId", this._abstractDiagramLane, contextRevisionPointId);

		}
		
		/// <summary>
		/// Gets the abstract diagram node.
		/// </summary>
		/// <param name="contextRevisionPointId">The context revision point id.</param>
        /// <returns>The abstract diagram node.</returns>
		public virtual IAbstractDiagramNodeRevision GetAbstractDiagramNode(long contextRevisionPointId)
		{
		    // Same as AbstractDiagramNode, but at the history point the caller passes in. It is
		    // still keyed by _owner.
		    return RevisionQueryService.GetInverseMappingRelationshipRevision<IAbstractDiagramNodeRevision>(this._session, "IAbstractDiagramNodeRevision", "IAbstractDiagramNodeId", "IAbstractDiagramNodeRevisionPointId", this._owner, contextRevisionPointId);

		}

		// </references>

		// ----- code to be generated end ------------------


        // ----- code to be generated begin ------------------
		/// <summary>
		/// Gets the abstract diagram lane id.
		/// </summary>
        /// <returns>The abstract diagram lane id.</returns>
		public virtual long? GetAbstractDiagramLaneId()
		{
            // _abstractDiagramLane is a non-nullable long, so the result always has a value.
            return this._abstractDiagramLane;
        }
        // ----- code to be generated end ------------------
        
        // ----- code to be generated begin ------------------
				
		// <references>
		/// <summary>
		/// Gets the abstract diagram lane.
		/// </summary>
		/// <param name="entityRevisionCache">The entity revision cache.</param>
        /// <returns>The abstract diagram lane.</returns>
		public virtual IAbstractDiagramLaneRevision GetAbstractDiagramLane(IEntityRevisionCache entityRevisionCache)
		{
		    // Same as AbstractDiagramLane at ContextRevisionPointId, with the given cache passed
		    // through.
		    return RevisionQueryService.GetInverseRelationshipRevision<IAbstractDiagramLaneRevision>(this._session, "IElementRevision", "IAbstractDiagramLaneRevision", "IAbstractDiagramLaneId", "IAbstractDiagramLaneRevisionPointId", this._abstractDiagramLane, this.ContextRevisionPointId, entityRevisionCache);

		}

		// </references>

		// ----- code to be generated end ------------------

    }


    /// <summary>
    /// Entity revision.
    /// </summary>
    [RevisionedEntityTypeAttribute(typeof(IAbstractDiagramRegionNodeReference))]
    public class IAbstractDiagramRegionNodeReferenceRevision : IDiagramElementRevision
    {
        /// <summary>
        /// The _i abstract diagram region node reference revision point id.
        /// </summary>
        private long _iAbstractDiagramRegionNodeReferenceRevisionPointId;

        /// <summary>
        /// The _i abstract diagram region node reference id.
        /// </summary>
        private long _iAbstractDiagramRegionNodeReferenceId;
        
        
		// ----- code to be generated begin ------------------
		
		// <references>
		/// <summary>
		/// The _abstract diagram region.
		/// </summary>
		protected long _abstractDiagramRegion;
		
		// </references>

		// ----- code to be generated end ------------------

        /// <summary>
        /// Gets the i abstract diagram region node reference revision point id.
        /// </summary>
        public virtual long IAbstractDiagramRegionNodeReferenceRevisionPointId
        {
            get { return this._iAbstractDiagramRegionNodeReferenceRevisionPointId; }
        }
        
        /// <summary>
        /// Gets the i abstract diagram region node reference id.
        /// </summary>
        public virtual long IAbstractDiagramRegionNodeReferenceId
        {
            get { return this._iAbstractDiagramRegionNodeReferenceId; }
        }
        
        // ----- code to be generated begin ------------------
        
		// <references>
		/// <summary>
		/// Gets the abstract diagram region.
		/// </summary>
		public virtual IAbstractDiagramRegionRevision AbstractDiagramRegion
		{
		    get {
                // This resolves the region revision from the raw _abstractDiagramRegion id as of
                // ContextRevisionPointId.
                return RevisionQueryService.GetInverseRelationshipRevision<IAbstractDiagramRegionRevision>(this._session, "IElementRevision", "IAbstractDiagramRegionRevision", "IAbstractDiagramRegionId", "IAbstractDiagramRegionRevisionPointId", this._abstractDiagramRegion, this.ContextRevisionPointId);
            }
		}
		
		/// <summary>
		/// Gets the abstract diagram node.
		/// </summary>
		[SubsetsAttribute(typeof(IElementRevision), "Owner")]
		public virtual IAbstractDiagramNodeRevision AbstractDiagramNode
		{
		    get {
                // This is the mapping lookup keyed by the inherited _owner value, marked by the
                // attribute as a subset of Owner.
                return RevisionQueryService.GetInverseMappingRelationshipRevision<IAbstractDiagramNodeRevision>(this._session, "IAbstractDiagramNodeRevision", "IAbstractDiagramNodeId", "IAbstractDiagramNodeRevisionPointId", this._owner, this.ContextRevisionPointId);
            }
		}
		
		
		// </references>

 		// ----- code to be generated end ------------------
        

		// <references>
		/// <summary>
		/// Gets the abstract diagram region.
		/// </summary>
		/// <param name="contextRevisionPointId">The context revision point id.</param>
        /// <returns>The abstract diagram region.</returns>
		public virtual IAbstractDiagramRegionRevision GetAbstractDiagramRegion(long contextRevisionPointId)
		{
		    // Same as AbstractDiagramRegion, but at the history point the caller passes in.
		    return RevisionQueryService.GetInverseRelationshipRevision<IAbstractDiagramRegionRevision>(this._session, "IElementRevision", "IAbstractDiagramRegionRevision", "IAbstractDiagramRegionId", "IAbstractDiagramRegionRevisionPointId", this._abstractDiagramRegion, contextRevisionPointId);

		}
		
		/// <summary>
		/// Gets the abstract diagram node.
		/// </summary>
		/// <param name="contextRevisionPointId">The context revision point id.</param>
        /// <returns>The abstract diagram node.</returns>
		public virtual IAbstractDiagramNodeRevision GetAbstractDiagramNode(long contextRevisionPointId)
		{
		    // Same as AbstractDiagramNode, but at the history point the caller passes in.
		    return RevisionQueryService.GetInverseMappingRelationshipRevision<IAbstractDiagramNodeRevision>(this._session, "IAbstractDiagramNodeRevision", "IAbstractDiagramNodeId", "IAbstractDiagramNodeRevisionPointId", this._owner, contextRevisionPointId);

		}

		// </references>

		// ----- code to be generated end ------------------


        // ----- code to be generated begin ------------------
		/// <summary>
		/// Gets the abstract diagram region id.
		/// </summary>
        /// <returns>The abstract diagram region id.</returns>
		public virtual long? GetAbstractDiagramRegionId()
		{
            // _abstractDiagramRegion is a non-nullable long, so the result always has a value.
            return this._abstractDiagramRegion;
        }
        // ----- code to be generated end ------------------
        // ----- code to be generated begin ------------------
				
		// <references>
		/// <summary>
		/// Gets the abstract diagram region.
		/// </summary>
		/// <param name="entityRevisionCache">The entity revision cache.</param>
        /// <returns>The abstract diagram region.</returns>
		public virtual IAbstractDiagramRegionRevision GetAbstractDiagramRegion(IEntityRevisionCache entityRevisionCache)
		{
		    // Same as AbstractDiagramRegion at ContextRevisionPointId, with the given cache passed
		    // through.
		    return RevisionQueryService.GetInverseRelationshipRevision<IAbstractDiagramRegionRevision>(this._session, "IElementRevision", "IAbstractDiagramRegionRevision", "IAbstractDiagramRegionId", "IAbstractDiagramRegionRevisionPointId", this._abstractDiagramRegion, this.ContextRevisionPointId, entityRevisionCache);

		}

		// </references>

		// ----- code to be generated end ------------------

    }

}
