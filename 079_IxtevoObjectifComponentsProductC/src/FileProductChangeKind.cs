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
        /// <summary>
        /// A change that reaches the file only through another element; it does not make a compared file count as changed.
        /// </summary>
        IndirectChange   = 0x04,
    }
}
