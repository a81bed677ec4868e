using System;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductCommon
{
    /// <summary>
    /// Flags can be combined, such as Checksum | ModificationDate.
    /// </summary>
    [Flags]
    public enum FileProductChangeKind
    {
        None             = 0x00,
        Checksum         = 0x01,
        ModificationDate = 0x02,
    }
}
