using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    /// <summary>
    /// Pushes roadmap activity end dates apart so that no two share or go back to an earlier end
    /// date, and changes the activities themselves, not a copy.
    /// </summary>
    public class RoadMapDataSourceCorrectionConverter : IValueConverter
    {
        public static RoadMapDataSourceCorrectionConverter Instance = new RoadMapDataSourceCorrectionConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is ReadOnlyObservableCollection<RoadMapActivityViewModel>))
            {
                return Binding.DoNothing;
            }

            var roadMapActiviies = (ReadOnlyObservableCollection<RoadMapActivityViewModel>)value;

            // Starts at DateTime.MinValue, so the first activity is always kept unchanged.
            var lastEndTime = new DateTime();

            // begin at the earliest date to avoid that existing RoadMap Activities cannot be moved
            var orderedRoadMapActivity = roadMapActiviies.OrderBy(vm => vm.EndDate);

            foreach (var roadMap in orderedRoadMapActivity)
            {
                // Equal end dates count as a collision. Example: three activities ending at 10:00
                // become 10:00, 10:00:01 and 10:00:02.
                if (roadMap.EndDate > lastEndTime)
                {
                    // If roadMap Activity EndDate is newer, then last EndDate does not need a correction.
                    lastEndTime = roadMap.EndDate;
                }
                else
                {
                    // If roadMap Activity EndDate is not newer, correct it by adding a second to the updated date.
                    lastEndTime = lastEndTime.AddSeconds(1);
                    // The sort was taken before the loop, so a shifted date does not reorder the
                    // activities still to come.
                    roadMap.SetEndDate(lastEndTime);
                }
            }

            // The same collection is returned, so the binding sees no new instance even though end
            // dates were changed.
            return roadMapActiviies;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
