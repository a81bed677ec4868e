/*
 * Flag set of toolbox groups; values start at 2, leaving 1 unused.
 */
using System;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer
{
    [Flags]
    public enum ToolboxGroupKind
    {
        Undefined = 0,

        Common = 2,

        Relationship = 4,

        Arrangement = 8,

        ObjectifTypeSpecific = 16
    }
}
