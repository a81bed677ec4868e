using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    /// <summary>
    /// Validation functions specific to <see cref="VariationPoint"/>s
    /// </summary>
    public class VariationPointValidationExtension : RiaFramework.RiaServicesNHibernate.EntityExtensionBase<VariationPoint>
    {
        /// <summary>
        /// See <see cref="IEntityExtension.GetExtensionType"/>.
        /// </summary>
        public override RiaFramework.RiaServices.EntityExtensionType GetExtensionType()
        {
            // Registers this extension to run at validation time for each VariationPoint being
            // committed.
            return RiaFramework.RiaServices.EntityExtensionType.OnValidate;
        }

        /// <summary>
        /// Checks if a <see cref="VariationPoint" />  has a valid <see cref="VariationPoint.Name" />
        /// </summary>
        /// <param name="session">Hibernate session to use</param>
        /// <param name="variationPoint">Entity for checking.</param>
        /// <returns>Validation error if any.</returns>
        public override string OnValidate(ISession session, VariationPoint variationPoint)
        {
            // Empty string means valid; otherwise it holds a single message key, because the name
            // checks exclude each other.
            string eErrorMessage = "";

            // if entity is deleted, it will remove itself from the entity set
            if (variationPoint.IsEntityDeleted)
            {
                return eErrorMessage;
            }

            // Name can not be null or empty
            if (String.IsNullOrEmpty(variationPoint.Name))
            {
                eErrorMessage = "_MESSAGE_|VariationPointValidationExtension_NameIsNullOrEmpty";
            }
            // check uniqueness, can be extended to work in all element parent contexts
            else if (!variationPoint.IsNameUniqueInParentContext<VariationPoint>(session))
            {
                eErrorMessage = string.Format("_MESSAGE_|VariationPointValidationExtension_Exceptions_VariationPointNameAlreadyExists|{0}", variationPoint.Name);
            }

            return eErrorMessage;
        }
    }
}
