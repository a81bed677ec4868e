/*
 * Reads, for one revision of a mailbox, the related mailbox and mail revisions as they stood at a
 * chosen revision point. Each relation comes as a property that uses the instance's
 * ContextRevisionPointId and as a Get method that takes the point as an argument. Child lists come
 * from RevisionQueryService by owner, keyed on _mailboxId. Delete-kind revisions are dropped, and
 * each child returned is stamped with the same context point, so navigating from it stays at that
 * moment. ParentMailbox and Project are looked up from _owner through the same service.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	[RevisionedEntityType(typeof(Mailbox))]
	public partial class MailboxRevision : IElementRevision
    {
        #region MailboxRevision Id
        /// <summary>
        /// Key of this revision row; it has no setter and is exposed read-only.
        /// </summary>
        private long _mailboxRevisionPointId;

        public virtual long MailboxRevisionPointId
        {
            get { return _mailboxRevisionPointId; }
        }
        #endregion MailboxRevision Id

        #region MailboxRevision Owner Foreign Key
        /// <summary>
        /// Id of the Mailbox entity this revision belongs to; child queries use it as the owner
        /// value to match.
        /// </summary>
        private long _mailboxId;

        public virtual long MailboxId
        {
            get { return _mailboxId; }
        }
        #endregion MailboxRevision Owner Foreign Key

        #region MailboxRevision Mailboxes Subset
		[SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<MailboxRevision> Mailboxes
        {
            get
            {
                // The Owner column of MailboxRevision rows is matched against _mailboxId, as of
                // ContextRevisionPointId.
                var revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<MailboxRevision>(
                    _session, "MailboxRevision", "MailboxId", "MailboxRevisionPointId", "Owner", _mailboxId, ContextRevisionPointId);

                IList<MailboxRevision> notDeletedRevisions = new List<MailboxRevision>();
                // A child whose latest revision at this point is a Delete is filtered out, so
                // removed child mailboxes do not appear.
                foreach (var revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
                    // Each child is given this instance's context point, so reading its own
                    // Mailboxes or Mails resolves at the same moment rather than at whatever point
                    // it held before.
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    notDeletedRevisions.Add(revision);
                }

                // Returns a read-only wrapper, so callers cannot add or remove children; an empty
                // list is returned when nothing matches.
                return new ReadOnlyCollection<MailboxRevision>(notDeletedRevisions);
            }
        }

        /// <summary>
        /// Same as Mailboxes, but it queries at the given point and stamps that point on each
        /// child. This instance's ContextRevisionPointId is left unchanged.
        /// </summary>
        public virtual ReadOnlyCollection<MailboxRevision> GetMailboxes(long contextRevisionPointId)
        {
            var revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<MailboxRevision>(
                _session, "MailboxRevision", "MailboxId", "MailboxRevisionPointId", "Owner", _mailboxId, contextRevisionPointId);

            IList<MailboxRevision> notDeletedRevisions = new List<MailboxRevision>();
            foreach (var revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                revision.ContextRevisionPointId = contextRevisionPointId;
                notDeletedRevisions.Add(revision);
            }

            return new ReadOnlyCollection<MailboxRevision>(notDeletedRevisions);
        }

        #endregion MailboxRevision Mailboxes Subset

        #region MailboxRevision Mails Subset
		[SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<MailRevision> Mails
        {
            get
            {
                // Same owner query as Mailboxes, but against MailRevision rows, still matched on
                // _mailboxId.
                var revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<MailRevision>(
                    _session, "MailRevision", "MailId", "MailRevisionPointId", "Owner", _mailboxId, ContextRevisionPointId);

                IList<MailRevision> notDeletedRevisions = new List<MailRevision>();
                foreach (var revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    notDeletedRevisions.Add(revision);
                }

                return new ReadOnlyCollection<MailRevision>(notDeletedRevisions);
            }
        }

        /// <summary>
        /// Like Mails, but at the given point; each returned mail revision carries
        /// contextRevisionPointId afterwards.
        /// </summary>
        public virtual ReadOnlyCollection<MailRevision> GetMails(long contextRevisionPointId)
        {
            var revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<MailRevision>(
                _session, "MailRevision", "MailId", "MailRevisionPointId", "Owner", _mailboxId, contextRevisionPointId);

            IList<MailRevision> notDeletedRevisions = new List<MailRevision>();
            foreach (var revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                revision.ContextRevisionPointId = contextRevisionPointId;
                notDeletedRevisions.Add(revision);
            }

            return new ReadOnlyCollection<MailRevision>(notDeletedRevisions);
        }

        #endregion MailboxRevision Mails Subset

        #region MailboxRevision ParentMailbox Association
		[SubsetsAttribute(typeof(IElementRevision), "Owner")]
        public virtual MailboxRevision ParentMailbox
        {
            get
            {
                // Resolves _owner against MailboxRevision at the context point. Unlike the child
                // lists, no Delete filter is applied and no context point is set on the result.
                return RevisionQueryService.GetInverseMappingRelationshipRevision<MailboxRevision>(
                    _session, "MailboxRevision", "MailboxId", "MailboxRevisionPointId", _owner, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Same lookup as ParentMailbox, but at the given revision point.
        /// </summary>
        public virtual MailboxRevision GetParentMailbox(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<MailboxRevision>(
                _session, "MailboxRevision", "MailboxId", "MailboxRevisionPointId", _owner, contextRevisionPointId);
        }

        #endregion MailboxRevision ParentMailbox Association

        #region MailboxRevision Project Association
		[SubsetsAttribute(typeof(IElementRevision), "Owner")]
        public virtual ProjectRevision Project
        {
            get
            {
                // Uses the same _owner value as ParentMailbox, but looks it up among
                // ProjectRevision rows.
                return RevisionQueryService.GetInverseMappingRelationshipRevision<ProjectRevision>(
                    _session, "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _owner, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Same lookup as Project, but at the given revision point.
        /// </summary>
        public virtual ProjectRevision GetProject(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<ProjectRevision>(
                _session, "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _owner, contextRevisionPointId);
        }

        #endregion MailboxRevision Project Association
    }
}
