/*
 * Enums for designer property groups, element reference kinds and preferred control kinds;
 * PropertyGroupKind values are powers of two without a Flags attribute.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer
{
    public enum PropertyGroupKind
    {
        Common = 0,

        Label = 1,

        Layout = 2,

        Display = 4,

        Dialog = 8,

        Miscellaneous = 16
    }

    public enum ElementReferenceKind
    {
        None = 0,
        QueryInstance = 1
    }

    public enum PreferedControlKind
    {
        None = 0,
        MultiLineTextBox = 1,
        LinkControl = 2
    }
}
