/*
 * Holds the property name, parameter text and negation flag shared by simple conditions.
 */
namespace Ixtevo.RiaFramework.RiaFilter
{
    public abstract class SimpleCondition : ConditionBase
    {
        public string PropertyName { get; set; }

        public string Param { get; set; }

        public bool Negate { get; set; }
    }
}
