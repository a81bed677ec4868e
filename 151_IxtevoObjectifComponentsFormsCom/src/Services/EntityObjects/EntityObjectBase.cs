/*
 * Root of the forms-service wrappers. It keeps the wrapped entity or revision, its runtime type
 * and an EntityId obtained from EntityService, and derives a numeric Id from them. Equality and
 * hashing delegate to the wrapped instance, so two wrappers around the same object compare equal.
 */
#region Using Directives

using System;

using JetBrains.Annotations;

using log4net;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

using NHibernate.Classic;
#endregion

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects
{
    public class EntityObjectBase
    {
        #region Fields

        private static readonly ILog _logger = LogManager.GetLogger(typeof(EntityObjectBase));

        #endregion

        #region Constructors

        [CLSCompliant(false)]
        public EntityObjectBase([NotNull] RiaSession session, object entityOrRevision)
        {
            this.Instance = entityOrRevision;
            this.InstanceType = entityOrRevision.GetType();
            this.EntityId = EntityService.GetEntityId(session, this.Instance);

            // For revisions, Id is parsed from OriginalId, so a revision's Id is that of the
            // entity it belongs to. Both paths use long.Parse, which throws on a non-numeric id.
            RevisionEntityId revisionEntity = this.EntityId as RevisionEntityId;
            this.Id = revisionEntity != null ? long.Parse(revisionEntity.OriginalId) : long.Parse(this.EntityId.Id);
        }

        #endregion

        #region Public Properties

        public virtual bool IsRevision => this.Instance is IRevision;

        public EntityId EntityId { get; private set; }

        public object Instance { get; private set; }

        public long Id { get; private set; }

        public Type InstanceType { get; private set; }

        #endregion

        #region Convenience Methods

        /// <summary>
        /// Returns null here; element wrappers override it to give their element view.
        /// </summary>
        [CanBeNull]
        public virtual ElementObject ToElement()
        {
            return null;
        }

        public EntityId GetEntityId()
        {
            return this.EntityId;
        }

        #endregion

        #region Public Business Entity Overrides

        /// <summary>
        /// Wrappers of different subclasses around the same instance are also equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            EntityObjectBase entityObjectBase = obj as EntityObjectBase;

            return entityObjectBase != null && this.Instance.Equals(entityObjectBase.Instance);
        }

        public override int GetHashCode()
        {
            return this.Instance.GetHashCode();
        }

        #endregion
    }
}
