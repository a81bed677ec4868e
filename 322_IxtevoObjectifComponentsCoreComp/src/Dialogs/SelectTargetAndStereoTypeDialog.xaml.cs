/*
 * Sizes a target and stereotype selection window from its dialog model. When DataContext changes
 * to a SelectTargetAndStereoTypeDialogModel, the height is computed from how many option rows the
 * model's flags call for. Any other or null DataContext leaves the height unchanged.
 */
using Ixtevo.RiaFramework.RiaXamlView;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using System.Windows;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    ///     Interaction logic for SelectTargetAndStereoTypeDialog.xaml
    /// </summary>
    public partial class SelectTargetAndStereoTypeDialog : Window
    {
        #region constructors

        public SelectTargetAndStereoTypeDialog()
        {
            this.InitializeComponent();
        }

        #endregion

        private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            SelectTargetAndStereoTypeDialogModel model = e.NewValue as SelectTargetAndStereoTypeDialogModel;
            if (model != null)
            {
                // Each of four flags adds one row: stereotype not selectable, stereotype selection
                // not disabled, reference target selectable and ignore-doubles selectable.
                long selectors = 0;
                if (!model.IsStereoTypeSelectable)
                {
                    selectors++;
                }
                if (!model.IsStereoTypeSelectionDisabled)
                {
                    selectors++;
                }
                if (model.IsReferenceTargetSelectable)
                {
                    selectors++;
                }
                if(model.IsIgnoreRequirementDoublesSelectable)
                {
                    selectors++;
                }
                // Each row adds 80 to a base of 90, and the variations filter adds 150. For
                // example, three rows plus the filter give 90 + 240 + 150 = 480. Heights range
                // from 90 to 560.
                long heightFactor = 90 + selectors * 80;
                if (model.IsFilterByVariationsSelectable)
                {
                    heightFactor += 150;
                }
                this.Height = heightFactor;
            }
        }
    }
}
