using System;

namespace Ixtevo.RiaFramework.RiaEntityAttributes
{
    /// <summary>
    /// Which properties an entity's box shows in the model diagram.
    /// </summary>
    public enum PropertyShowOptions
    {
        Yes,
        AtTop,
        RolesAndExplicitlyVisible
    }

    /// <summary>
    /// Places an entity in the model diagram (position, colour, shown properties) or, on an
    /// association end, says whether the association type and direction are drawn.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class RiaDiagramAttribute : Attribute
    {
        public int PositionX { get; set; }
        public int PositionY { get; set; }
        public int ColorAlpha { get; set; }
        public int ColorR { get; set; }
        public int ColorG { get; set; }
        public int ColorB { get; set; }
        public PropertyShowOptions ShowProperties { get; set; }
        public bool ShowAssociationType { get; set; }
        public bool ShowDirection { get; set; }
    }
}
