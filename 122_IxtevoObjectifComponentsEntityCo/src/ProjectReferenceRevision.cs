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
    /// specific instance of <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectReference"/>.
    /// </para>
    /// </summary>
    [RevisionedEntityType(typeof(ProjectReference))]
    public partial class ProjectReferenceRevision : IDependsRelationshipRevision

    {
        /// <summary>
        ///   <para>Backing field for the ProjectReferenceRevisionPointId property.</para>
        /// </summary>
        private long _projectReferenceRevisionPointId;
        /// <summary>
        ///   <para>Backing field for the ProjectReferenceId property.</para>
        /// </summary>
        private long _projectReferenceId;


        /// <summary>
        ///   <para>Gets the 'ProjectReferenceRevisionPointId' value for this <see cref = "ProjectReferenceRevision"/> object.</para>
        /// </summary>
        public virtual long ProjectReferenceRevisionPointId
        {
            get { return this._projectReferenceRevisionPointId; }
        }

        /// <summary>
        ///   <para>Gets the 'ProjectReferenceId' value for this <see cref = "ProjectReferenceRevision"/> object.</para>
        /// </summary>
        public virtual long ProjectReferenceId
        {
            get { return this._projectReferenceId; }
        }

        /// <summary>
        ///   <para>Gets the value of the <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectReference.ParentReferringProject"/>
        /// relationship having this ProjectReference element as its Owner captured
        /// for this ProjectReferenceRevision's
        /// <see cref="Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision.ContextRevisionPointId"/>
        /// .
        /// </para>
        /// </summary>
        [Subsets( typeof( IElementRevision ), "Owner" )]
        public virtual ProjectRevision ParentReferringProject
        {
            get
            {
                // The owning project is resolved at ContextRevisionPointId from this snapshot's
                // owner key; no context is stamped on the result and no filter on deletion is
                // applied.
                var projectReferenceRevisions = RevisionQueryService.GetInverseMappingRelationshipRevision<ProjectRevision>( _session, "ProjectRevision", "ProjectId", "ProjectRevisionPointId", this._owner, ContextRevisionPointId );

                return projectReferenceRevisions;
            }
        }

        /// <summary>
        ///   <para>Gets the <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectReference.ParentReferringProject"/>
        /// relationship having this ProjectReference element as its Owner captured
        /// with specific revision point id.
        /// </para>
        /// </summary>
        public virtual ProjectRevision GetParentReferringProject( long contextRevisionPointId )
        {
            // The owner lookup runs at the point passed in, not at ContextRevisionPointId.
            var projectReferenceRevisions = RevisionQueryService.GetInverseMappingRelationshipRevision<ProjectRevision>( _session, "ProjectRevision", "ProjectId", "ProjectRevisionPointId", this._owner, contextRevisionPointId );

            return projectReferenceRevisions;
        }

        /// <summary>
        ///   <para>Gets the value of the <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectReference.ReferringProject"/>
        /// relationship having this ProjectReference element as its Client Element captured
        /// for this ProjectReferenceRevision's
        /// <see cref="Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision.ContextRevisionPointId"/>
        /// .
        /// </para>
        /// </summary>
        [Subsets( typeof( IDependsRelationshipRevision ), "ClientElement" )]
        public virtual ProjectRevision ReferringProject
        {
            get
            {
                // The client element is also a ProjectRevision; a reference links two projects, so
                // Owner, ClientElement and ServerElement all resolve against the same table.
                var projectReferenceRevisions = RevisionQueryService.GetInverseMappingRelationshipRevision<ProjectRevision>( _session, "ProjectRevision", "ProjectId", "ProjectRevisionPointId", this._clientElement, ContextRevisionPointId );

                return projectReferenceRevisions;
            }
        }

        /// <summary>
        ///   <para>Gets the <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectReference.ReferringProject"/>
        /// relationship having this ProjectReference element as its Client Element captured
        /// with specific revision point id.
        /// </para>
        /// </summary>
        public virtual ProjectRevision GetReferringProject( long contextRevisionPointId )
        {
            // The ClientElement lookup is pinned to the point passed in.
            var projectReferenceRevisions = RevisionQueryService.GetInverseMappingRelationshipRevision<ProjectRevision>( _session, "ProjectRevision", "ProjectId", "ProjectRevisionPointId", this._clientElement, contextRevisionPointId );

            return projectReferenceRevisions;
        }

        /// <summary>
        ///   <para>Gets the value of the <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectReference.ReferencedProject"/>
        /// relationship having this ProjectReference element as its Server Element captured
        /// for this ProjectReferenceRevision's
        /// <see cref="Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision.ContextRevisionPointId"/>
        /// .
        /// </para>
        /// </summary>
        [Subsets( typeof( IDependsRelationshipRevision ), "ServerElement" )]
        public virtual ProjectRevision ReferencedProject
        {
            get
            {
                // The server element is the referenced project, resolved at
                // ContextRevisionPointId.
                var projectReferenceRevisions = RevisionQueryService.GetInverseMappingRelationshipRevision<ProjectRevision>( _session, "ProjectRevision", "ProjectId", "ProjectRevisionPointId", this._serverElement, ContextRevisionPointId );

                return projectReferenceRevisions;
            }
        }

        /// <summary>
        ///   <para>Gets the <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectReference.ReferencedProject"/>
        /// relationship having this ProjectReference element as its Server Element captured
        /// with specific revision point id.
        /// </para>
        /// </summary>
        public virtual ProjectRevision GetReferencedProject( long contextRevisionPointId )
        {
            // The ServerElement lookup runs at the point passed in.
            var projectReferenceRevisions = RevisionQueryService.GetInverseMappingRelationshipRevision<ProjectRevision>( _session, "ProjectRevision", "ProjectId", "ProjectRevisionPointId", this._serverElement, contextRevisionPointId );

            return projectReferenceRevisions;
        }
    }
}

#pragma warning restore 1591
