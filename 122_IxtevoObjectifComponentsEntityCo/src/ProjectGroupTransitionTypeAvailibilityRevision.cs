using System;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate.Classic;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// Ревизия доступности переходов данной проектной группы на определенный статус.
	/// Если в таблице не указана запись для определенной проектной группы, то все переходы на статус доступны.
	/// </summary>
	[RevisionedEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility))]
	public class ProjectGroupTransitionTypeAvailibilityRevision : ILifecycle, IRevision
	{
		#region private fields
		/// <summary>
		/// The fields are set by NHibernate mapping, not by code; most expose only getters, so
		/// values come from the database.
		/// </summary>
		private long _id;
		private long _projectGroupTransitionTypeAvailibilityId;
		private long _version;
		private long _entityVersion;
		private EntityRevisionKind _revisionKind;
		private bool _deletedRevisionStub;
		private Guid _uuid;
		private bool _stub;
		private long _projectGroupTransitionTypeAvailibilityRevisionPointId;
		private Guid _ouid;
		private Guid _cuid;
		/// <summary>
		/// These hold raw ids of the related originals. They are resolved into revisions lazily
		/// against the context revision point.
		/// </summary>
		protected long _projectGroup;
		protected long _transitionType;
		#endregion

		/// <summary>
		/// This is set in OnLoad. Until then the relation properties pass a null session to the
		/// query service, so instances not loaded by NHibernate cannot resolve relations.
		/// </summary>
		protected NHibernate.ISession _session;

		#region logic methods

		public virtual long Id
		{
			get { return _id; }
		}

		/// <summary>
		///  Идентификатор ориганального объекта ревизии. В случае, если ревизия не является удаленной-заглушкой, идентификатор может быть закеширован из БД и, в случае удаления оригинала, устареть.
		/// </summary>
		public virtual long ProjectGroupTransitionTypeAvailibilityId
		{
			get { return _projectGroupTransitionTypeAvailibilityId; }
		}

		public virtual long Version
		{
			get { return _version; }
		}

		/// <summary>
		/// Default ctor for NHibernate requirements.
		/// </summary>
		public ProjectGroupTransitionTypeAvailibilityRevision() { }

		/// <summary>
		/// Версия сущности в ревизии.
		/// </summary>
		public virtual long EntityVersion { get { return _entityVersion; } }

		/// <summary>
		/// Способ ревизирования - Создание/Обновление/Удаление.
		/// </summary>
		public virtual EntityRevisionKind RevisionKind { get { return _revisionKind; } }

		/// <summary>
		/// Идентификатор контекста ревизии.
		/// </summary>
		public virtual long ContextRevisionPointId { get; set; }

		/// <summary>
		/// Идентификатор ревизируемой сущности. Возвращает ProjectGroupTransitionTypeAvailibilityId
		/// </summary>
		public virtual long OriginalId
		{
		    // This is the same value as ProjectGroupTransitionTypeAvailibilityId, exposed through
		    // IRevision.
		    get { return ProjectGroupTransitionTypeAvailibilityId; }
		}

        /// <summary>
        /// Флаг, является ли данный экземпляр удаленной ревизией-заглушкой
        /// </summary>
        public virtual bool DeletedRevisionStub
        {
            get { return _deletedRevisionStub; }
            set { _deletedRevisionStub = value; }
        }

        /// <summary>
        /// UUID оригинала ревизии. Создается при создании записи и не меняется.
        /// </summary>
        public virtual Guid Uuid { get { return _uuid; } }

		/// <summary>
		/// Флаг, является ли данный экземпляр заглушкой. В случае, если объект является заглушкой, не следует пытаться использовать все свойства, кроме Id.
		/// </summary>
		public virtual bool Stub { get { return _stub; } }

        /// <summary>
        /// Идентификатор ProjectGroupTransitionTypeAvailibility ревизионного пункта, в котором была создана данная ревизия. Равно RevisionPointId. 
        /// </summary>
        public virtual long ProjectGroupTransitionTypeAvailibilityRevisionPointId { get { return _projectGroupTransitionTypeAvailibilityRevisionPointId; } }

		/// <summary>
		/// Auditor UUID enity. Неизменный идентификатор пользователя, сгенерировавшего отдельную ревизию сущности. В случае если сущность изменялась несколько людьми в рамках одной транзакции, uuid будет соответствовать последнему пользователю, изменившему данную ревизию
		/// </summary>
		public virtual Guid Ouid { get { return _ouid; } }

		/// <summary>
		/// Идентификатор ревизионного пункта, в котором была создана данная ревизия.
		/// </summary>
		public virtual long RevisionPointId
		{
		    get
		    {
		        // RevisionPointId and ProjectGroupTransitionTypeAvailibilityRevisionPointId are
		        // always equal.
		        return ProjectGroupTransitionTypeAvailibilityRevisionPointId;
		    }
		}

		/// <summary>
		/// Auditor CUID entity. Неизменный идентификатор пользователя, создавшего сущность.
		/// </summary>
		public virtual Guid Cuid { get { return _cuid; } }

		/// <summary>
		/// Ревизия сущности ProjectGroup.
		/// </summary>
		public virtual ProjectGroupRevision ProjectGroup
		{
			get
			{
				// The related ProjectGroup revision is resolved as of ContextRevisionPointId, not
				// RevisionPointId, so changing the context changes the result. Each access runs a
				// new query.
				return RevisionQueryService.GetInverseRelationshipRevision<ProjectGroupRevision> (_session, "IElementRevision", "ProjectGroupRevision", "ProjectGroupId", "ProjectGroupRevisionPointId", this._projectGroup, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Получить ревизию сущности ProjectGroup.
		/// </summary>
		/// <param name="contextRevisionPointId">Идентификатор контекста ревизии.</param>
		/// <returns>Ревизия сущности ProjectGroup.</returns>
		public virtual ProjectGroupRevision GetProjectGroup(long contextRevisionPointId)
		{
			// This uses an explicit point instead of ContextRevisionPointId and leaves the
			// property unchanged.
			return RevisionQueryService.GetInverseRelationshipRevision<ProjectGroupRevision> (_session, "IElementRevision", "ProjectGroupRevision", "ProjectGroupId", "ProjectGroupRevisionPointId", this._projectGroup, contextRevisionPointId);
		}

		/// <summary>
		/// Ревизия сущности TransitionType.
		/// </summary>
		public virtual ITransitionTypeRevision TransitionType
		{
			get
			{
				// TransitionType is resolved through the ITransitionTypeRevision interface names,
				// so any implementing revision type can be returned.
				return RevisionQueryService.GetInverseRelationshipRevision<ITransitionTypeRevision> (_session, "IElementRevision", "ITransitionTypeRevision", "ITransitionTypeId", "ITransitionTypeRevisionPointId", this._transitionType, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Получить ревизию сущности TransitionType.
		/// </summary>
		/// <param name="contextRevisionPointId">Идентификатор контекста ревизии.</param>
		/// <returns>Ревизия сущности TransitionType.</returns>
		public virtual ITransitionTypeRevision GetTransitionType(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ITransitionTypeRevision> (_session, "IElementRevision", "ITransitionTypeRevision", "ITransitionTypeId", "ITransitionTypeRevisionPointId", this._transitionType, contextRevisionPointId);
		}

		#endregion

		#region overrides

		/// <summary>
		/// Проверка на равенство.
		/// </summary>
		/// <param name="obj">Объект для проверки на равенство.</param>
		/// <returns>true - если равно, иначе false.</returns>
		public override bool Equals(object obj)
		{
			// Equality holds only between instances of this exact type hierarchy; other revision
			// types with the same Id are never equal.
			var other = obj as ProjectGroupTransitionTypeAvailibilityRevision;
			if ((object)other == null)
			{
				return false;
			}
			// Equality is by database Id alone, so two unsaved instances with Id 0 compare equal.
			return Id == other.Id;
		}

		/// <summary>
		///  Проверка равенство сущности item1 с item2.
		/// </summary>
		/// <param name="item1">Проверяемая сущность.</param>
		/// <param name="item2">С кем проверяем.</param>
		/// <returns>True - если объекты равны, иначе false.</returns>
		public static bool operator ==(ProjectGroupTransitionTypeAvailibilityRevision item1, ProjectGroupTransitionTypeAvailibilityRevision item2)
		{
			// This avoids recursion into the overloaded == by casting to object. Two nulls compare
			// equal; null and non-null do not.
			if ((object)item1 != null)
			{
				return item1.Equals(item2);
			}
			else
			{
				return (object)item2 == null;
			}
		}

		/// <summary>
		///  Проверка не равенство сущности item1 с item2.
		/// </summary>
		/// <param name="item1">Проверяемая сущность.</param>
		/// <param name="item2">С кем проверяем.</param>
		/// <returns>True - если объекты не равны, иначе false.</returns>
		public static bool operator !=(ProjectGroupTransitionTypeAvailibilityRevision item1, ProjectGroupTransitionTypeAvailibilityRevision item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// The type name is prefixed so that the hash stays consistent with Id-based Equals
			// while differing from other types with the same Id.
			return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectGroupTransitionTypeAvailibilityRevision|" + Id.ToString()).GetHashCode();
		}

		#endregion

		#region NH events

		void ILifecycle.OnLoad(ISession s, object id)
		{
			// NHibernate calls OnLoad for each load, so this keeps the session used by the
			// relation properties up to date.
			if(_session != s)
			{
				_session = s;
			}
			// The context starts at this revision's own point, so related revisions are read as
			// they were when this revision was created.
			ContextRevisionPointId = this._projectGroupTransitionTypeAvailibilityRevisionPointId;
		}

		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
            RiaSession session;
            if (s.TryGetRiaSession(out session))
            {
                // A set RevisionSaveEnabled flag vetoes the save. If the ISession has no RIA
                // session, the save is never vetoed.
                if ((session.Mode & RiaSessionMode.AllowRevisionAdd) != 0)
                {
                    return LifecycleVeto.Veto;
                }
            }
            return LifecycleVeto.NoVeto;
		}

        LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
            RiaSession session;
            if (s.TryGetRiaSession(out session))
            {
                // A set RevisionUpdateEnabled flag vetoes the update, the same pattern as OnSave.
                if ((session.Mode & RiaSessionMode.AllowRevisionUpdate) != 0)
                {
                    return LifecycleVeto.Veto;
                }
            }
			return LifecycleVeto.NoVeto;
		}

        LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
            RiaSession session;
            if (s.TryGetRiaSession(out session))
            {
                // A set RevisionDeleteEnabled flag vetoes the delete. Without a RIA session
                // nothing is vetoed.
                if ((session.Mode & RiaSessionMode.AllowRevisionDelete) != 0)
                {
                    return LifecycleVeto.Veto;
                }
            }
			return LifecycleVeto.NoVeto;
		}

		#endregion

		#region Связанные сущности
		/// <summary>
		/// Получить идентификатор сущности ProjectGroup
		/// </summary>
		/// <returns>Идентификатор сущности ProjectGroup</returns>
		public virtual long? GetProjectGroupId()
		{
			// The return type is nullable but the field is a plain long, so the result is never
			// null; a missing relation shows as the stored value.
			return this._projectGroup;
		}

		/// <summary>
		/// Получить идентификатор сущности TransitionType
		/// </summary>
		/// <returns>Идентификатор сущности TransitionType</returns>
		public virtual long? GetTransitionTypeId()
		{
			return this._transitionType;
		}

		/// <summary>
		/// Ревизия сущности ProjectGroup.
		/// </summary>
		/// <returns>Ревизия сущности ProjectGroup.</returns>
		public virtual ProjectGroupRevision GetProjectGroup(IEntityRevisionCache entityRevisionCache)
		{
			// Same lookup as the ProjectGroup property, but the cache lets repeated resolutions
			// reuse earlier results.
			return RevisionQueryService.GetInverseRelationshipRevision<ProjectGroupRevision> (_session, "IElementRevision", "ProjectGroupRevision", "ProjectGroupId", "ProjectGroupRevisionPointId", this._projectGroup, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// Ревизия сущности TransitionType.
		/// </summary>
		/// <returns>Ревизия сущности TransitionType.</returns>
		public virtual ITransitionTypeRevision GetTransitionType(IEntityRevisionCache entityRevisionCache)
		{
			// Uses ContextRevisionPointId with the supplied cache.
			return RevisionQueryService.GetInverseRelationshipRevision<ITransitionTypeRevision> (_session, "IElementRevision", "ITransitionTypeRevision", "ITransitionTypeId", "ITransitionTypeRevisionPointId", this._transitionType, ContextRevisionPointId, entityRevisionCache);
		}
		#endregion


	}
}
