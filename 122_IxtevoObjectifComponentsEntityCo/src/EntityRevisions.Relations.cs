/*
 * Read-only revision views of four relationship kinds: document composition, document template
 * composition, state machine transition type, and document template reference. Each view exposes
 * its stored scalar values through getters. It resolves related revisions on demand through
 * RevisionQueryService, passing the session, the target revision type and column names as strings,
 * a stored key, and a revision point. Parameterless properties resolve against the view's own
 * ContextRevisionPointId, while the Get* methods take an explicit revision point, so one view can
 * be read as of another point. Nothing is cached here: each property read issues a fresh query,
 * apart from the overloads that take an IEntityRevisionCache.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	#region Document Composition relations tables



	/// <summary>
	/// Links a parent and a child document revision. The parent is held as the client element and
	/// the child as the server element, while the owner points at the document that owns the link
	/// itself.
	/// </summary>
	[RevisionedEntityType(typeof(DocumentComposition))]
	public class DocumentCompositionRevision : IDependsRelationshipRevision
	{

		#region Class attributes

		#region Revision point attributes
		/// <summary>
		/// Identifies this particular revision row of the composition, as opposed to the
		/// composition's stable id below; nothing in this class writes either field.
		/// </summary>
		private long _documentCompositionRevisionPointId;

		/// <summary>
		/// The stable identity shared by all revisions of the same composition.
		/// </summary>
		private long _documentCompositionId;
		#endregion


		#endregion

		public virtual long DocumentCompositionRevisionPointId
		{
			get { return this._documentCompositionRevisionPointId; }
		}

		public virtual long DocumentCompositionId
		{
			get { return this._documentCompositionId; }
		}


		#region Class members
		//  Finder for ChildDocument related entity
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
		public virtual DocumentRevision ChildDocument
		{
			get
			{
				// The server element key is resolved against DocumentRevision rows by DocumentId,
				// choosing the row valid at ContextRevisionPointId; a different context point can
				// yield a different revision of the same child document.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<DocumentRevision>(this._session, "DocumentRevision", "DocumentId", "DocumentRevisionPointId", this._serverElement, this.ContextRevisionPointId);
			}
		}
		//  Finder for ParentDocument related entity
		[Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
		public virtual DocumentRevision ParentDocument
		{
			get
			{
				// The same query as ChildDocument, except it keys on the client element. Swapping
				// _clientElement and _serverElement here would silently invert parent and child.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<DocumentRevision>(this._session, "DocumentRevision", "DocumentId", "DocumentRevisionPointId", this._clientElement, this.ContextRevisionPointId);
			}
		}

		// Finder for ParentAsDocument
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual DocumentRevision ParentAsDocument
		{
			get
			{
				// Uses the owner key, so this may name a different document from ParentDocument,
				// which follows the client element.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<DocumentRevision>(this._session, "DocumentRevision", "DocumentId", "DocumentRevisionPointId", this._owner, this.ContextRevisionPointId);
			}
		}


		/// <summary>
		/// Matches ParentAsDocument, except that the revision point comes from the caller rather
		/// than from ContextRevisionPointId.
		/// </summary>
		public virtual DocumentRevision GetParentAsDocument(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<DocumentRevision>(this._session, "DocumentRevision", "DocumentId", "DocumentRevisionPointId", this._owner, contextRevisionPointId);
		}

		/// <summary>
		/// Explicit-point counterpart of ParentDocument, keyed on the client element.
		/// </summary>
		public virtual DocumentRevision GetParentDocument(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<DocumentRevision>(this._session, "DocumentRevision", "DocumentId", "DocumentRevisionPointId", this._clientElement, contextRevisionPointId);
		}

		public virtual DocumentRevision GetChildDocument(long contextRevisionPointId)
		{
			// Explicit-point counterpart of ChildDocument, keyed on the server element.
			return RevisionQueryService.GetInverseMappingRelationshipRevision<DocumentRevision>(this._session, "DocumentRevision", "DocumentId", "DocumentRevisionPointId", this._serverElement, contextRevisionPointId);
		}



		#endregion
	}

	#endregion



	#region Document Template relations tables


	/// <summary>
	/// The same parent, child and owner pattern as DocumentCompositionRevision, applied to document
	/// templates; every lookup targets DocumentTemplateRevision by DocumentTemplateId.
	/// </summary>
	[RevisionedEntityType(typeof(DocumentTemplateComposition))]
	public class DocumentTemplateCompositionRevision : IDependsRelationshipRevision
	{

		#region Class attributes

		#region Revision point attributes
		/// <summary>
		/// Revision-row identity, kept separate from the stable composition id below.
		/// </summary>
		private long _documentTemplateCompositionRevisionPointId;

		private long _documentTemplateCompositionId;
		#endregion


		#endregion

		public virtual long DocumentTemplateCompositionRevisionPointId
		{
			get { return this._documentTemplateCompositionRevisionPointId; }
		}

		public virtual long DocumentTemplateCompositionId
		{
			get { return this._documentTemplateCompositionId; }
		}



		#region Class members
		//  Finder for ChildTemplate related entity
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
		public virtual DocumentTemplateRevision ChildTemplate
		{
			get
			{
				// Resolves the child template from the server element at the view's context point.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<DocumentTemplateRevision>(this._session, "DocumentTemplateRevision", "DocumentTemplateId", "DocumentTemplateRevisionPointId", this._serverElement, this.ContextRevisionPointId);
			}
		}
		//  Finder for ParentTemplate related entity
		[Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
		public virtual DocumentTemplateRevision ParentTemplate
		{
			get
			{
				// Resolves the parent template from the client element at the view's context
				// point.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<DocumentTemplateRevision>(this._session, "DocumentTemplateRevision", "DocumentTemplateId", "DocumentTemplateRevisionPointId", this._clientElement, this.ContextRevisionPointId);
			}
		}

		// Finder for ParentAsDocumentTemplate
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual DocumentTemplateRevision ParentAsDocumentTemplate
		{
			get
			{
				// The owner key can differ from the client element, so ParentAsDocumentTemplate
				// and ParentTemplate are not guaranteed to return the same template.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<DocumentTemplateRevision>(this._session, "DocumentTemplateRevision", "DocumentTemplateId", "DocumentTemplateRevisionPointId", this._owner, this.ContextRevisionPointId);
			}
		}


		/// <summary>
		/// The three methods below repeat the properties above, but resolve at a caller-supplied
		/// revision point.
		/// </summary>
		public virtual DocumentTemplateRevision GetParentAsDocumentTemplate(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<DocumentTemplateRevision>(this._session, "DocumentTemplateRevision", "DocumentTemplateId", "DocumentTemplateRevisionPointId", this._owner, contextRevisionPointId);
		}

		public virtual DocumentTemplateRevision GetParentTemplate(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<DocumentTemplateRevision>(this._session, "DocumentTemplateRevision", "DocumentTemplateId", "DocumentTemplateRevisionPointId", this._clientElement, contextRevisionPointId);
		}

		public virtual DocumentTemplateRevision GetChildTemplate(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<DocumentTemplateRevision>(this._session, "DocumentTemplateRevision", "DocumentTemplateId", "DocumentTemplateRevisionPointId", this._serverElement, contextRevisionPointId);
		}



		#endregion
	}

	#endregion


	#region State machine relations



	/// <summary>
	/// A revision of a state machine transition. Its client element is the source state and its
	/// server element the target state, and it is owned by a state machine. It also lists its
	/// actions, guards and project group availabilities, and can point to an event type.
	/// </summary>
	[RevisionedEntityType(typeof(ITransitionType))]
	public class ITransitionTypeRevision : IDependsRelationshipRevision
	{

		#region Class attributes

		#region Revision point attributes
		private long _iTransitionTypeRevisionPointId;

		private long _iTransitionTypeId;

		/// <summary>
		/// Plain stored flags and text for this transition revision, returned unchanged by their
		/// getters.
		/// </summary>
		private bool _isHidden;

		private string _errorDescription;

		/// <summary>
		/// Nullable key of the linked event type. It is protected rather than private, so derived
		/// classes can read it directly, and GetEventTypeId returns it as-is.
		/// </summary>
		protected long? _eventType;

		private bool _isInternal;

		private bool _isTopLevelCommandInContextMenu;

		private string _contextMenuGroupName;

		/// <summary>
		/// Raw icon bytes, exposed through ContextMenuCommandIcon without conversion.
		/// </summary>
		private byte[] _contextMenuCommandIcon;

		/// <summary>
		/// Localized text stored as one string, marked by the LargeTextFormat attribute on its
		/// getter.
		/// </summary>
		private string _localizations;

		private long _weight;

		#endregion


		#endregion

		public virtual long ITransitionTypeRevisionPointId
		{
			get { return this._iTransitionTypeRevisionPointId; }
		}

		public virtual long ITransitionTypeId
		{
			get { return this._iTransitionTypeId; }
		}

		public virtual bool IsHidden
		{
			get { return this._isHidden; }
		}

		public virtual string ErrorDescription
		{
			get { return this._errorDescription; }
		}


		#region Class members
		//  Finder for Actions related entity
		public virtual ReadOnlyCollection<IStateMachineActionRevision> Actions
		{
			get
			{
				// Collects owned actions by matching this transition's stable id, not its revision
				// point id, against the child back-reference named ParentAsTransition. Guards and
				// availabilities use TransitionType instead, so this name must be copied from the
				// matching child type rather than assumed.
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IStateMachineActionRevision>(
					this._session,
					"IStateMachineActionRevision",
					"IStateMachineActionRevision",
					"IStateMachineActionId",
					"ParentAsTransition",
					"IStateMachineActionRevisionPointId",
					this._iTransitionTypeId,
					this.ContextRevisionPointId
				);
			}
		}

		//  Finder for Guards related entity
		public virtual ReadOnlyCollection<IStateMachineGuardRevision> Guards
		{
			get
			{
				// Same owner query as Actions, with the back-reference named TransitionType.
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IStateMachineGuardRevision>(
					this._session,
					"IStateMachineGuardRevision",
					"IStateMachineGuardRevision",
					"IStateMachineGuardId",
					"TransitionType",
					"IStateMachineGuardRevisionPointId",
					this._iTransitionTypeId,
					this.ContextRevisionPointId
				);
			}
		}

		// Finder for StateMachine
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual IStateMachineRevision StateMachine
		{
			get
			{
				// The owning state machine is found from the owner key at the context revision
				// point.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<IStateMachineRevision>(this._session, "IStateMachineRevision", "IStateMachineId", "IStateMachineRevisionPointId", this._owner, this.ContextRevisionPointId);
			}
		}

		//  Finder for SourceState related entity
		[Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
		public virtual IStateElementRevision SourceState
		{
			get
			{
				// The source state is the client element of this dependency.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<IStateElementRevision>(this._session, "IStateElementRevision", "IStateElementId", "IStateElementRevisionPointId", this._clientElement, this.ContextRevisionPointId);
			}
		}
		//  Finder for TargetState related entity
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
		public virtual IStateElementRevision TargetState
		{
			get
			{
				// The target state is the server element; it uses the same query as SourceState
				// with the other key.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<IStateElementRevision>(this._session, "IStateElementRevision", "IStateElementId", "IStateElementRevisionPointId", this._serverElement, this.ContextRevisionPointId);
			}
		}

		public virtual IEventTypeRevision EventType
		{
			get
			{
				// Unlike the state lookups, this one uses GetInverseRelationshipRevision with the
				// nullable _eventType key, and it passes the type name twice, matching the
				// signature used for the owner collections.
				return RevisionQueryService.GetInverseRelationshipRevision<IEventTypeRevision>(
					this._session,
					"IEventTypeRevision",
					"IEventTypeRevision",
					"IEventTypeId",
					"IEventTypeRevisionPointId",
					this._eventType,
					this.ContextRevisionPointId
				);
			}
		}

		/// <summary>
		/// Explicit-point form of EventType; it looks up the same nullable key.
		/// </summary>
		public virtual IEventTypeRevision GetEventType(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<IEventTypeRevision>(this._session, "IEventTypeRevision", "IEventTypeRevision", "IEventTypeId", "IEventTypeRevisionPointId", this._eventType, contextRevisionPointId);
		}

		/// <summary>
		/// Explicit-point forms of Actions and Guards. The owner id stays the stable
		/// _iTransitionTypeId, so only the point in time changes.
		/// </summary>
		public virtual ReadOnlyCollection<IStateMachineActionRevision> GetActions(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IStateMachineActionRevision>(this._session, "IStateMachineActionRevision", "IStateMachineActionRevision", "IStateMachineActionId", "ParentAsTransition", "IStateMachineActionRevisionPointId", this._iTransitionTypeId, contextRevisionPointId);
		}

		public virtual ReadOnlyCollection<IStateMachineGuardRevision> GetGuards(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IStateMachineGuardRevision>(this._session, "IStateMachineGuardRevision", "IStateMachineGuardRevision", "IStateMachineGuardId", "TransitionType", "IStateMachineGuardRevisionPointId", this._iTransitionTypeId, contextRevisionPointId);
		}

		/// <summary>
		/// The three methods below are explicit-point forms of StateMachine, SourceState and
		/// TargetState.
		/// </summary>
		public virtual IStateMachineRevision GetStateMachine(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<IStateMachineRevision>(this._session, "IStateMachineRevision", "IStateMachineId", "IStateMachineRevisionPointId", this._owner, contextRevisionPointId);
		}

		public virtual IStateElementRevision GetSourceState(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<IStateElementRevision>(this._session, "IStateElementRevision", "IStateElementId", "IStateElementRevisionPointId", this._clientElement, contextRevisionPointId);
		}

		public virtual IStateElementRevision GetTargetState(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<IStateElementRevision>(this._session, "IStateElementRevision", "IStateElementId", "IStateElementRevisionPointId", this._serverElement, contextRevisionPointId);
		}

		public virtual bool IsInternal
		{
			get { return this._isInternal; }
		}

		public virtual bool IsTopLevelCommandInContextMenu
		{
			get { return this._isTopLevelCommandInContextMenu; }
		}

		public virtual string ContextMenuGroupName
		{
			get { return this._contextMenuGroupName; }
		}

		[ByteArrayFormat("Undefined")]
		public virtual byte[] ContextMenuCommandIcon
		{
			get { return this._contextMenuCommandIcon; }
		}

		[LargeTextFormat("XML")]
		public virtual string Localizations
		{
			get { return this._localizations; }
		}

		public virtual long Weight
		{
			get { return this._weight; }
		}

		public virtual ReadOnlyCollection<ProjectGroupTransitionTypeAvailibilityRevision> ProjectGroupAvailabilities
		{
			get
			{
				// Availabilities are owned children found through their TransitionType
				// back-reference, like Guards.
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProjectGroupTransitionTypeAvailibilityRevision>(
					this._session,
					"ProjectGroupTransitionTypeAvailibilityRevision",
					"ProjectGroupTransitionTypeAvailibilityRevision",
					"ProjectGroupTransitionTypeAvailibilityId",
					"TransitionType",
					"ProjectGroupTransitionTypeAvailibilityRevisionPointId",
					this._iTransitionTypeId,
					this.ContextRevisionPointId
				);
			}
		}
		/// <summary>
		/// Explicit-point form of ProjectGroupAvailabilities.
		/// </summary>
		public virtual ReadOnlyCollection<ProjectGroupTransitionTypeAvailibilityRevision> GetProjectGroupAvailabilities(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProjectGroupTransitionTypeAvailibilityRevision>(this._session, "ProjectGroupTransitionTypeAvailibilityRevision", "ProjectGroupTransitionTypeAvailibilityRevision", "ProjectGroupTransitionTypeAvailibilityId", "TransitionType", "ProjectGroupTransitionTypeAvailibilityRevisionPointId", this._iTransitionTypeId, contextRevisionPointId);
		}

		/// <summary>
		///   Get the revision id of the relationship targeted by the semantically polymorphic mapping relationship
		/// </summary>
		public virtual long? GetEventTypeId()
		{
			// Returns the stored key without any query, so this is the cheap way to test whether
			// an event type is linked before calling EventType.
			return _eventType;
		}

		/// <remarks>
		///   Get the relationship revision entity for the polymorphic view inside the “entityRevisionCache”, or load it from the persistent layer and
		///   store it in the cache. As the returned value can be null, you should test it if you are not 100% sure it exists in the target database.
		/// </remarks>
		/// <param name="entityRevisionCache">An instance of IEntityRevisionCache containing the cached entities for the polymorphic view</param>
		/// <returns>Returns the target of the semantically polymorphic mapping relationships.</returns>
		public virtual IEventTypeRevision GetEventType(IEntityRevisionCache entityRevisionCache)
		{
			// Same arguments as the EventType property, with the cache added as a final argument;
			// the context point stays the view's own.
			return RevisionQueryService.GetInverseRelationshipRevision<IEventTypeRevision>(this._session, "IEventTypeRevision", "IEventTypeRevision", "IEventTypeId", "IEventTypeRevisionPointId", this._eventType, this.ContextRevisionPointId, entityRevisionCache);
		}

		/// <remarks>
		///   Get all the actions of the collection polymorhpic mapping relationships inside the “entityRevisionCache”, or load a missing
		///   IStateMachineAction relationship revision from the persistent layer and store it in the cache.
		/// </remarks>
		/// <param name="entityRevisionCache">An instance of IEntityRevisionCache containing the cached entities for the polymorphic view</param>
		/// <returns>Returns the targets of the svr polymorhpic mapping relationships.</returns>
		public virtual ReadOnlyCollection<IStateMachineActionRevision> GetActions(IEntityRevisionCache entityRevisionCache)
		{
			// Cache-aware form of Actions; it keeps the ParentAsTransition back-reference and the
			// view's context point.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IStateMachineActionRevision>(this._session, "IStateMachineActionRevision", "IStateMachineActionRevision", "IStateMachineActionId", "ParentAsTransition", "IStateMachineActionRevisionPointId", this._iTransitionTypeId, this.ContextRevisionPointId, entityRevisionCache);
		}

		/// <remarks>
		///   Get all the guards of the collection polymorhpic mapping relationships inside the “entityRevisionCache”, or load a missing
		///   IStateMachineGuard relationship revision from the persistent layer and store it in the cache.
		/// </remarks>
		/// <param name="entityRevisionCache">An instance of IEntityRevisionCache containing the cached entities for the polymorphic view</param>
		/// <returns>Returns the targets of the svr polymorhpic mapping relationships.</returns>
		public virtual ReadOnlyCollection<IStateMachineGuardRevision> GetGuards(IEntityRevisionCache entityRevisionCache)
		{
			// Cache-aware form of Guards, using the TransitionType back-reference.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IStateMachineGuardRevision>(this._session, "IStateMachineGuardRevision", "IStateMachineGuardRevision", "IStateMachineGuardId", "TransitionType", "IStateMachineGuardRevisionPointId", this._iTransitionTypeId, this.ContextRevisionPointId, entityRevisionCache);
		}


		/// <remarks>
		///   Get all the ProjectGroupAvailabilities of the collection polymorhpic mapping relationships inside the “entityRevisionCache”, or load a missing
		///   relationship revision from the persistent layer and store it in the cache.
		/// </remarks>
		/// <param name="entityRevisionCache">An instance of IEntityRevisionCache containing the cached entities for the polymorphic view</param>
		/// <returns>Returns the targets of the svr polymorhpic mapping relationships.</returns>
		public virtual ReadOnlyCollection<ProjectGroupTransitionTypeAvailibilityRevision> GetProjectGroupAvailabilities(IEntityRevisionCache entityRevisionCache)
		{
			// Cache-aware form of ProjectGroupAvailabilities; like the other cache overloads, it
			// offers no way to pass an explicit revision point.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProjectGroupTransitionTypeAvailibilityRevision>(this._session, "ProjectGroupTransitionTypeAvailibilityRevision", "ProjectGroupTransitionTypeAvailibilityRevision", "ProjectGroupTransitionTypeAvailibilityId", "TransitionType", "ProjectGroupTransitionTypeAvailibilityRevisionPointId", this._iTransitionTypeId, this.ContextRevisionPointId, entityRevisionCache);
		}
		#endregion
	}

	#endregion


	#region Document Template Reference


	/// <summary>
	/// A reference from a document template to content. The parent is the client element and the
	/// owner points at a template. The server element key is exposed through several finders, each
	/// querying a different revision type.
	/// </summary>
	[RevisionedEntityType(typeof(DocumentTemplateReference))]
	public class DocumentTemplateReferenceRevision : IDependsRelationshipRevision
	{

		#region Class attributes

		#region Revision point attributes
		private long _documentTemplateReferenceRevisionPointId;

		private long _documentTemplateReferenceId;

		/// <summary>
		/// Stored bookmark name for this reference, returned unchanged.
		/// </summary>
		private string _bookmarkName;

		#endregion


		#endregion

		public virtual long DocumentTemplateReferenceRevisionPointId
		{
			get { return this._documentTemplateReferenceRevisionPointId; }
		}

		public virtual long DocumentTemplateReferenceId
		{
			get { return this._documentTemplateReferenceId; }
		}

		public virtual string BookmarkName
		{
			get { return this._bookmarkName; }
		}

		#region Class members
		//  Finder for ChildTemplate related entity
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
		public virtual DocumentTemplateRevision ChildTemplate
		{
			get
			{
				// Reads the server element as a template, at the view's context point.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<DocumentTemplateRevision>(this._session, "DocumentTemplateRevision", "DocumentTemplateId", "DocumentTemplateRevisionPointId", this._serverElement, this.ContextRevisionPointId);
			}
		}
		//  Finder for ParentTemplate related entity
		[Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
		public virtual DocumentTemplateRevision ParentTemplate
		{
			get
			{
				// Reads the client element as the parent template.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<DocumentTemplateRevision>(this._session, "DocumentTemplateRevision", "DocumentTemplateId", "DocumentTemplateRevisionPointId", this._clientElement, this.ContextRevisionPointId);
			}
		}

		// Finder for ParentAsDocumentTemplate
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual DocumentTemplateRevision ParentAsDocumentTemplate
		{
			get
			{
				// Reads the owner key as a template, which can differ from ParentTemplate.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<DocumentTemplateRevision>(this._session, "DocumentTemplateRevision", "DocumentTemplateId", "DocumentTemplateRevisionPointId", this._owner, this.ContextRevisionPointId);
			}
		}
		//  Finder for QueryInstance related entity
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
		public virtual QueryInstanceRevision QueryInstance
		{
			get
			{
				// Passes the same _serverElement key as ChildTemplate, but queries
				// QueryInstanceRevision by QueryInstanceId. The caller has to choose the finder
				// that matches the kind of element the reference targets.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<QueryInstanceRevision>(this._session, "QueryInstanceRevision", "QueryInstanceId", "QueryInstanceRevisionPointId", this._serverElement, this.ContextRevisionPointId);
			}
		}

		/// <summary>
		/// The four methods below are explicit-point forms of ParentAsDocumentTemplate,
		/// ParentTemplate, ChildTemplate and QueryInstance.
		/// </summary>
		public virtual DocumentTemplateRevision GetParentAsDocumentTemplate(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<DocumentTemplateRevision>(this._session, "DocumentTemplateRevision", "DocumentTemplateId", "DocumentTemplateRevisionPointId", this._owner, contextRevisionPointId);
		}

		public virtual DocumentTemplateRevision GetParentTemplate(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<DocumentTemplateRevision>(this._session, "DocumentTemplateRevision", "DocumentTemplateId", "DocumentTemplateRevisionPointId", this._clientElement, contextRevisionPointId);
		}

		public virtual DocumentTemplateRevision GetChildTemplate(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<DocumentTemplateRevision>(this._session, "DocumentTemplateRevision", "DocumentTemplateId", "DocumentTemplateRevisionPointId", this._serverElement, contextRevisionPointId);
		}

		public virtual QueryInstanceRevision GetQueryInstance(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<QueryInstanceRevision>(this._session, "QueryInstanceRevision", "QueryInstanceId", "QueryInstanceRevisionPointId", this._serverElement, contextRevisionPointId);
		}
		//  Finder for ReferencedContentElement related entity
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
		public virtual IElementRevision ReferencedContentElement
		{
			get
			{
				// Third view of the same server element key, this time as the general
				// IElementRevision type, keyed by IElementId.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<IElementRevision>(this._session, "IElementRevision", "IElementId", "IElementRevisionPointId", this._serverElement, this.ContextRevisionPointId);
			}
		}
		/// <summary>
		/// Explicit-point form of ReferencedContentElement.
		/// </summary>
		public virtual IElementRevision GetReferencedContentElement(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<IElementRevision>(this._session, "IElementRevision", "IElementId", "IElementRevisionPointId", this._serverElement, contextRevisionPointId);
		}
		//  Finder for HierarchicalQuery related entity
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
		public virtual HierarchicalQueryRevision HierarchicalQuery
		{
			get
			{
				// Fourth view of the server element key, as a HierarchicalQueryRevision; it
				// queries the same way as the other server element finders.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<HierarchicalQueryRevision>(this._session, "HierarchicalQueryRevision", "HierarchicalQueryId", "HierarchicalQueryRevisionPointId", this._serverElement, this.ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Explicit-point form of HierarchicalQuery.
		/// </summary>
		public virtual HierarchicalQueryRevision GetHierarchicalQuery(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<HierarchicalQueryRevision>(this._session, "HierarchicalQueryRevision", "HierarchicalQueryId", "HierarchicalQueryRevisionPointId", this._serverElement, contextRevisionPointId);
		}
		#endregion
	}

	#endregion
}
