/*
 * Removes commands whose type names are listed in the profile component that matches the context
 * view model, taking the union of the product and active profiles' lists. The two
 * GetFilteredCommands overloads build that list the same way and differ only in what they compare
 * against it: dictionary keys or command names. IsAvailableInProfile applies the same two lookups
 * to view types and answers whether a view may be shown.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileFilter
{
    public class ProfileCommandFilter : ICommandFilter
    {
        /// <summary>
        /// A null context view model, or one without a view data id, matches no component, so every
        /// command is copied through unchanged.
        /// </summary>
        public Dictionary<string, IViewModelCommand> GetFilteredCommands(Dictionary<string, IViewModelCommand> commands, ViewModel contextViewModel)
        {
            ProfileComponentViewModel profileComponentViewModel;
            var commandTypes = new List<string>();

            if (ProfileService.TryGetProductProfileComponentViewModel(contextViewModel, out profileComponentViewModel))
            {
                commandTypes.AddRange(profileComponentViewModel.ProfileCommandTypes.Select(c => c.CommandTypeFullName));
            }

            if (ProfileService.TryGetActivProfileComponentViewModel(contextViewModel, out profileComponentViewModel))
            {
                commandTypes.AddRange(profileComponentViewModel.ProfileCommandTypes.Select(c => c.CommandTypeFullName));
            }

            // Distinct is lazy, so the Contains check below walks the list again for each command;
            // the result is the same as if duplicates were kept.
            var commandTypesDistinct = commandTypes.Distinct();

            // ToDictionary builds a new dictionary, so the caller's dictionary is left as it was,
            // and its keys stay unique because they come from the source.
            var filteredCommands = commands.Where(cmd => !commandTypesDistinct.Contains(cmd.Key))
                                           .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

            return filteredCommands;
        }

        public IEnumerable<IViewModelCommand> GetFilteredCommands(IEnumerable<IViewModelCommand> commands, ViewModel contextViewModel)
        {
            ProfileComponentViewModel profileComponentViewModel;
            var commandTypes = new List<string>();

            if (ProfileService.TryGetProductProfileComponentViewModel(contextViewModel, out profileComponentViewModel))
            {
                commandTypes.AddRange(profileComponentViewModel.ProfileCommandTypes.Select(c => c.CommandTypeFullName));
            }

            if (ProfileService.TryGetActivProfileComponentViewModel(contextViewModel, out profileComponentViewModel))
            {
                commandTypes.AddRange(profileComponentViewModel.ProfileCommandTypes.Select(c => c.CommandTypeFullName));
            }

            var commandTypesDistinct = commandTypes.Distinct();

            // The profile lists are read now, but each command is only tested when the result is
            // enumerated, and tested again on every later enumeration.
            var filteredCommands = commands.Where(cmd => !commandTypesDistinct.Contains(cmd.Name));

            return filteredCommands;
        }

        public static bool IsAvailableInProfile(string viewDataTypeFullName)
        {
            ProfileComponentViewModel profileComponentViewModel;

            if (ProfileService.TryGetProductProfileComponentViewModel(viewDataTypeFullName, out profileComponentViewModel))
            {
                // A view type listed in a profile is withheld, so a hit in either profile returns
                // false.
                if (profileComponentViewModel.ProfileViewTypes.Any(pvt => pvt.ViewTypeFullName == viewDataTypeFullName))
                {
                    return false;
                }
            }

            if (ProfileService.TryGetActivProfileComponentViewModel(viewDataTypeFullName, out profileComponentViewModel))
            {
                if (profileComponentViewModel.ProfileViewTypes.Any(pvt => pvt.ViewTypeFullName == viewDataTypeFullName))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
