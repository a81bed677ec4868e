namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    using System;
    using System.Linq;

    using Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;

    using NHibernate;

    /// <summary>
    /// Validation rule requiring that no two values under the same enumeration property type share
    /// a name.
    /// </summary>
    public class IEnumPropertyTypeValueValidationExtension : EntityExtensionBase<IEnumPropertyTypeValue>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validation;
        }

        public override string OnValidate(ISession session, IEnumPropertyTypeValue valueToValidate)
        {
            // Deleted values are skipped so their dangling parent references raise no errors and
            // other checks never count them.
            if (valueToValidate.IsEntityDeleted)
            {
                // Validierung im Parent löst checkbare Validierungsfehler aus, 
                // wenn Parent keine gültige Referenz hat. Das ist aber in diesem Fall
                // nicht gewollt. Um sicherzustellen, dass sich der Check nicht auch
                // auf gelöschte Objekte in der Session bezieht, wird abgebrochen.
                return string.Empty;
            }

            // Without a parent there is no set of siblings to compare against, so the value
            // passes.
            if (valueToValidate.Parent == null)
            {
                // pre-requisite: parent must be not null
                return string.Empty;
            }

            // Wert ist unique, wenn name unique im parent
            if (valueToValidate.Parent.Values.FirstOrDefault(v => ValueEquals(valueToValidate, v)) == null)
            {
                return string.Empty;
            }

            return GetNotUniqueValueErrorMessage(valueToValidate);
        }

        private static bool ValueEquals(IEnumPropertyTypeValue contextValue, IEnumPropertyTypeValue valueToCheck)
        {
            // wenn Kontext und Wert das gleiche Objekt sind, ist der Wert nicht unique
            // im anderen Fall muss geprüft werden, ob beide Werte gleich sind

            if (contextValue == valueToCheck)
            {
                return false;
            }

            // Names are compared with ordinal, case-sensitive string equality, so "A" and "a" both
            // count as unique.
            return contextValue.Name == valueToCheck.Name;
        }

        private static string GetNotUniqueValueErrorMessage(IEnumPropertyTypeValue notUniqueValue)
        {
            // Parameter 0: Property Value
            string valueName = notUniqueValue.Name;

            // Parameter 1: Property Type
            string typeName = notUniqueValue.Parent?.Name;

            // Parameter 2: Stereotype
            string stereotypeName = notUniqueValue.Parent?.Parent.GetStereoTypeQualifiedName(".");

            // The message is a resource key followed by pipe-separated parameters in the order
            // value, type, stereotype; a null parent part leaves an empty slot.
            return "_MESSAGE_|Entity_IEnumPropertyTypeValueValidationExtension_Validation_ValueNotUnique|" + valueName + "|" + typeName + "|" + stereotypeName;
        }
    }
}
