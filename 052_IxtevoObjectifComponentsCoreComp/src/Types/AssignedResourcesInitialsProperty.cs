namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Types
{
    using System.Collections.Generic;

    /// <summary>
    /// Represents a assigned resources initials property.
    /// </summary>
    public class AssignedResourcesInitialsProperty : IAssignedResourcesProperty
    {
        /// <summary>
        /// Gets or sets the initials.
        /// </summary>
        public IEnumerable<InitialsGridProperty> Initials { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the query dialog model service.
        /// </summary>
        /// <value>
        /// The query dialog model service.
        /// </value>
        public string QueryDialogModelServiceId { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the query dialog model service operation.
        /// </summary>
        /// <value>
        /// The query operation.
        /// </value>
        public string QueryDialogOperationId { get; set; }

        /// <summary>
        /// Gets or sets the context.
        /// </summary>
        /// <value>
        /// The context.
        /// </value>
        public string ContextId { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the save dialog model service.
        /// </summary>
        /// <value>
        /// The save dialog model service.
        /// </value>
        public string SaveDialogModelServiceId { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the save dialog model service operation.
        /// </summary>
        /// <value>
        /// The save operation.
        /// </value>
        public string SaveDialogOperationId { get; set; }
    }
}
