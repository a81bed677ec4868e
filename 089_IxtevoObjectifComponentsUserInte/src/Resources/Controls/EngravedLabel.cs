/*
 * A label whose only addition is a BackgroundType choice of Dark or Light. Its look comes from the
 * default style keyed to its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public class EngravedLabel : Label
    {
        public static readonly DependencyProperty BackgroundTypeProperty;

        public BackgroundTypeKey BackgroundType
        {
            get { return (BackgroundTypeKey)GetValue(BackgroundTypeProperty); }
            set { SetValue(BackgroundTypeProperty, value); }
        }

        static EngravedLabel()
        {
            // The default is Light (value 1), so a label that never sets this counts as sitting on
            // a light background.
            BackgroundTypeProperty = DependencyProperty.Register("BackgroundType", typeof(BackgroundTypeKey), typeof(EngravedLabel), new FrameworkPropertyMetadata(BackgroundTypeKey.Light));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(EngravedLabel), new FrameworkPropertyMetadata(typeof(EngravedLabel)));
        }

        public enum BackgroundTypeKey
        {
            Dark = 0,
            Light
        }
    }
}
