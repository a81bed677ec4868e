using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Specialized entity revision type for <see cref="IAbstractDiagram" />.
    /// </summary>
    [RevisionedEntityType( typeof( IAbstractDiagram ) )]
    public class IAbstractDiagramRevision : IDiagramElementRevision
    {
        // Mapped properties

        /// <summary>
        /// The ID of the revision point in which this revision was created.
        /// </summary>
        public virtual long IAbstractDiagramRevisionPointId => _iAbstractDiagramRevisionPointId;

        /// <summary>
        /// The ID of the original <see cref="IAbstractDiagram"/> from which this revision was made.
        /// </summary>
        public virtual long IAbstractDiagramId => _iAbstractDiagramId;

        /// <summary>
        /// Set only by the mapping; exposed below through getters only.
        /// </summary>
        private long _iAbstractDiagramRevisionPointId;
        private long _iAbstractDiagramId;
        /// <summary>
        /// Stored routing strategy of the diagram at this revision point.
        /// </summary>
        private RoutingStrategy _routingStrategy;


        public virtual RoutingStrategy RoutingStrategy => _routingStrategy;

        private string _templateName;

        public virtual string TemplateName => _templateName;

        /// <summary>
        /// Holds RTF markup, not plain text, as the LargeTextFormat attribute marks.
        /// </summary>
        private string _diagramDescription;

        /// <summary>Descriptive Text as RTF for the diagram.</summary>
        [LargeTextFormat( "RTF" )]
        public virtual string DiagramDescription => _diagramDescription;
    }
}
