namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Extensions
{
    /// <summary>
    /// Generic dynamic command extension to open a Form.
    /// </summary>
    public class GenericOpenFormDynamicCommandExtension : OpenFormDynamicCommandExtensionBase
    {
        /// <summary>
        /// "*" matches every element type the base class accepts.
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
