/*
 * Tests whether a named property of any object, read as a string through PropertyReader, ends with
 * the param text.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
    public class EndsWith : PredicateBase<Object>
    {
        public override bool Invoke(RiaSession session, Object element, string propertyName, string param)
        {
            string str;
            // A property that cannot be read fails the test instead of throwing.
            if (!PropertyReader.TryGetPropertyValueAsString(session, element, propertyName, out str))
            {
                return false;
            }
            // Case and culture are ignored, so "Report.PDF" ends with ".pdf".
            return str.EndsWith(param, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
