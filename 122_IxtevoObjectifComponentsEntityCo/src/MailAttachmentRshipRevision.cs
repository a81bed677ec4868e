#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;


    /// <summary>
    ///   <para>
    /// Captures one point in the version history of a 
    /// specific instance of <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.MailAttachmentRship"/>.
    /// </para>
    /// </summary>
    [RevisionedEntityType(typeof(MailAttachmentRship))]
    public partial class MailAttachmentRshipRevision : IDependsRelationshipRevision

    {
        /// <summary>
        ///   <para>Backing field for the MailAttachmentRshipRevisionPointId property.</para>
        /// </summary>
        private long _mailAttachmentRshipRevisionPointId;
        /// <summary>
        ///   <para>Backing field for the MailAttachmentRshipId property.</para>
        /// </summary>
        private long _mailAttachmentRshipId;


        /// <summary>
        ///   <para>Gets the 'MailAttachmentRshipRevisionPointId' value for this <see cref = "MailAttachmentRshipRevision"/> object.</para>
        /// </summary>
        public virtual long MailAttachmentRshipRevisionPointId
        {
            get { return this._mailAttachmentRshipRevisionPointId; }
        }

        /// <summary>
        ///   <para>Gets the 'MailAttachmentRshipId' value for this <see cref = "MailAttachmentRshipRevision"/> object.</para>
        /// </summary>
        public virtual long MailAttachmentRshipId
        {
            get { return this._mailAttachmentRshipId; }
        }

        /// <summary>
        ///   <para>Gets the value of the <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.MailAttachmentRship.ParentMail"/>
        /// relationship having this MailAttachmentRship element as its Owner captured
        /// for this MailAttachmentRshipRevision's
        /// <see cref="Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision.ContextRevisionPointId"/>
        /// .
        /// </para>
        /// </summary>
        [Subsets( typeof( IElementRevision ), "Owner" )]
        public virtual MailRevision ParentMail
        {
            get
            {
                // The owner key of this relationship snapshot is resolved to the mail revision in
                // effect at ContextRevisionPointId. Unlike the collections on MailRevision,
                // nothing here sets a context on the result or filters deleted revisions.
                var mailAttachmentRshipRevisions = RevisionQueryService.GetInverseMappingRelationshipRevision<MailRevision>( _session, "MailRevision", "MailId", "MailRevisionPointId", this._owner, ContextRevisionPointId );

                return mailAttachmentRshipRevisions;
            }
        }

        /// <summary>
        ///   <para>Gets the <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.MailAttachmentRship.ParentMail"/>
        /// relationship having this MailAttachmentRship element as its Owner captured
        /// with specific revision point id.
        /// </para>
        /// </summary>
        public virtual MailRevision GetParentMail( long contextRevisionPointId )
        {
            // This gives the same owner lookup, pinned to the point passed in instead of this
            // object's context.
            var mailAttachmentRshipRevisions = RevisionQueryService.GetInverseMappingRelationshipRevision<MailRevision>( _session, "MailRevision", "MailId", "MailRevisionPointId", this._owner, contextRevisionPointId );

            return mailAttachmentRshipRevisions;
        }

        /// <summary>
        ///   <para>Gets the value of the <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.MailAttachmentRship.Mail"/>
        /// relationship having this MailAttachmentRship element as its Client Element captured
        /// for this MailAttachmentRshipRevision's
        /// <see cref="Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision.ContextRevisionPointId"/>
        /// .
        /// </para>
        /// </summary>
        [Subsets( typeof( IDependsRelationshipRevision ), "ClientElement" )]
        public virtual MailRevision Mail
        {
            get
            {
                // The client element key is resolved the same way; for a mail attachment
                // relationship, both Owner and ClientElement point at MailRevision rows.
                var mailAttachmentRshipRevisions = RevisionQueryService.GetInverseMappingRelationshipRevision<MailRevision>( _session, "MailRevision", "MailId", "MailRevisionPointId", this._clientElement, ContextRevisionPointId );

                return mailAttachmentRshipRevisions;
            }
        }

        /// <summary>
        ///   <para>Gets the <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.MailAttachmentRship.Mail"/>
        /// relationship having this MailAttachmentRship element as its Client Element captured
        /// with specific revision point id.
        /// </para>
        /// </summary>
        public virtual MailRevision GetMail( long contextRevisionPointId )
        {
            // The ClientElement lookup runs at the point passed in.
            var mailAttachmentRshipRevisions = RevisionQueryService.GetInverseMappingRelationshipRevision<MailRevision>( _session, "MailRevision", "MailId", "MailRevisionPointId", this._clientElement, contextRevisionPointId );

            return mailAttachmentRshipRevisions;
        }

        /// <summary>
        ///   <para>Gets the value of the <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.MailAttachmentRship.FileProduct"/>
        /// relationship having this MailAttachmentRship element as its Server Element captured
        /// for this MailAttachmentRshipRevision's
        /// <see cref="Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision.ContextRevisionPointId"/>
        /// .
        /// </para>
        /// </summary>
        [Subsets( typeof( IDependsRelationshipRevision ), "ServerElement" )]
        public virtual FileProductRevision FileProduct
        {
            get
            {
                // The server element is the attached file, looked up among FileProductRevision
                // rows at ContextRevisionPointId.
                var mailAttachmentRshipRevisions = RevisionQueryService.GetInverseMappingRelationshipRevision<FileProductRevision>( _session, "FileProductRevision", "FileProductId", "FileProductRevisionPointId", this._serverElement, ContextRevisionPointId );

                return mailAttachmentRshipRevisions;
            }
        }

        /// <summary>
        ///   <para>Gets the <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.MailAttachmentRship.FileProduct"/>
        /// relationship having this MailAttachmentRship element as its Server Element captured
        /// with specific revision point id.
        /// </para>
        /// </summary>
        public virtual FileProductRevision GetFileProduct( long contextRevisionPointId )
        {
            // The FileProduct lookup runs at the point passed in.
            var mailAttachmentRshipRevisions = RevisionQueryService.GetInverseMappingRelationshipRevision<FileProductRevision>( _session, "FileProductRevision", "FileProductId", "FileProductRevisionPointId", this._serverElement, contextRevisionPointId );

            return mailAttachmentRshipRevisions;
        }
    }
}

#pragma warning restore 1591
