namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Extensions
{
    /// <summary>
    /// Generic dynamic command extension to open a Form for creating an element.
    /// </summary>
    public class GenericOpenFormForCreateElementDynamicCommandExtension : OpenFormForCreateElementDynamicCommandExtensionBase
    {
        /// <summary>
        /// "*" makes this extension offer create-with-form for every element type that passes the
        /// base checks.
        /// </summary>
        public override string EntityType
        {
            get
            {
                return "*";
            }
        }
    }
}
