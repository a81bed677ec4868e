namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// Entity type ids of the block elements, as EntityId.EntityTypeId holds them.
    /// </summary>
    public static class BlockTypeCodes
    {
        public const string BlockDiagram = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram";
        public const string BlockInterface = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface";
        public const string BlockAggregation = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation";
        public const string ReferenceProperty = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty";
        public const string StandardPort = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort";
        public const string FlowPort = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort";
    }

    /// <summary>
    /// The diagram component's model service.
    /// </summary>
    public static class DiagramBaseTypeCodes
    {
        public const string DiagramService = "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";
    }

    /// <summary>
    /// Operations of the diagram service that no entity type owns.
    /// </summary>
    public static class VirtualOperationCodes
    {
        public const string InsertIntermediaryNodesAndEdges = "InsertIntermediaryNodesAndEdges";
    }

    /// <summary>
    /// Stereotype names of the block component's element kinds.
    /// </summary>
    public enum BlockStereotype
    {
        BlockValueType,
        QuantityKind
    }

    /// <summary>
    /// Collection names the package filters name.
    /// </summary>
    public static class Resource
    {
        public const string Packages = "Packages";
    }

    /// <summary>
    /// Query depths of the commands: Second loads the element and its direct children.
    /// </summary>
    public static class CommandMethods
    {
        public const int Second = 1;
    }

    /// <summary>
    /// Definition kinds of the child view models the node and dialog models build on the server;
    /// each is the query depth it is built with.
    /// </summary>
    public static class StandardPortPartNodeDefinitionKind
    {
        public const int None = 0;
    }

    public static class FlowPortPartNodeDefinitionKind
    {
        public const int None = 0;
    }

    public static class PortPartNodeDefinitionKind
    {
        public const int None = 0;
    }

    public static class InitialValuesDialogInitialValuePropertyDefinitionKind
    {
        public const int InitialValuePropertiesDefinition = 0;
    }
}
