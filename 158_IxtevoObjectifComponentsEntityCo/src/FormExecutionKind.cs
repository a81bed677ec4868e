/*
 * Ways a form is run, such as create, edit, read-only, inline or script; CreateAndEdit is 0, the
 * default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum FormExecutionKind
    {
        CreateAndEdit,
        Create,
        Edit,
        Readonly,
        NotConfigurable,
        Inline,
        MicroClient,
        UseFormExecutionKindFlagOfClient,
        Navigate,
        Script
    }
}
