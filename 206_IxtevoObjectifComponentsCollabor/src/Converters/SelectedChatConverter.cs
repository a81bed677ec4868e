/*
 * Multi-value converter for a chat entry's background. values[0] is the selected chat and
 * values[1] is the entry's chat. When both are ChatViewModels with equal Ids, it returns a brush
 * of a fixed color parsed from a hex string, and otherwise a transparent brush.
 */
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels;
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationXaml.Converters
{
    public class SelectedChatConverter : IMultiValueConverter
    {
        public static SelectedChatConverter Instance = new SelectedChatConverter();

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Exactly two values are required, and both must be ChatViewModel. Unresolved bindings
            // give the transparent brush instead of throwing.
            if (values == null || values == Binding.DoNothing || values.Count() != 2 || !values.All(v => v is ChatViewModel))
            {
                return new SolidColorBrush(Colors.Transparent);
            }

            ChatViewModel selectedChat = values[0] as ChatViewModel;
            ChatViewModel chatViewModel = values[1] as ChatViewModel;

            if (selectedChat.Id != chatViewModel.Id)
            {
                return new SolidColorBrush(Colors.Transparent);
            }

            // The color is parsed and a new brush is created on every call for the selected entry.
            Color selectedChatBackgroundColor = (Color)ColorConverter.ConvertFromString("#cfe6d3");

            return new SolidColorBrush(selectedChatBackgroundColor);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
