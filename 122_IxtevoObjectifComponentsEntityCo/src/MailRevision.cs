#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using System.Collections.ObjectModel;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;


    /// <summary>
    ///   <para>
    /// Captures one point in the version history of a 
    /// specific instance of <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Mail"/>.
    /// </para>
    /// </summary>
    [RevisionedEntityType(typeof(Mail))]
    public partial class MailRevision : IElementRevision
    {
        /// <summary>
        ///   <para>Backing field for the MailRevisionPointId property.</para>
        /// </summary>
        private long _mailRevisionPointId;
        /// <summary>
        ///   <para>Backing field for the MailId property.</para>
        /// </summary>
        private long _mailId;
        /// <summary>
        ///   <para>Backing field for the Subject property.</para>
        /// </summary>
        private System.String _subject;
        /// <summary>
        ///   <para>Backing field for the Body property.</para>
        /// </summary>
        private System.String _body;
        /// <summary>
        ///   <para>Backing field for the To property.</para>
        /// </summary>
        private System.String _to;
        /// <summary>
        ///   <para>Backing field for the CC property.</para>
        /// </summary>
        private System.String _cC;
        /// <summary>
        ///   <para>Backing field for the Bcc property.</para>
        /// </summary>
        private System.String _bcc;
        /// <summary>
        ///   <para>Backing field for the From property.</para>
        /// </summary>
        private System.String _from;
        /// <summary>
        ///   <para>Backing field for the Priority property.</para>
        /// </summary>
        private MailPriority _mailPriority;
        /// <summary>
        ///   <para>Backing field for the ReceiveDateTime property.</para>
        /// </summary>
        private System.DateTime? _receiveDateTime;
        /// <summary>
        ///   <para>Backing field for the ThreadTopic property.</para>
        /// </summary>
        private System.String _threadTopic;
        /// <summary>
        ///   <para>Backing field for the MessageId property.</para>
        /// </summary>
        private System.String _messageId;
        /// <summary>
        ///   <para>Backing field for the Seen property.</para>
        /// </summary>
        private System.Boolean _seen;
        /// <summary>
        ///   <para>Backing field for the ReceiveProtocol property.</para>
        /// </summary>
        private MailReceiveProtocolKind _mailReceiveProtocol;

        /// <summary>
        ///   <para>Gets the 'MailRevisionPointId' value for this <see cref = "MailRevision"/> object.</para>
        /// </summary>
        public virtual long MailRevisionPointId
        {
            get { return this._mailRevisionPointId; }
        }

        /// <summary>
        ///   <para>Gets the 'MailId' value for this <see cref = "MailRevision"/> object.</para>
        /// </summary>
        public virtual long MailId
        {
            get { return this._mailId; }
        }

        /// <summary>
        ///   <para>Gets the plain-text value of this MailRevision's <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.Subject"/>
        /// property.
        /// </para>
        /// </summary>
        public virtual System.String Subject
        {
            get { return this._subject; }
        }

        /// <summary>
        ///   <para>Gets the 'Body' value for this <see cref = "MailRevision"/> object.</para>
        /// </summary>
        [LargeTextFormat("RTF")]
        public virtual System.String Body
        {
            get { return this._body; }
        }

        /// <summary>
        ///   <para>Gets the 'To' value for this <see cref = "MailRevision"/> object.</para>
        /// </summary>
        public virtual System.String To
        {
            get { return this._to; }
        }

        /// <summary>
        ///   <para>Gets the 'CC' value for this <see cref = "MailRevision"/> object.</para>
        /// </summary>
        public virtual System.String CC
        {
            get { return this._cC; }
        }

        /// <summary>
        ///   <para>Gets the 'Bcc' value for this <see cref = "MailRevision"/> object.</para>
        /// </summary>
        public virtual System.String Bcc
        {
            get { return this._bcc; }
        }

        /// <summary>
        ///   <para>Gets the 'From' value for this <see cref = "MailRevision"/> object.</para>
        /// </summary>
        public virtual System.String From
        {
            get { return this._from; }
        }

        /// <summary>
        ///   <para>Gets the 'Priority' value for this <see cref = "MailRevision"/> object.</para>
        /// </summary>
        public virtual MailPriority MailPriority
        {
            get { return this._mailPriority; }
        }

        /// <summary>
        ///   <para>Gets the value(s) of
        /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MailAttachmentRships"/>
        ///  relationship(s) having this Mail element as their Owner
        /// captured for this MailRevision's
        /// <see cref="Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision.ContextRevisionPointId"/>
        /// .
        /// </para>
        /// <para>for more than one return values, use GetChildMailAttachmentRships() method </para>
        /// </summary>
        [Subsets( typeof( IElementRevision ), "OwnedElements" )]
        public virtual ReadOnlyCollection<MailAttachmentRshipRevision> ChildMailAttachmentRships
        {
            get
            {
                // The query asks for the relationship revisions whose Owner is this mail as of
                // ContextRevisionPointId, so the answer follows the context point and not this
                // snapshot's own MailRevisionPointId.
                var mailAttachmentRshipRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<MailAttachmentRshipRevision>( _session, "MailAttachmentRshipRevision", "MailAttachmentRshipId", "MailAttachmentRshipRevisionPointId", "Owner", _mailId, ContextRevisionPointId );
                IList<MailAttachmentRshipRevision> nonDeletedMailAttachmentRshipRevisions = new List<MailAttachmentRshipRevision>();
                // Revisions whose RevisionKind is Delete are dropped, so a relationship removed at
                // or before the context point does not show up as a child; if every match is a
                // delete, the result is an empty collection, not null.
                foreach ( var revision in mailAttachmentRshipRevisions.Where( q => { return q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete; } ) )
                {
                    // Each returned revision is stamped with this mail's context point, so walking
                    // on from it (for example to its FileProduct) resolves against the same point
                    // in history. This changes objects returned by the query service, so any
                    // caller that already holds them sees the new context too.
                    revision.ContextRevisionPointId = this.ContextRevisionPointId;
                    nonDeletedMailAttachmentRshipRevisions.Add( revision );
                }
                // The wrapper stops callers from adding or removing items; it wraps a list made
                // fresh on every call, so two reads of the property give separate collections.
                return new ReadOnlyCollection<MailAttachmentRshipRevision>( nonDeletedMailAttachmentRshipRevisions );
                
            }
        }

        /// <summary>
        ///   <para>Gets the <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MailAttachmentRship"/>
        ///  relationship(s) having this Mail element as their Owner captured
        /// with specific revision point id.
        /// </para>
        /// <paraparam name="contextRevisionPointId">optional</paraparam>
        /// </summary>
        public virtual ReadOnlyCollection<MailAttachmentRshipRevision> GetChildMailAttachmentRships( long contextRevisionPointId )
        {
            // This is the same query as ChildMailAttachmentRships, but it resolves at the point
            // passed in and ignores ContextRevisionPointId.
            var mailAttachmentRshipRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<MailAttachmentRshipRevision>( _session, "MailAttachmentRshipRevision", "MailAttachmentRshipId", "MailAttachmentRshipRevisionPointId", "Owner", _mailId, contextRevisionPointId );
            IList<MailAttachmentRshipRevision> nonDeletedMailAttachmentRshipRevisions = new List<MailAttachmentRshipRevision>();
            foreach ( var revision in mailAttachmentRshipRevisions.Where( q => { return q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete; } ) )
            {
                // The revisions are stamped with the point passed in, not with this object's own
                // context, so later navigation from them stays at that point.
                revision.ContextRevisionPointId = contextRevisionPointId;
                nonDeletedMailAttachmentRshipRevisions.Add( revision );
            }
            return new ReadOnlyCollection<MailAttachmentRshipRevision>( nonDeletedMailAttachmentRshipRevisions );
            
        }

        /// <summary>
        ///   <para>Gets the value of the <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.Mailbox"/>
        /// relationship having this Mail element as its Owner captured
        /// for this MailRevision's
        /// <see cref="Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision.ContextRevisionPointId"/>
        /// .
        /// </para>
        /// </summary>
        [Subsets( typeof( IElementRevision ), "Owner" )]
        public virtual MailboxRevision Mailbox
        {
            get
            {
                
                // The owner key held by this snapshot is resolved to the mailbox revision in
                // effect at ContextRevisionPointId; no filter on RevisionKind is applied here,
                // unlike the collection properties.
                return RevisionQueryService.GetInverseMappingRelationshipRevision<MailboxRevision>( _session, "MailboxRevision", "MailboxId", "MailboxRevisionPointId", this._owner, ContextRevisionPointId );
            }
        }

        /// <summary>
        ///   <para>Gets the <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.Mailbox"/>
        /// relationship having this Mail element as its Owner captured
        /// with specific revision point id.
        /// </para>
        /// </summary>
        public virtual MailboxRevision GetMailbox( long contextRevisionPointId )
        {
            
            // This gives the same lookup as Mailbox at the point passed in.
            return RevisionQueryService.GetInverseMappingRelationshipRevision<MailboxRevision>( _session, "MailboxRevision", "MailboxId", "MailboxRevisionPointId", this._owner, contextRevisionPointId );
        }

        /// <summary>
        ///   <para>Gets the value(s) of
        /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MailAttachmentRships"/>
        ///  relationship(s) having this Mail element as their Client Element
        /// captured for this MailRevision's
        /// <see cref="Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision.ContextRevisionPointId"/>
        /// .
        /// </para>
        /// <para>for more than one return values, use GetMailAttachmentRships() method </para>
        /// </summary>
        [Subsets( typeof( IElementRevision ), "Servers" )]
        public virtual ReadOnlyCollection<MailAttachmentRshipRevision> MailAttachmentRships
        {
            get
            {
                // This differs from ChildMailAttachmentRships only in the role used: relationships
                // are matched where this mail is the ClientElement instead of the Owner.
                var mailAttachmentRshipRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<MailAttachmentRshipRevision>( _session, "MailAttachmentRshipRevision", "MailAttachmentRshipId", "MailAttachmentRshipRevisionPointId", "ClientElement", _mailId, ContextRevisionPointId );
                IList<MailAttachmentRshipRevision> nonDeletedMailAttachmentRshipRevisions = new List<MailAttachmentRshipRevision>();
                // Deleted relationship revisions are left out, as they are for owned children.
                foreach ( var revision in mailAttachmentRshipRevisions.Where( q => { return q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete; } ) )
                {
                    // The context point is passed on so that the relationships found can be
                    // navigated at the same moment in history.
                    revision.ContextRevisionPointId = this.ContextRevisionPointId;
                    nonDeletedMailAttachmentRshipRevisions.Add( revision );
                }
                return new ReadOnlyCollection<MailAttachmentRshipRevision>( nonDeletedMailAttachmentRshipRevisions );
                
            }
        }

        /// <summary>
        ///   <para>Gets the <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MailAttachmentRship"/>
        ///  relationship(s) having this Mail element as their Client Element captured
        /// with specific revision point id.
        /// </para>
        /// <paraparam name="contextRevisionPointId">optional</paraparam>
        /// </summary>
        public virtual ReadOnlyCollection<MailAttachmentRshipRevision> GetMailAttachmentRships( long contextRevisionPointId )
        {
            // This runs the ClientElement query at the point passed in instead of this object's
            // context.
            var mailAttachmentRshipRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<MailAttachmentRshipRevision>( _session, "MailAttachmentRshipRevision", "MailAttachmentRshipId", "MailAttachmentRshipRevisionPointId", "ClientElement", _mailId, contextRevisionPointId );
            IList<MailAttachmentRshipRevision> nonDeletedMailAttachmentRshipRevisions = new List<MailAttachmentRshipRevision>();
            foreach ( var revision in mailAttachmentRshipRevisions.Where( q => { return q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete; } ) )
            {
                // The returned revisions take the point passed in as their context.
                revision.ContextRevisionPointId = contextRevisionPointId;
                nonDeletedMailAttachmentRshipRevisions.Add( revision );
            }
            return new ReadOnlyCollection<MailAttachmentRshipRevision>( nonDeletedMailAttachmentRshipRevisions );
            
        }

        /// <summary>
        ///   <para>Gets the 'ReceiveDateTime' value for this <see cref = "MailRevision"/> object.</para>
        /// </summary>
        public virtual System.DateTime? ReceiveDateTime
        {
            get { return this._receiveDateTime; }
        }

        /// <summary>
        ///   <para>Gets the plain-text value of this MailRevision's <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ThreadTopic"/>
        /// property.
        /// </para>
        /// </summary>
        public virtual System.String ThreadTopic
        {
            get { return this._threadTopic; }
        }

        /// <summary>
        ///   <para>Gets the 'MessageId' value for this <see cref = "MailRevision"/> object.</para>
        /// </summary>
        public virtual System.String MessageId
        {
            get { return this._messageId; }
        }

        /// <summary>
        ///   <para>Gets the 'Seen' value for this <see cref = "MailRevision"/> object.</para>
        /// </summary>
        public virtual System.Boolean Seen
        {
            get { return this._seen; }
        }

        /// <summary>
        ///   <para>Gets the 'ReceiveProtocol' value for this <see cref = "MailRevision"/> object.</para>
        /// </summary>
        public virtual MailReceiveProtocolKind MailReceiveProtocol
        {
            get { return this._mailReceiveProtocol; }
        }
    }
}

#pragma warning restore 1591
