/*
 * Maps a conflict kind to a brush resource. Input can be a ConflictEntityViewModel, which also
 * reports whether it is invalid for selection, or a bare ConflictKind. Any other input falls back
 * to the Attribute kind's brush. The Brushes members are used as resource keys and resolved at
 * call time through Application.Current.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationXaml.Converters
{
    public class ConflictKindToBrushConverter : IValueConverter
    {
        public static ConflictKindToBrushConverter Instance = new ConflictKindToBrushConverter();

        private ConflictKindToBrushConverter() { }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conflict kind 
            var conflictKind = ConflictKind.Attribute;
            // Stays false for bare ConflictKind input, so that path never yields the inactive
            // brush.
            var conflictEntityIsInvalid = false;
            if (value is ConflictEntityViewModel)
            {
                var conflictEntity = (ConflictEntityViewModel)value;
                conflictKind = conflictEntity.ConflictKind;
                conflictEntityIsInvalid = conflictEntity.IsInvalidForSelection();
            }
            else if (value is ConflictKind)
            {
                conflictKind = (ConflictKind)value;
            }
            // For example, DeletedInSource gives the removed-color key when valid, and
            // DiffControlInactiveColorBrush when the entity is invalid for selection.
            switch (conflictKind)
            {
                case ConflictKind.Attribute:
                    return GetConflictKindBrush(Brushes.DiffControlChangedColorBrush, conflictEntityIsInvalid);
                case ConflictKind.ChildChanged:
                    return GetConflictKindBrush(Brushes.DiffControlChildChangedColorBrush, conflictEntityIsInvalid);
                case ConflictKind.DeletedInSource:
                    return GetConflictKindBrush(Brushes.DiffControlRemovedColorBrush, conflictEntityIsInvalid);
                case ConflictKind.DeletedInTarget:
                    return GetConflictKindBrush(Brushes.DiffControlAddedColorBrush, conflictEntityIsInvalid);
                default:
                    // Kinds without a case get a new default SolidColorBrush instead of a resource
                    // lookup.
                    return new System.Windows.Media.SolidColorBrush();
            }
        }

        /// <summary>
        /// The invalid brush is fixed to the inactive color key for every kind.
        /// </summary>
        private System.Windows.Media.Brush GetConflictKindBrush(object conflictKindValidBrush, bool conflictEntityIsInvalid)
        {
            return this.GetConflictKindBrush(conflictKindValidBrush, Brushes.DiffControlInactiveColorBrush, conflictEntityIsInvalid);
        }

        private System.Windows.Media.Brush GetConflictKindBrush(object conflictKindValidBrush, object conflictKindInvalidBrush, bool conflictEntityIsInvalid)
        {
            // Returns null when the key is missing or the resource isn't a Brush.
            return Application.Current.TryFindResource(!conflictEntityIsInvalid ? conflictKindValidBrush : conflictKindInvalidBrush) as System.Windows.Media.Brush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
