/*
 * Supplies a value converter for a requirement grid column, chosen by the column's key.
 */
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Resources.Converter;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.GridColumns 
{
    public static class RequirementXamColumnsAdministratorExtension
    {
        /// <summary>
        /// Only the exact, case-sensitive key "IsInput" gets the shared IsInputToStringConverter
        /// instance. Every other column gets null, meaning no converter.
        /// </summary>
        public static IValueConverter GetValueConverter(GridColumnViewModel gridColumnViewModel)
        {           
            if (gridColumnViewModel.Key == "IsInput")
            {
                return IsInputToStringConverter.Instance;
            }
            return null;
        }
    }
}
