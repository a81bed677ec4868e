/*
 * Flag set of contexts where a form control is available; All is both.
 */
using System;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;

[Flags]
public enum FormControlContextAvailabilityKind
{
    Undefined = 0,

    Project = 1,

    Organization = 2,

    All = Project + Organization
}
