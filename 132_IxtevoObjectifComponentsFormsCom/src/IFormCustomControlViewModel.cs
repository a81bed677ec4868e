namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon
{
    /// <summary>
    /// Marks a form control view model that a form custom control initializer shows; the form's
    /// control factory registers only initializers whose view model type implements it.
    /// </summary>
    public interface IFormCustomControlViewModel
    {
    }
}
