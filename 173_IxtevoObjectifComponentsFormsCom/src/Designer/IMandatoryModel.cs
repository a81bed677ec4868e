/*
 * Contract for a model whose property may be mandatory, giving its name, error texts and a check
 * against a value source.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer
{
    public interface IMandatoryModel
    {
        bool IsMandatory { get; }

        string ValidationError { get; }
        string ValidationErrorFallback { get; }

        string MandatoryPropertyName { get; }

        bool ValidateMandatoryProperty(PropertySourceValueViewModel valueSource);
    }
}
