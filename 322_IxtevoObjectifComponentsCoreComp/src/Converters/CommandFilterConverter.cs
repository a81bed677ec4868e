using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Data;
namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    /// <summary>
    /// Can accept following object in value
    /// Dictionary<string, IViewModelCommand> 
    /// 
    /// Can accept following object in parameter
    /// List<string> - Represent a list of command ignored in the Dictionnary
    /// </summary>
    public class CommandFilterConverter : IValueConverter
    {
        /// <summary>
        /// Shared instance lets XAML reference the converter without declaring a resource.
        /// </summary>
        public static CommandFilterConverter Instance = new CommandFilterConverter();

        public object Convert(object value, Type targetType, object ignoreList, System.Globalization.CultureInfo culture)
        {
            var commands = value as Dictionary<string, IViewModelCommand>;
            if (commands == null)
                return value;

            if (!(ignoreList is IEnumerable))
                return value;

            commands = new Dictionary<string, IViewModelCommand>(commands, commands.Comparer);

            // Entries are matched through ToString(), so any item whose text equals a command key
            // removes it.
            foreach (var item in (IEnumerable)ignoreList)
            {
                var name = item.ToString();
                if (commands.ContainsKey(name))
                {
                    // A copy is modified, not the bound dictionary, so removed commands remain
                    // for every other user of it.
                    commands.Remove(name);
                }
            }

            return commands;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
