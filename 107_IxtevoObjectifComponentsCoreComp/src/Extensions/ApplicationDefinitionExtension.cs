using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions
{
    /// <summary>
    /// Conversions from definition interfaces to their view model classes.
    /// </summary>
    public static class ApplicationDefinitionExtension
    {
        /// <summary>
        /// Retrieves the parameter instance as <see cref="ProfileViewModel"/>.
        /// </summary>
        /// <param name="model">The instance of type <see cref="IProfile"/>.</param>
        /// <returns>The parameter instance as <see cref="ProfileViewModel"/>.</returns>
        /// <exception cref="System.ArgumentException">The parameter is not of the type <see cref="ProfileViewModel"/>.</exception>
        public static ProfileViewModel ToProfileViewModel(this IProfile model)
        {
            // A null input gives null rather than throwing, so callers must still handle null.
            if (model == null)
            {
                return null;
            }

            // A type check, not a conversion: any other IProfile implementation is rejected with
            // ArgumentException.
            if (!(model is ProfileViewModel profileViewModel))
            {
                throw new ArgumentException($"{nameof(IProfile)} instance must be of type {nameof(ProfileViewModel)}");
            }

            return profileViewModel;
        }
    }
}
