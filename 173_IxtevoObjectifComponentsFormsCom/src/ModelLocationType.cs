namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    /// <summary>
    /// Where a view model is initialized from; its value is the depth passed to InitViewModel.
    /// </summary>
    public enum ModelLocationType
    {
        ViewModels
    }
}
