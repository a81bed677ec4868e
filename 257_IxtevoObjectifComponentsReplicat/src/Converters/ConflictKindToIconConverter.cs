/*
 * Turns a ConflictKind into an icon resource looked up by a fixed key in application resources.
 * Input that isn't a ConflictKind, and kinds without a case, give null.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationXaml.Converters
{
    public class ConflictKindToIconConverter : IValueConverter
    {
        public static ConflictKindToIconConverter Instance = new ConflictKindToIconConverter();
        /// <summary>
        /// Key names differ from kind names: Attribute uses the "Changed" icon, DeletedInSource
        /// uses "Removed" and DeletedInTarget uses "Added".
        /// </summary>
        private const string AttributeIconResourceKey = "ConflictKindIcon_Changed";
        private const string ChildChangedIconResourceKey = "ConflictKindIcon_ChildChanged";
        private const string DeletedInSourceIconResourceKey = "ConflictKindIcon_Removed";
        private const string DeletedInTargetIconResourceKey = "ConflictKindIcon_Added";

        private ConflictKindToIconConverter() { }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or non-ConflictKind value gives null.
            if (!(value is ConflictKind))
            {
                return null;
            }
            var conflictKind = (ConflictKind)value;
            switch (conflictKind)
            {
                case ConflictKind.Attribute:
                    // TryFindResource yields null for a missing key instead of throwing.
                    return Application.Current.TryFindResource(AttributeIconResourceKey);
                case ConflictKind.ChildChanged:
                    return Application.Current.TryFindResource(ChildChangedIconResourceKey);
                case ConflictKind.DeletedInSource:
                    return Application.Current.TryFindResource(DeletedInSourceIconResourceKey);
                case ConflictKind.DeletedInTarget:
                    return Application.Current.TryFindResource(DeletedInTargetIconResourceKey);
                default:
                    return null;
            }
        }

        /// <summary>
        /// One-way only; ConvertBack throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
