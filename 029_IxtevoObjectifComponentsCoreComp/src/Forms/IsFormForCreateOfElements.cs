using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates.Forms
{
    /// <summary>
    /// Tjekker om et form med FormExecutionKind.Create eller FormExecutionKind.None
    /// med samt den eller de angivne stereotyper hvortil der kan knyttes en form.
    /// </summary>
    public class IsFormForCreateOfElements : IsEditElementPropertiesForm
    {
        /// <summary>
        /// Excluding Edit leaves Create and None.
        /// </summary>
        protected override bool CheckAdditionalConditions(Form form)
        {
            return form.FormExecutionKind != FormExecutionKind.Edit; // it's either Create or None.
        }
    }
}
