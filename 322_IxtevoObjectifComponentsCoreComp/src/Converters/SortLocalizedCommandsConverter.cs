/*
 * Returns a copy of a command sequence sorted by each command's localized name, with
 * LocalizedCommandNameComparer localizing names through LocalizeStringConverter in the current UI
 * culture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    public class SortLocalizedCommandsConverter
        : IValueConverter
    {
        public static SortLocalizedCommandsConverter Instance
            = new SortLocalizedCommandsConverter();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is IEnumerable<IViewModelCommand>))
            {
                // Binding.DoNothing leaves the target's current value in place for unsupported
                // input.
                return Binding.DoNothing;
            }

            LocalizedCommandNameComparer comparer = new LocalizedCommandNameComparer();

            List<IViewModelCommand> commands = (value as IEnumerable<IViewModelCommand>).ToList();
            // Sorting a copy leaves the source sequence's order unchanged; List.Sort is not
            // stable, so commands with equal names may swap.
            commands.Sort(comparer);
            return commands;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public class LocalizedCommandNameComparer
            : IComparer<IViewModelCommand>
        {
            public int Compare(IViewModelCommand x, IViewModelCommand y)
            {
                // Names are localized on every comparison, so each command is converted many times
                // during one sort.
                var culture = Thread.CurrentThread.CurrentUICulture;

                string xName = LocalizeStringConverter.Instance.Convert(x.Name, typeof(string), string.Empty, culture) as string;
                string yName = LocalizeStringConverter.Instance.Convert(y.Name, typeof(string), string.Empty, culture) as string;

                // A name that localizes to null compares equal to everything.
                if (xName == null || yName == null)
                {
                    return 0;
                }

                // string.CompareTo orders names by the current culture's rules.
                return xName.CompareTo(yName);
            }
        }
    }
}
