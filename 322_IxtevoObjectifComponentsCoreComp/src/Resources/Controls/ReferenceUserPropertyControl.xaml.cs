/*
 * Shows a referenced element's name and id through two dependency properties. A mouse press on its
 * label opens the reference by running UserPropertyViewOpenReferenceCommand against the data
 * context of the element named ReferenceUserPropertyUserControl.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Controls
{
    public partial class ReferenceUserPropertyControl : UserControl
    {
        public static readonly DependencyProperty ReferenceNameProperty = DependencyProperty.Register(nameof(ReferenceName), typeof(string), typeof(ReferenceUserPropertyControl));
        /// <summary>
        /// Neither ReferenceName nor ReferenceId is read by the code here; the click handler works
        /// only from the data context.
        /// </summary>
        public static readonly DependencyProperty ReferenceIdProperty = DependencyProperty.Register(nameof(ReferenceId), typeof(EntityId), typeof(ReferenceUserPropertyControl));

        public ReferenceUserPropertyControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ReferenceName of the referenced element dependency property.
        /// </summary>
        public string ReferenceName
        {
            get { return (string)GetValue(ReferenceNameProperty); }
            set { SetValue(ReferenceNameProperty, value); }
        }

        /// <summary>
        /// ReferenceId of the referenced element dependency property.
        /// </summary>
        public EntityId ReferenceId
        {
            get { return (EntityId)GetValue(ReferenceIdProperty); }
            set { SetValue(ReferenceIdProperty, value); }
        }

        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The data context is cast directly, so it must be a UserPropertyViewModel, or the
            // cast throws. A new command instance is created on each press and receives null as
            // its second argument.
            new UserPropertyViewOpenReferenceCommand().Execute((UserPropertyViewModel)ReferenceUserPropertyUserControl.DataContext, null);
        }
    }
}
