/*
 * Moves the single selected value of an enum property type one slot up or down by renumbering the
 * Position of every value. MoveSelectedValue picks the neighbour in the moving direction as the
 * drop target, and SortValues places the moved values just before or after it.
 * CanMoveSelectedValue applies the same boundary test, so a move that would do nothing is refused.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions
{
    internal static class EnumPropertyTypeViewModelEnumValueMoveUpDownExtension
    {
        public static void MoveSelectedValue(this EnumPropertyTypeViewModel contextEnum, bool isDropBelow)
        {
            // Takes the first selected value; unlike CanMoveSelectedValue, this does not require
            // exactly one selection.
            var selectedValue = contextEnum.Values.FirstOrDefault(i => i.IsSelected);
            if (selectedValue == null)
            {
                return;
            }

            var sortedValues = contextEnum.GetSortedValues();

            // Returning here when the value is already first or last also keeps the neighbour
            // index below from falling outside the list.
            if ((isDropBelow
                    ? sortedValues.Last()
                    : sortedValues.First()) ==
                selectedValue)
            {
                return;
            }

            var selectedValueIndex = sortedValues.IndexOf(selectedValue);
            var dropModel = isDropBelow
                ? sortedValues[selectedValueIndex + 1]
                : sortedValues[selectedValueIndex - 1];

            sortedValues.Remove(selectedValue);
            SortValues(contextEnum, dropModel, new List<EnumPropertyTypeValueViewModel> { selectedValue }, isDropBelow);
        }

        internal static void SortValues(EnumPropertyTypeViewModel contextEnum,
                                        EnumPropertyTypeValueViewModel targetViewModel,
                                        IList<EnumPropertyTypeValueViewModel> modelsToMove,
                                        bool isDropBelow)
        {
            var sortedSourceViewModels = contextEnum.Values.Except(modelsToMove).OrderBy(i => i.Position).ToList();

            var sourceViewModelsFirstPart = sortedSourceViewModels.TakeWhile(i => i != targetViewModel).ToList();
            var sourceViewModelsSecondPart = sortedSourceViewModels.Except(sourceViewModelsFirstPart).ToList();

            // Example: A=1, B=2, C=3 and B moves down with target C: the remaining A, C split into
            // [A] and [C], C joins the first part, so positions become A=1, C=2, B=3; moving B up
            // instead gives B=1, A=2, C=3.
            if (isDropBelow)
            {
                sourceViewModelsFirstPart.Add(targetViewModel);
                if (sourceViewModelsSecondPart.Contains(targetViewModel))
                {
                    sourceViewModelsSecondPart.Remove(targetViewModel);
                }
            }

            // Numbering restarts at 1, so gaps or duplicates in the old positions are removed.
            long position = 1;

            foreach (var viewModel in sourceViewModelsFirstPart)
            {
                viewModel.Position = position;
                position++;
            }

            foreach (var viewModel in modelsToMove)
            {
                viewModel.Position = position;
                position++;
            }

            foreach (var viewModel in sourceViewModelsSecondPart)
            {
                viewModel.Position = position;
                position++;
            }
        }

        public static bool CanMoveSelectedValue(this EnumPropertyTypeViewModel contextEnum, bool isDropBelow)
        {
            if (contextEnum == null)
            {
                return false;
            }

            // Requires exactly one selected value, so none or several disable the move; this also
            // returns before Last or First could run on an empty list.
            if (contextEnum.Values.Count(i => i.IsSelected) != 1)
            {
                return false;
            }

            var selectedValue = contextEnum.Values.FirstOrDefault(i => i.IsSelected);
            if (selectedValue == null)
            {
                return false;
            }

            var sortedValues = contextEnum.GetSortedValues();
            if ((isDropBelow ? sortedValues.Last() : sortedValues.First()) == selectedValue)
            {
                return false;
            }

            return true;
        }

        private static IList<EnumPropertyTypeValueViewModel> GetSortedValues(this EnumPropertyTypeViewModel contextEnum)
        {
            return contextEnum.Values.OrderBy(i => i.Position).ToList();
        }
    }
}
