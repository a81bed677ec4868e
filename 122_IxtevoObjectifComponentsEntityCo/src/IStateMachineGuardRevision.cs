/*
 * Defines read-only revision records for three entity types: a state-machine guard, a
 * state-machine action and a query type, each tied to its entity type by the RevisionedEntityType
 * attribute. Each record holds its own scalar values and the raw ids of the records it links to.
 * It turns those ids into related revisions only on demand, through RevisionQueryService, at a
 * revision point. That point is ContextRevisionPointId by default, or one the caller passes, with
 * an optional IEntityRevisionCache. The two ILifecycle classes capture the loading session in
 * OnLoad and veto saves, updates and deletes unless the current Ria session mode allows them.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Classic;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{





	/// <summary>
	/// Revision record of a state-machine guard. Its values are read-only here, and its one linked
	/// revision, the transition type, is fetched lazily through the session captured at load.
	/// </summary>
	[RevisionedEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineGuard))]
	public class IStateMachineGuardRevision : NHibernate.Classic.ILifecycle, Ixtevo.RiaFramework.RiaServices.IRevision
	{
		#region Private properties

		/// <summary>
		/// Nothing in this class assigns these private fields; they are only read through getters,
		/// so their values come from outside the class's own code.
		/// </summary>
		private long _id;
		private long _version;
		private long _entityVersion;
		private Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind _revisionKind;
		/// <summary>
		/// Id of the guard entity this row is a revision of; OriginalId returns it.
		/// </summary>
		private long _iStateMachineGuardId;
		private bool _deletedRevisionStub;
		private System.Guid _cuid;
		private System.Guid _uuid;
		private bool _stub;
		private System.Guid _ouid;
		/// <summary>
		/// Revision point this row belongs to; OnLoad copies it into ContextRevisionPointId and
		/// RevisionPointId exposes it.
		/// </summary>
		private long _iStateMachineGuardRevisionPointId;
		private string _errorDescription;
		private string _xmlConfiguration;
		private string _fullTypeName;
		#endregion

		#region Protected properties

		/// <summary>
		/// Raw id of the linked transition type, kept as a plain long and turned into a revision
		/// only when TransitionType or GetTransitionType is called.
		/// </summary>
		protected long _transitionType;
		#endregion

		#region NHibernate properties

		/// <summary>
		/// Session captured in OnLoad; every related-revision lookup passes it to
		/// RevisionQueryService, so those lookups depend on an instance that went through OnLoad.
		/// </summary>
		protected ISession _session;
		#endregion




		/// <summary>
		/// Members are virtual, which lets NHibernate build proxy subclasses of this type.
		/// </summary>
		public virtual long Id
		{
			get { return _id; }
		}

		/// <summary>
		/// Public parameterless constructor lets the persistence layer create instances before the
		/// fields are filled.
		/// </summary>
		public IStateMachineGuardRevision()
		{
		}

		public virtual long Version
		{
			get { return _version; }
		}
		
		public virtual long EntityVersion
		{
			get { return _entityVersion; }
		}
		
		public virtual EntityRevisionKind RevisionKind
		{
			get { return _revisionKind; }
		}
		
		public virtual long IStateMachineGuardId
		{
			get { return _iStateMachineGuardId; }
		}

		/// <summary>
		/// Revision point used by the parameterless navigation members. It is set to the row's own
		/// point on load and is writable, so a caller can view linked revisions as of another
		/// point.
		/// </summary>
		public virtual long ContextRevisionPointId {get; set;}

		public virtual long OriginalId
		{
			get { return IStateMachineGuardId; }
		}
		
		/// <summary>
		/// The only field-backed value in this class that has a setter.
		/// </summary>
		public virtual bool DeletedRevisionStub
		{
			get { return _deletedRevisionStub; }
			set{ _deletedRevisionStub = value; }
		}
		
		public virtual System.Guid Uuid
		{
			get { return _uuid; }
		}
		
		public virtual System.Guid Cuid
		{
			get { return _cuid; }
		}
		
		public virtual System.Guid Ouid
		{
			get { return _ouid; }
		}
		
		public virtual long IStateMachineGuardRevisionPointId
		{
			get { return _iStateMachineGuardRevisionPointId; }
		}
		
		public virtual bool Stub
		{
			get { return _stub; }
		}

		public virtual string ErrorDescription
		{
			get { return _errorDescription; }
		}

		/// <summary>
		/// Attribute marks the XML configuration text as large-text content.
		/// </summary>
		[LargeTextFormat("Undefined")]
		public virtual string XmlConfiguration
		{
			get { return _xmlConfiguration; }
		}

		public virtual long RevisionPointId
		{
			get{ return IStateMachineGuardRevisionPointId;}
		}

		public virtual string FullTypeName
		{
			get { return _fullTypeName; }
		}

		/// <summary>
		/// Looks up the transition type revision for _transitionType as of ContextRevisionPointId,
		/// running the lookup again on each read.
		/// </summary>
		public virtual ITransitionTypeRevision TransitionType
		{
			get { return RevisionQueryService.GetInverseRelationshipRevision<ITransitionTypeRevision>(_session, "IElementRevision", "ITransitionTypeRevision", "ITransitionTypeId", "ITransitionTypeRevisionPointId", _transitionType, ContextRevisionPointId ); }
		}

		/// <summary>
		/// Identity is the row's Id alone: two instances with Id 5 are equal even if their other
		/// values differ. The as-cast also accepts instances of subclasses.
		/// </summary>
		public override bool Equals(object obj)
		{
			var compareTo = obj as IStateMachineGuardRevision;
			if ((object)compareTo == null)
			{
				return false;
			}
			return this.Id == compareTo.Id;
		}

		public static bool operator ==(IStateMachineGuardRevision item1, IStateMachineGuardRevision item2)
		{
			// When item1 is null, ?. yields null and the result is whether item2 is null too, so
			// null == null is true and null == x is false.
			return item1?.Equals(item2) ?? (object)item2 == null;
		}

		public static bool operator !=(IStateMachineGuardRevision item1, IStateMachineGuardRevision item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// Hashes a type-prefixed string built with the Id, so equal Ids give equal hashes,
			// matching Equals.
			return ("Ixtevo.Objectif.Components.EntityComponent.EntitiesRevisions.IStateMachineGuardRevision|"+Id).GetHashCode();
		}

		/// <summary>
		/// Called by NHibernate after loading. It stores the session for later lookups and anchors
		/// ContextRevisionPointId at this row's own revision point, so navigation members see
		/// linked data as it was at that point.
		/// </summary>
		void NHibernate.Classic.ILifecycle.OnLoad(ISession s, object id)
		{
			if (_session != s)
				_session = s;
			ContextRevisionPointId = _iStateMachineGuardRevisionPointId;
		}

		LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(ISession s)
		{
			// Allowed only when the session has an attached Ria session whose Mode includes the
			// AllowRevisionAdd flag; otherwise the save is vetoed. Example: a Mode with only
			// AllowRevisionAdd set lets saves through but vetoes updates and deletes.
			if (s.TryGetRiaSession(out var riaSession) && ((riaSession.Mode & (RiaSessionMode.AllowRevisionAdd)) != 0))
				return LifecycleVeto.NoVeto;
			return LifecycleVeto.Veto;
		}

		LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(ISession s)
		{
			// Same gate as OnSave, tested against the AllowRevisionUpdate flag.
			if (s.TryGetRiaSession(out var riaSession) && ((riaSession.Mode & (RiaSessionMode.AllowRevisionUpdate)) != 0))
				return LifecycleVeto.NoVeto;
			return LifecycleVeto.Veto;
		}

		LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(ISession s)
		{
			// Same gate, tested against the AllowRevisionDelete flag.
			if (s.TryGetRiaSession(out var riaSession) && ((riaSession.Mode & (RiaSessionMode.AllowRevisionDelete)) != 0))
				return LifecycleVeto.NoVeto;
			return LifecycleVeto.Veto;
		}


		/// <summary>
		/// Like TransitionType, but resolved at the caller's revision point instead of
		/// ContextRevisionPointId.
		/// </summary>
		public virtual ITransitionTypeRevision GetTransitionType(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ITransitionTypeRevision>(_session, "IElementRevision", "ITransitionTypeRevision", "ITransitionTypeId", "ITransitionTypeRevisionPointId", this._transitionType, contextRevisionPointId );
		}
        /// <summary>
        /// Returns the stored id without any query; because the field is a non-nullable long, the
        /// result always has a value.
        /// </summary>
        public virtual long? GetTransitionTypeId ()
		{
			return this._transitionType;
		}

		/// <summary>
		/// Resolves at ContextRevisionPointId and hands the cache to RevisionQueryService along
		/// with the usual arguments.
		/// </summary>
		public virtual ITransitionTypeRevision GetTransitionType(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ITransitionTypeRevision> (_session, "IElementRevision", "ITransitionTypeRevision", "ITransitionTypeId", "ITransitionTypeRevisionPointId", this._transitionType, ContextRevisionPointId, entityRevisionCache);
		}

	}













	/// <summary>
	/// Revision record of a state-machine action. It has the same lifecycle gating and Id-based
	/// equality as the guard revision. It holds nullable ids for a parent, which may be a
	/// transition type or a state, and for three further linked records.
	/// </summary>
	[RevisionedEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineAction))]
	public class IStateMachineActionRevision : NHibernate.Classic.ILifecycle, Ixtevo.RiaFramework.RiaServices.IRevision
	{
		#region Private properties

		private long _id;
		private long _version;
		private long _entityVersion;
		private Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind _revisionKind;
		/// <summary>
		/// Id of the action entity this row is a revision of; returned by OriginalId.
		/// </summary>
		private long _iStateMachineActionId;
		private bool _deletedRevisionStub;
		private System.Guid _cuid;
		private System.Guid _uuid;
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.InvokeType _invokeType;
		private bool _stub;
		private System.Guid _ouid;
		private long _position;
		/// <summary>
		/// This row's own revision point; OnLoad copies it into ContextRevisionPointId.
		/// </summary>
		private long _iStateMachineActionRevisionPointId;
		private string _xmlConfiguration;
		private string _fullTypeName;
		#endregion

		#region Protected properties
		/// <summary>
		/// Nullable ids of the owning transition type and owning state; each is passed unchanged to
		/// RevisionQueryService, null included.
		/// </summary>
		protected long? _parentAsTransition;
		protected long? _parentAsState;
		#endregion

		#region NHibernate properties

		/// <summary>
		/// Session stored by OnLoad and used by every lookup below.
		/// </summary>
		protected ISession _session;

		/// <summary>
		/// Nullable ids of the linked extension, document template and AI assistant records,
		/// resolved only on demand.
		/// </summary>
		protected long? _extension;
		protected long? _availableDocumentTemplateForStereotype;
		protected long? _configurableAiAssistant;
		#endregion




		public virtual long Id
		{
			get { return _id; }
		}

		public IStateMachineActionRevision()
		{
		}

		public virtual long Version
		{
			get { return _version; }
		}
		
		public virtual long EntityVersion
		{
			get { return _entityVersion; }
		}
		
		public virtual EntityRevisionKind RevisionKind
		{
			get { return _revisionKind; }
		}
		
		public virtual long IStateMachineActionId
		{
			get { return _iStateMachineActionId; }
		}

		/// <summary>
		/// Default revision point for the parameterless navigation properties; after load it equals
		/// the row's own point.
		/// </summary>
		public virtual long ContextRevisionPointId {get; set;}

		public virtual long OriginalId
		{
			get { return IStateMachineActionId; }
		}
		
		public virtual System.Guid Cuid
		{
			get { return _cuid; }
		}
		
		public virtual System.Guid Uuid
		{
			get { return _uuid; }
		}
		
		public virtual bool DeletedRevisionStub
		{
			get { return _deletedRevisionStub; }
			set{ _deletedRevisionStub = value; }
		}
		
		public virtual System.Guid Ouid
		{
			get { return _ouid; }
		}
		
		public virtual long IStateMachineActionRevisionPointId
		{
			get { return _iStateMachineActionRevisionPointId; }
		}
		
		public virtual InvokeType InvokeType
		{
			get { return _invokeType; }
		}
		
		public virtual bool Stub
		{
			get { return _stub; }
		}
		
		public virtual long Position
		{
			get { return _position; }
		}

		public virtual long RevisionPointId
		{
			get{ return IStateMachineActionRevisionPointId;}
		}

		[LargeTextFormat("Undefined")]
		public virtual string XmlConfiguration
		{
			get { return _xmlConfiguration; }
		}

		public virtual string FullTypeName
		{
			get { return _fullTypeName; }
		}

		/// <summary>
		/// Parent as a transition type, looked up from _parentAsTransition at
		/// ContextRevisionPointId on each read.
		/// </summary>
		public virtual ITransitionTypeRevision ParentAsTransition
		{
			get { return RevisionQueryService.GetInverseRelationshipRevision<ITransitionTypeRevision>(_session, "IElementRevision", "ITransitionTypeRevision", "ITransitionTypeId", "ITransitionTypeRevisionPointId", this._parentAsTransition, ContextRevisionPointId ); }
		}

		/// <summary>
		/// Parent as a state, looked up from _parentAsState in the same way.
		/// </summary>
		public virtual IStateRevision ParentAsState
		{
			get { return RevisionQueryService.GetInverseRelationshipRevision<IStateRevision>(_session, "IElementRevision", "IStateRevision", "IStateId", "IStateRevisionPointId", this._parentAsState, ContextRevisionPointId ); }
		}

		public override bool Equals(object obj)
		{
			var compareTo = obj as IStateMachineActionRevision;
			if ((object)compareTo == null)
			{
				return false;
			}
			// Equality rests on the row Id only.
			return this.Id == compareTo.Id;
		}

		public static bool operator ==(IStateMachineActionRevision item1, IStateMachineActionRevision item2)
		{
			// A null left operand equals only a null right operand.
			return item1?.Equals(item2) ?? (object)item2 == null;
		}

		public static bool operator !=(IStateMachineActionRevision item1, IStateMachineActionRevision item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// Type-prefixed hash of the Id keeps hashing consistent with Equals.
			return ("Ixtevo.Objectif.Components.EntityComponent.EntitiesRevisions.IStateMachineActionRevision|"+Id).GetHashCode();
		}

		void NHibernate.Classic.ILifecycle.OnLoad(ISession s, object id)
		{
			// Captures the loading session, then anchors the default revision point to this row's
			// own point.
			if (_session != s)
				_session = s;
			ContextRevisionPointId = _iStateMachineActionRevisionPointId;
		}

		LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(ISession s)
		{
			// Saving passes only if the Ria session mode has AllowRevisionAdd; with no Ria session
			// the save is vetoed.
			if (s.TryGetRiaSession(out var riaSession) && ((riaSession.Mode & (RiaSessionMode.AllowRevisionAdd)) != 0))
				return LifecycleVeto.NoVeto;
			return LifecycleVeto.Veto;
		}

		LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(ISession s)
		{
			// Updating needs the AllowRevisionUpdate flag.
			if (s.TryGetRiaSession(out var riaSession) && ((riaSession.Mode & (RiaSessionMode.AllowRevisionUpdate)) != 0))
				return LifecycleVeto.NoVeto;
			return LifecycleVeto.Veto;
		}

		LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(ISession s)
		{
			// Deleting needs the AllowRevisionDelete flag.
			if (s.TryGetRiaSession(out var riaSession) && ((riaSession.Mode & (RiaSessionMode.AllowRevisionDelete)) != 0))
				return LifecycleVeto.NoVeto;
			return LifecycleVeto.Veto;
		}


		/// <summary>
		/// Overloads taking a long resolve at the given point; the parameterless properties use
		/// ContextRevisionPointId.
		/// </summary>
		public virtual ITransitionTypeRevision GetParentAsTransition(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ITransitionTypeRevision>(_session, "IElementRevision", "ITransitionTypeRevision", "ITransitionTypeId", "ITransitionTypeRevisionPointId", this._parentAsTransition, contextRevisionPointId );
		}
		public virtual IStateRevision GetParentAsState(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<IStateRevision>(_session, "IElementRevision", "IStateRevision", "IStateId", "IStateRevisionPointId", this._parentAsState, contextRevisionPointId );
		}
		/// <summary>
		/// Extension revision for _extension at ContextRevisionPointId.
		/// </summary>
		public virtual ExtensionRevision Extension
		{
			get { return RevisionQueryService.GetInverseRelationshipRevision<ExtensionRevision>(_session, "IElementRevision", "ExtensionRevision", "ExtensionId", "ExtensionRevisionPointId", _extension, ContextRevisionPointId ); }
		}
		public virtual ExtensionRevision GetExtension(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ExtensionRevision>(_session, "IElementRevision", "ExtensionRevision", "ExtensionId", "ExtensionRevisionPointId", _extension, contextRevisionPointId );
		}
        /// <summary>
        /// The GetXId methods return the stored nullable ids without querying, so a caller can test
        /// for a link without loading it.
        /// </summary>
        public virtual long ? GetExtensionId ()
		{
			return this._extension;
		}
        public virtual long ? GetParentAsTransitionId ()
		{
			return this._parentAsTransition;
		}
        public virtual long ? GetParentAsStateId ()
		{
			return this._parentAsState;
		}

		/// <summary>
		/// Cache-taking overloads resolve at ContextRevisionPointId and pass the cache on to
		/// RevisionQueryService.
		/// </summary>
		public virtual ExtensionRevision GetExtension(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ExtensionRevision> (_session, "IElementRevision", "ExtensionRevision", "ExtensionId", "ExtensionRevisionPointId", this._extension, ContextRevisionPointId, entityRevisionCache);
		}
		public virtual ITransitionTypeRevision GetParentAsTransition(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ITransitionTypeRevision> (_session, "IElementRevision", "ITransitionTypeRevision", "ITransitionTypeId", "ITransitionTypeRevisionPointId", this._parentAsTransition, ContextRevisionPointId, entityRevisionCache);
		}
		public virtual IStateRevision GetParentAsState(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<IStateRevision> (_session, "IElementRevision", "IStateRevision", "IStateId", "IStateRevisionPointId", this._parentAsState, ContextRevisionPointId, entityRevisionCache);
		}
        /// <summary>
        /// Unlike most lookups in this class, this one passes the document template type's own name
        /// as the first name argument rather than IElementRevision.
        /// </summary>
        public virtual AvailableDocumentTemplateForStereotypeRevision AvailableDocumentTemplateForStereotype
		{
			get { return RevisionQueryService.GetInverseRelationshipRevision<AvailableDocumentTemplateForStereotypeRevision>(_session, "AvailableDocumentTemplateForStereotypeRevision", "AvailableDocumentTemplateForStereotypeRevision", "AvailableDocumentTemplateForStereotypeId", "AvailableDocumentTemplateForStereotypeRevisionPointId", _availableDocumentTemplateForStereotype, ContextRevisionPointId ); }
		}
		public virtual AvailableDocumentTemplateForStereotypeRevision GetAvailableDocumentTemplateForStereotype(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<AvailableDocumentTemplateForStereotypeRevision>(_session, "AvailableDocumentTemplateForStereotypeRevision", "AvailableDocumentTemplateForStereotypeRevision", "AvailableDocumentTemplateForStereotypeId", "AvailableDocumentTemplateForStereotypeRevisionPointId", _availableDocumentTemplateForStereotype, contextRevisionPointId );
		}
        public virtual long ? GetAvailableDocumentTemplateForStereotypeId ()
		{
			return this._availableDocumentTemplateForStereotype;
		}

		public virtual AvailableDocumentTemplateForStereotypeRevision GetAvailableDocumentTemplateForStereotype(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<AvailableDocumentTemplateForStereotypeRevision> (_session, "AvailableDocumentTemplateForStereotypeRevision", "AvailableDocumentTemplateForStereotypeRevision", "AvailableDocumentTemplateForStereotypeId", "AvailableDocumentTemplateForStereotypeRevisionPointId", this._availableDocumentTemplateForStereotype, ContextRevisionPointId, entityRevisionCache);
		}
        /// <summary>
        /// AI assistant revision for _configurableAiAssistant at ContextRevisionPointId.
        /// </summary>
        public virtual ConfigurableAiAssistantRevision ConfigurableAiAssistant
		{
			get { return RevisionQueryService.GetInverseRelationshipRevision<ConfigurableAiAssistantRevision>(_session, "IElementRevision", "ConfigurableAiAssistantRevision", "ConfigurableAiAssistantId", "ConfigurableAiAssistantRevisionPointId", _configurableAiAssistant, ContextRevisionPointId ); }
		}
		public virtual ConfigurableAiAssistantRevision GetConfigurableAiAssistant(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ConfigurableAiAssistantRevision>(_session, "IElementRevision", "ConfigurableAiAssistantRevision", "ConfigurableAiAssistantId", "ConfigurableAiAssistantRevisionPointId", _configurableAiAssistant, contextRevisionPointId );
		}
        public virtual long ? GetConfigurableAiAssistantId ()
		{
			return this._configurableAiAssistant;
		}

		public virtual ConfigurableAiAssistantRevision GetConfigurableAiAssistant(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ConfigurableAiAssistantRevision> (_session, "IElementRevision", "ConfigurableAiAssistantRevision", "ConfigurableAiAssistantId", "ConfigurableAiAssistantRevisionPointId", this._configurableAiAssistant, ContextRevisionPointId, entityRevisionCache);
		}

	}





	/// <summary>
	/// Revision record of a query type. It extends IElementRevision and inherits from it the
	/// session, the owner id and ContextRevisionPointId used below. It adds its own scalar values,
	/// a detail query type, a context stereotype, the query types that name it as their detail, and
	/// its query joins.
	/// </summary>
	[RevisionedEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.QueryType))]
	public class QueryTypeRevision : Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision
	{
		#region Private properties

		/// <summary>
		/// This row's revision point and the id of the query type entity; _queryTypeId is the key
		/// that other rows refer to when masters and joins are found.
		/// </summary>
		private long _queryTypeRevisionPointId;
		private long _queryTypeId;
		private string _contextElementFullName;
		private string _queryServiceId;
		private string _toDetailNavigationProperty;
		#endregion

		#region Protected properties

		/// <summary>
		/// Nullable ids of the detail query type and context stereotype, resolved on demand.
		/// </summary>
		protected long? _detailQueryType;
		protected long? _contextStereoType;
		#endregion




		public virtual long QueryTypeRevisionPointId 
		{
			get { return _queryTypeRevisionPointId; }
		}
		
		public virtual long QueryTypeId 
		{
			get { return _queryTypeId; }
		}
		
		public virtual string ContextElementFullName 
		{
			get { return _contextElementFullName; }
		}
		
		public virtual string QueryServiceId 
		{
			get { return _queryServiceId; }
		}
		
		public virtual string ToDetailNavigationProperty 
		{
			get { return _toDetailNavigationProperty; }
		}
		
		/// <summary>
		/// Reverse link: asks RevisionQueryService for query type revisions whose DetailQueryType
		/// refers to _queryTypeId, as of ContextRevisionPointId.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<QueryTypeRevision> MasterQueryTypes
		{
			get { return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<QueryTypeRevision> (_session, "IElementRevision", "QueryTypeRevision", "QueryTypeId", "DetailQueryType", "QueryTypeRevisionPointId", _queryTypeId, ContextRevisionPointId); }
		}
		public virtual QueryTypeRevision DetailQueryType
		{
			get { return RevisionQueryService.GetInverseRelationshipRevision<QueryTypeRevision>(_session, "IElementRevision", "QueryTypeRevision", "QueryTypeId", "QueryTypeRevisionPointId", this._detailQueryType, ContextRevisionPointId ); }
		}
		/// <summary>
		/// Attribute declares QueryJoins a subset of OwnedElements on IElementRevision.
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "OwnedElements")]
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<QueryJoinRevision> QueryJoins
		{
			get {
                    // Fetches join revisions whose Owner is this query type, as of
                    // ContextRevisionPointId.
                    var values = RevisionQueryService.GetOwnerMappingRelationshipRevisions<QueryJoinRevision>(_session, "QueryJoinRevision", "QueryJoinId", "QueryJoinRevisionPointId", "Owner", _queryTypeId, ContextRevisionPointId);
                    var queryJoinRevisions = new List<QueryJoinRevision>();
                    // Drops revisions of kind Delete, so joins removed by that point do not
                    // appear. Example: three results with one Delete give a collection of two.
                    foreach (var item in values.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
                    {
                        // Stamps each join with this record's point so the join's own navigation
                        // members resolve at the same revision point; this changes the returned
                        // objects themselves.
                        item.ContextRevisionPointId = ContextRevisionPointId;
                        queryJoinRevisions.Add(item);
                    }
                    // Wrapped read-only so callers cannot add or remove joins through the result.
                    return new ReadOnlyCollection<QueryJoinRevision>(queryJoinRevisions);
                }
		}
		/// <summary>
		/// Package is declared a subset of the inherited Owner relation and is looked up from the
		/// inherited _owner id.
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner")]
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision Package
		{
			get { return RevisionQueryService.GetInverseMappingRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _owner,  ContextRevisionPointId); }
		}
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<QueryTypeRevision> GetMasterQueryTypes(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<QueryTypeRevision> (_session, "IElementRevision", "QueryTypeRevision", "QueryTypeId", "DetailQueryType", "QueryTypeRevisionPointId", _queryTypeId, contextRevisionPointId); 
		}
		public virtual QueryTypeRevision GetDetailQueryType(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<QueryTypeRevision>(_session, "IElementRevision", "QueryTypeRevision", "QueryTypeId", "QueryTypeRevisionPointId", this._detailQueryType, contextRevisionPointId );
		}
		/// <summary>
		/// Same filtering and stamping as QueryJoins, but at the caller's revision point, which is
		/// also written into each returned join.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<QueryJoinRevision> GetQueryJoins(long contextRevisionPointId)
		{
                var values = RevisionQueryService.GetOwnerMappingRelationshipRevisions<QueryJoinRevision>(_session, "QueryJoinRevision", "QueryJoinId", "QueryJoinRevisionPointId", "Owner", _queryTypeId, contextRevisionPointId);
                var queryJoinRevisions = new List<QueryJoinRevision>();
                foreach (var item in values.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
                {
                    item.ContextRevisionPointId = contextRevisionPointId;
                    queryJoinRevisions.Add(item);
                }
                return new ReadOnlyCollection<QueryJoinRevision>(queryJoinRevisions);
            }
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision GetPackage(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _owner,  contextRevisionPointId); 
		}
		/// <summary>
		/// Context stereotype resolved from _contextStereoType; here the first name argument is
		/// IStereoTypeRevision.
		/// </summary>
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision ContextStereoType
		{
			get { return RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", this._contextStereoType, ContextRevisionPointId ); }
		}
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision GetContextStereoType(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", this._contextStereoType, contextRevisionPointId );
		}
        /// <summary>
        /// Raw stored ids; no query runs.
        /// </summary>
        public virtual long ? GetDetailQueryTypeId ()
		{
			return this._detailQueryType;
		}
        public virtual long ? GetContextStereoTypeId ()
		{
			return this._contextStereoType;
		}

		/// <summary>
		/// Cache overloads resolve at ContextRevisionPointId and pass the cache through.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<QueryTypeRevision> GetMasterQueryTypes(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<QueryTypeRevision> (_session, "IElementRevision", "QueryTypeRevision", "QueryTypeId", "DetailQueryType", "QueryTypeRevisionPointId", _queryTypeId, ContextRevisionPointId, entityRevisionCache); 
		}
		public virtual QueryTypeRevision GetDetailQueryType(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<QueryTypeRevision> (_session, "IElementRevision", "QueryTypeRevision", "QueryTypeId", "QueryTypeRevisionPointId", this._detailQueryType, ContextRevisionPointId, entityRevisionCache);
		}
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision GetContextStereoType(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision> (_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", this._contextStereoType, ContextRevisionPointId, entityRevisionCache);
		}
	}
}
