/*
 * An IComparer that also exposes a read-only string array, Properties.
 */
using System.Collections;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    interface IViewModelComparer : IComparer
    {
        string[] Properties { get; }
    }
}
