/*
 * Supplies key-based column settings for activity columns as two independent static helpers.
 * GetValueConverter returns IsInputToStringConverter for the "IsInput" key and null for every
 * other key. UpdateColumnDataType replaces the column view model's FullTypeName with the
 * assembly-qualified name of an activity enum for four keys. Each of those keys is accepted both
 * bare and with the "CurrentActivity." prefix, and any other key leaves FullTypeName unchanged.
 */
using System.Windows.Data;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Resources.Converter;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridColumns
{
    public static class ActivityXamColumnsAdministratorExtension
    {
        /// <summary>
        /// Matching is exact and case-sensitive, so "CurrentActivity.IsInput" gets no converter.
        /// </summary>
        public static IValueConverter GetValueConverter(GridColumnViewModel gridColumnViewModel)
        {
            var key = gridColumnViewModel.Key;
            if (key == "IsInput")
            {
                return IsInputToStringConverter.Instance;
            }
            return null;
        }

        /// <summary>
        /// An example: the key "CurrentActivity.Restriction" gets the assembly-qualified name of
        /// ActivityRestrictionKind. That name is one that Type.GetType can resolve later, when cell
        /// controls are chosen.
        /// </summary>
        public static void UpdateColumnDataType(GridColumnViewModel gridColumnViewModel)
        {
            switch (gridColumnViewModel.Key)
            {
                case "WorkloadUnit":
                case "CurrentActivity.WorkloadUnit":
                    {
                        gridColumnViewModel.InternalSetFullTypeName(typeof(WorkloadUnit).AssemblyQualifiedName);
                        break;
                    }
                case "Restriction":
                case "CurrentActivity.Restriction":
                    {
                        gridColumnViewModel.InternalSetFullTypeName(typeof(ActivityRestrictionKind).AssemblyQualifiedName);
                        break;
                    }
                case "CalculationMode":
                case "CurrentActivity.CalculationMode":
                    {
                        gridColumnViewModel.InternalSetFullTypeName(typeof(ActivityCalculationMode).AssemblyQualifiedName);
                        break;
                    }
                case "SchedulingKind":
                case "CurrentActivity.SchedulingKind":
                    {
                        gridColumnViewModel.InternalSetFullTypeName(typeof(ActivitySchedulingKind).AssemblyQualifiedName);
                        break;
                    }

            }
        }
    }
}
