using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon
{
    /// <summary>
    /// Interface for form properties.
    /// </summary>
    public interface IFormProperty
    {
        /// <summary>
        /// Navigation part of form property.
        /// </summary>
        string NavigationPart { get; }

        /// <summary>
        /// Localized navigation part of form property.
        /// </summary>
        string LocalizedNavigationPart { get; }

        /// <summary>
        /// ContextIsSource of form property.
        /// </summary>
        bool? ContextIsSource { get; }

        /// <summary>
        /// HandledByAutoGenerator of form property.
        /// </summary>
        bool HandledByAutoGenerator { get; set; }

        /// <summary>
        /// If this property does not reference a real property but acts as a placeholder. E.g. NumberOfMeasures acts as a placeholder for UNIQUE_ID!
        /// </summary>
        bool IsPseudo { get; }
    }
}
