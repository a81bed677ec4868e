/*
 * Declares a unit converter that is set up with a session through Init. The ConvertToString and
 * Convert methods each come in two forms: one takes just a value, and the other also takes an
 * element context and a unit. ConvertBack takes a value and a unit, and DefaultUnit takes no
 * arguments.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Converter
{
    public interface IUnitConverter
    {
        void Init(RiaSession session);

        string ConvertToString(
            RiaSession session,
            object value);
        
        string ConvertToString(
            RiaSession session,
            IElement elementContext,
            object value,
            object unit);

        double Convert(
            RiaSession session,
            object value);

        double Convert(
            RiaSession session,
            IElement elementContext,
            object value,
            object unit);

        object ConvertBack(
            RiaSession session,
            object value,
            object unit);

        object DefaultUnit();
    }
}
