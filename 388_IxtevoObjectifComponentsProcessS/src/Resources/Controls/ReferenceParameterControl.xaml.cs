/*
 * A user control that exposes two bindable dependency properties, a display name string and an
 * EntityId, so its XAML and its callers can bind to them.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Resources.Controls
{
    /// <summary>
    /// Interaction logic for ReferenceParameterControl.xaml
    /// </summary>
    public partial class ReferenceParameterControl : UserControl
    {
        /// <summary>
        /// The property is registered with no metadata, so its default is null and no change
        /// callback runs. Bindings in the control's XAML see every value set here.
        /// </summary>
        public static readonly DependencyProperty ReferenceNameProperty =
            DependencyProperty.Register("ReferenceName", typeof(string), typeof(ReferenceParameterControl));
        public string ReferenceName
        {
            get => (string)GetValue(ReferenceNameProperty);
            set => SetValue(ReferenceNameProperty, value);
        }

        /// <summary>
        /// Registered the same way as ReferenceName, so an unset ReferenceId reads as null.
        /// </summary>
        public static readonly DependencyProperty ReferenceIdProperty =
            DependencyProperty.Register("ReferenceId", typeof(EntityId), typeof(ReferenceParameterControl));
        public EntityId ReferenceId
        {
            get => (EntityId)GetValue(ReferenceIdProperty);
            set => SetValue(ReferenceIdProperty, value);
        }

        public ReferenceParameterControl()
        {
            InitializeComponent();
        }

        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }
    }
}
