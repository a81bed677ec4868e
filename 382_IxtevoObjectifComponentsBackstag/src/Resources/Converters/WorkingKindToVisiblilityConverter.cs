/*
 * Filters a bound collection down to the WorkingTypeViewModel items whose WorkingKind equals the
 * converter parameter. The matches are returned in a new ObservableCollection, in their original
 * order.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Data;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Converters {
    public class WorkingKindToVisiblilityConverter : IValueConverter {
        public static WorkingKindToVisiblilityConverter Instance = new WorkingKindToVisiblilityConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var wokringTypes = new ObservableCollection<RiaFramework.RiaViewModel.ViewModel>();
            var wokringTypeCollection = value as System.Collections.IEnumerable;

            if (wokringTypeCollection == null) {
                // Input that is not enumerable, null included, is returned unchanged instead of
                // being filtered.
                return value;
            }

            foreach (var wokringType in wokringTypeCollection) {
                var currentWokringType = wokringType as WorkingTypeViewModel;
                // Items of other types are skipped. The parameter is unboxed as WorkingKind only
                // when a WorkingTypeViewModel is being compared, so at that point it must be a
                // WorkingKind value.
                if (currentWokringType != null && currentWokringType.WorkingKind == (WorkingKind)parameter) {
                    wokringTypes.Add(currentWokringType);
                }
            }
            // A fresh collection is built on every call, so later changes to the source collection
            // are not reflected in it.
            return wokringTypes;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
