using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using System.Text;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates.Forms
{
    /// <summary>
    /// Tjekker om der for hierarkiet hvor elementet indgår findes forms med FormExecutionKind.Edit eller FormExecutionKind.None
    /// med samt den eller de angivne stereotyper hvortil der kan knyttes en form.
    /// </summary>
    public class AnyElementInHierarchyHasFormForEditOfElements : AnyElementInHierarchyHasEditElementPropertiesForm
    {
        /// <summary>
        /// Restricts the count to forms whose FormExecutionKind is CreateAndEdit or Edit.
        /// </summary>
        protected override void AppendFormConditions(StringBuilder queryBuilder)
        {
            AppendNotEqualFormExecutionKindCondition(queryBuilder,
                FormExecutionKind.CreateAndEdit,
                FormExecutionKind.Edit);
        }
    }
}
