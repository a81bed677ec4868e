/*
 * Memo control validation combining mandatory checks with Validate, which reports errors through
 * its out parameter.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer
{
    public interface IFormMemoValidatingControl : IMandatoryModel, IValidatingControl
    {
        bool Validate(PropertySourceValueViewModel valueSource, out string validationError);
    }
}
