using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    /// <summary>
    /// Lets a view model's GetChildren add its own child to the children of its base.
    /// </summary>
    internal static class ViewModelListExtension
    {
        /// <summary>
        /// Adds the view model to the list and returns the list. A null child is added as well, as
        /// the children lists of the form controls already hold one when no extension is set.
        /// </summary>
        internal static List<ViewModel> And(this List<ViewModel> viewModels, ViewModel viewModel)
        {
            viewModels.Add(viewModel);
            return viewModels;
        }

        /// <summary>
        /// Adds the view models of a child collection to the list and returns the list.
        /// </summary>
        internal static List<ViewModel> And(this List<ViewModel> viewModels, IEnumerable<ViewModel> childViewModels)
        {
            viewModels.AddRange(childViewModels);
            return viewModels;
        }
    }
}
