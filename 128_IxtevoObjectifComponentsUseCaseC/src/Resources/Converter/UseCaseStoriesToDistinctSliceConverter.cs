/*
 * Turns a collection of use case slice stories into the distinct requirements their slices refer
 * to, for display in a list. The Requirement and Name properties are found by reflection once,
 * from the first slice and the first kept requirement, and reused to read every later item.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Comparer;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseXaml.Resources.Converter
{
    /// <summary>
    /// Converts the given list <see cref="UseCaseSliceStoryViewModel"/> items to a distinct list of 
    /// slices of these stories based on their entity ids.
    /// </summary>
    public class UseCaseStoriesToDistinctSliceConverter : IValueConverter
    {
        public static UseCaseStoriesToDistinctSliceConverter Instance = new UseCaseStoriesToDistinctSliceConverter();

        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-story value gives null, not an empty list.
            IEnumerable<UseCaseSliceStoryViewModel> stories = value as IEnumerable<UseCaseSliceStoryViewModel>;
            if (stories is null)
            {
                return null;
            }

            ObservableCollection<ViewModel> distinctSlices = new ObservableCollection<ViewModel>();

            PropertyInfo sliceRequirementProperty = null;
            PropertyInfo requirementNameProperty = null;
            foreach (ViewModel viewModel in stories.SelectMany(cur => cur.UseCaseSlices))
            {
                if (sliceRequirementProperty is null)
                {
                    sliceRequirementProperty = viewModel.GetType().GetProperty("Requirement");
                }
                ViewModel sliceViewModel = sliceRequirementProperty.GetValue(viewModel, null) as ViewModel;

                // Requirements are compared by entity id ignoring the version, so two versions of
                // one requirement count once; the first one seen is kept and each later duplicate
                // has IsSelected cleared.
                if (sliceViewModel != null && !distinctSlices.Any(cur => cur.EntityId.EqualsIgnoreVersion(sliceViewModel.EntityId)))
                {
                    if (requirementNameProperty is null)
                    {
                        requirementNameProperty = sliceViewModel.GetType().GetProperty("Name");
                    }
                    distinctSlices.Add(sliceViewModel);
                }
                else if (sliceViewModel != null)
                {
                    sliceViewModel.IsSelected = false;
                }
            }

            if (requirementNameProperty != null)
            {
                // When anything was kept, the result is a lazily ordered sequence sorted by Name
                // with NaturalSortComparer, not the observable collection; with no requirements
                // the empty collection is returned.
                return distinctSlices.OrderBy(cur => requirementNameProperty.GetValue(cur, null), new NaturalSortComparer());
            }

            return distinctSlices;
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
