using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Converter
{
    /// <summary>
    /// Lays out a string of initials ("AB, CD; EF") as a grid for InitialsGridControl: a list of
    /// rows, each a list of cells whose Title is one entry. The grid is as near square as the
    /// count allows, filled row by row; an empty or non-string value gives no rows.
    /// </summary>
    public class GridConverter : IValueConverter
    {
        private static readonly char[] Separators = { ',', ';', ' ', '\t', '\r', '\n' };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var entries = (value as string ?? string.Empty).Split(Separators, StringSplitOptions.RemoveEmptyEntries);
            var rows = new List<List<GridCell>>();

            if (entries.Length == 0)
            {
                return rows;
            }

            // Three entries take two columns (two rows), five take three (two rows).
            var columns = (int)Math.Ceiling(Math.Sqrt(entries.Length));

            for (var start = 0; start < entries.Length; start += columns)
            {
                rows.Add(entries.Skip(start).Take(columns).Select(entry => new GridCell(entry)).ToList());
            }
            return rows;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// One cell of the grid: the initials it shows.
        /// </summary>
        public class GridCell
        {
            public GridCell(string title)
            {
                Title = title;
            }

            public string Title { get; }
        }
    }
}
