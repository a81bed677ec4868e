using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates.Forms
{
    /// <summary>
    /// Tjekker om elementer er form med UsageKind=EditElementProperties med samt den eller de angivne
    /// stereotyper hvortil der kan knyttes en form
    /// </summary>
    [PredicateConfiguration(isGlobal: true)]
    public class IsEditElementPropertiesForm : PredicateBase<Form>
    {
        /// <summary>
        /// Checks one form in memory against the same rules the hierarchy predicates express in
        /// SQL.
        /// </summary>
        public override bool Invoke(RiaSession session, Form form, string propertyName, string? param)
        {
            if (form == null)
            {
                throw new ArgumentNullException(nameof(form));
            }

            if (form.UsageKind != FormUsageKind.EditElementProperties)
            {
                return false;
            }

            if (!VerifyContextStereoTypeHasNameCondition(session, form, param))
            {
                return false;
            }

            // Subclasses add the execution-kind check here. The base class accepts every kind.
            return CheckAdditionalConditions(form);
        }

        /// <summary>
        /// Verificerer eventuelle yderligere betingelser, der er indbygget i konkrete type forms.
        /// </summary>
        /// <param name="form">form-entiteten som undersøges</param>
        /// <returns>true/false alt efter egenskaben eksisterer.</returns>
        protected virtual bool CheckAdditionalConditions(Form form)
        {
            return true;
        }

        private bool VerifyContextStereoTypeHasNameCondition(RiaSession session, Form form, string param)
        {
            // The names are pipe-separated, and an empty parameter accepts every stereotype.
            var acceptedStereoTypeNames = param.SplitValueWithPipe(StringSplitOptions.RemoveEmptyEntries);

            if (acceptedStereoTypeNames.Length == 0)
            {
                return true;
            }

            // The comparison is exact. It reads ContextStereoType.Name only when a name filter is
            // present.
            return acceptedStereoTypeNames.Contains(form.ContextStereoType.Name);
        }
    }
}
