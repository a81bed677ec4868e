using System;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationXaml.Converters
{
    /// <summary>
    /// Says whether a conflict node can be used. Expects exactly three values: parent removed flag,
    /// ConflictKind, SelectionState. Any other shape gives false.
    /// </summary>
    public class ConflictEntityViewToIsEnabled : IMultiValueConverter
    {
        public static ConflictEntityViewToIsEnabled Instance = new ConflictEntityViewToIsEnabled();

        private ConflictEntityViewToIsEnabled() { }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null || values.Length != 3)
            {
                return false;
            }

            if (!(values[0] is bool && values[1] is ConflictKind && values[2] is SelectionState))
            {
                return false;
            }

            bool parentIsRemoved     = (bool)values[0];
            ConflictKind conflictKind = (ConflictKind)values[1];
            SelectionState selectionState = (SelectionState)values[2];

            // Children of a removed parent are always disabled, whatever their own kind.
            if (parentIsRemoved)
            {
                return false;
            }

            // even if it is an invalid node (e.g. element that is deleted in the source/target replication node),
            // it is possible to import the element as long as the user is explicitly selecting it this way
            if (conflictKind == ConflictKind.DeletedInSource)
            {
                // is isn't enabled only if it is a subnode, not if it is the topmost removed node
                if (selectionState == SelectionState.CheckedReason ||
                    selectionState == SelectionState.UncheckedReason)
                {
                    return false;
                }
            }

            return true;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
