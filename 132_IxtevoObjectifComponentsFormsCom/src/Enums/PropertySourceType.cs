/*
 * Five property source kinds numbered 0 to 4; ViewModelProperty is the default.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums
{
    public enum PropertySourceType
    {
        ViewModelProperty,

        Property,

        Localization,

        CalculatedColumn,

        Condition
    }
}
