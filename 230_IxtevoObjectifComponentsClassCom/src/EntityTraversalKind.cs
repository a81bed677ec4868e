namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    /// <summary>
    /// Query depths of the commands: Depth1 loads the element and its direct children.
    /// </summary>
    public static class EntityTraversalKind
    {
        public const int Depth1 = 1;
    }
}
