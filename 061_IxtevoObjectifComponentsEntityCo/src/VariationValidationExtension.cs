using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    /// <summary>
    /// Validation functions specific of <see cref="Variation"/>s
    /// </summary>
    public class VariationValidationExtension : RiaFramework.RiaServicesNHibernate.EntityExtensionBase<Variation>
    {
        /// <summary>
        /// See <see cref="IEntityExtension.GetExtensionType"/>.
        /// </summary>
        public override RiaFramework.RiaServices.EntityExtensionType GetExtensionType()
        {
            // Registers this extension to run at validation time for each Variation being
            // committed.
            return RiaFramework.RiaServices.EntityExtensionType.OnValidate;
        }

        /// <summary>
        /// Checks if a <see cref="Variation" />  has a valid <see cref="Variation.Name" />
        /// </summary>
        /// <param name="session">Hibernate session to use</param>
        /// <param name="variation">Entity for checking.</param>
        /// <returns>Validation error if any.</returns>
        public override string OnValidate(ISession session, Variation variation)
        {
            // Empty string means valid; otherwise it holds a single message key, because the
            // checks are exclusive.
            string eErrorMessage = "";

            // if entity is deleted, it will remove itself from the entity set
            if (variation.IsEntityDeleted)
            {
                return eErrorMessage;
            }

            // Name can not be null or empty
            if (String.IsNullOrEmpty(variation.Name))
            {
                eErrorMessage = "_MESSAGE_|VariationValidationExtension_NameIsNullOrEmpty";
            }
            // check uniqueness, can be extended to work in all element parent contexts
            else if (!variation.IsNameUniqueInParentContext<Variation>(session))
            {
                // The message key names VariationPoint although this entity is a Variation; the
                // duplicated name is passed as the argument.
                eErrorMessage = string.Format("_MESSAGE_|VariationValidationExtension_Exceptions_VariationPointNameAlreadyExists|{0}", variation.Name);
            }
                       
            return eErrorMessage;
        }
    }
}
