namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Types
{
    /// <summary>
    /// Represents an assigned ressources property.
    /// </summary>
    public class AssignedResourcesProperty : IAssignedResourcesProperty
    {
        /// <summary>
        /// Gets or sets the names.
        /// </summary>
        /// <value>
        /// The names.
        /// </value>
        public string Names { get; set; }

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
