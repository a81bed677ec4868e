/*
 * Describes one grid column's settings: key, default value, optional width, read-only and UTC
 * flags, large-text format, and an enum type name with labels keyed by long values.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    public interface IGridColumn
    {
        string Key { get; }

        bool IsUtc { get; }

        object DefaultValue { get; }

        double? ColumnWidth { get; }

        string EnumTypeName { get; }

        Dictionary<long, string> EnumValues { get; }

        LargeTextFormat LargeTextFormat { get; }

        bool IsReadOnly { get; }
    }
}
