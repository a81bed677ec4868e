/*
 * Flag set of the sources a control value may come from, combinable.
 */
using System;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer
{
    [Flags]
    public enum ValueSourceKind
    {
        None = 0,

        Manual = 1,

        Property = 2,

        Localization = 4,

        Condition = 8
    }
}
