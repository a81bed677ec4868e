/*
 * Decides whether a form's context stereotype name appears in the predicate parameter. A null form
 * throws, an empty or null parameter yields false, and otherwise the parameter is split into
 * entries that are matched against the name.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternPredicates
{
    /// <summary>
    /// Checks, if a form has a context stereotype whose name is in a pipe separated list
    /// </summary>
    [PredicateConfiguration(true)]
    public class HasFormContextStereotypeIn : PredicateBase<Form>
    {
        public override bool Invoke(RiaSession session, Form form, string propertyName, string param)
        {
            Trace.TraceInformation($"Invoke HasFormContextStereotypeIn on element <{form.GetQualifiedTechnicalName(".")}> with param <{param}>");

            if (form == null)
            {
                throw new System.ArgumentNullException(nameof(form));
            }

            // Guards the split below, so an absent list matches nothing rather than failing.
            if (string.IsNullOrEmpty(param))
            {
                return false;
            }

            // Empty entries are dropped, and the match is exact and case-sensitive; for example,
            // "Dialog|Wizard" with the name "Wizard" gives true, but "wizard" gives false.
            return param.SplitValueWithPipe(StringSplitOptions.RemoveEmptyEntries).Contains(form.ContextStereoType.Name);
        }
    }
}
