using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates.Forms
{
    /// <summary>
    /// Tjekker om et form med FormExecutionKind.Edit eller FormExecutionKind.None
    /// med samt den eller de angivne stereotyper hvortil der kan knyttes en form.
    /// </summary>
    public class IsFormForEditOfElements : IsEditElementPropertiesForm
    {
        /// <summary>
        /// Excluding Create leaves Edit and None.
        /// </summary>
        protected override bool CheckAdditionalConditions(Form form)
        {
            return form.FormExecutionKind != FormExecutionKind.Create; // it's either Edit or None.
        }
    }
}
