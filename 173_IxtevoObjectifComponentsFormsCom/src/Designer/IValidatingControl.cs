/*
 * Validates a property value from a value source, returning the error through the out parameter.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer
{
    public interface IValidatingControl
    {
        bool ValidateProperty(PropertySourceValueViewModel valueSource, out string validationError);
    }
}
