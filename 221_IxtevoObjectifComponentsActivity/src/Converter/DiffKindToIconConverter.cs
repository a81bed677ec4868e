/*
 * Maps a DifferenceKind value to an icon resource looked up in the application's resources, for
 * one-way bindings that show what kind of difference an entry has.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using ActivityViewDatas.Constants;

    public class DiffKindToIconConverter : IValueConverter
    {
        public static DiffKindToIconConverter Instance = new DiffKindToIconConverter();
        private DiffKindToIconConverter()
        {
        }

        public object Convert(object value, Type targetType,
                              object parameter, CultureInfo culture)
        {
            // The pattern match unboxes only a DifferenceKind, so null or any other type skips the
            // switch. Attribute maps to the Changed icon, DeletedInCurrent to Removed and
            // DeletedInBaseline to Added.
            if (value is DifferenceKind differenceKind)
            {
                switch (differenceKind)
                {
                    case DifferenceKind.Attribute: return Application.Current.TryFindResource("DifferenceKindIcon_Changed");
                    case DifferenceKind.ChildChanged: return Application.Current.TryFindResource("DifferenceKindIcon_ChildChanged");
                    case DifferenceKind.DeletedInCurrent: return Application.Current.TryFindResource("DifferenceKindIcon_Removed");
                    case DifferenceKind.DeletedInBaseline: return Application.Current.TryFindResource("DifferenceKindIcon_Added");
                }
            }
            // Unmatched kinds and input that is not a DifferenceKind end here; TryFindResource
            // itself also yields null when a key is absent.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
