/*
 * Code-behind for a project-creation form that offers three sources: a local template, a file, and
 * a cloud template. It exposes each tab's selection state and the selected templates as dependency
 * properties. It copies the user's picks (organization, template, cloud template, input file) into
 * the CreateProjectViewModel held in DataContext, and revalidates that view model after each pick.
 * The tab bindings are made only on Loaded, because the tabs are found by name among the logical
 * children.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.RiaFramework.RiaViewModel;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Controls
{
    /// <summary>
    /// Interaction logic for the create project control.
    /// </summary>
    public partial class CreateProjectControl : UserControl
    {
        #region Dependency properties

        /// <summary>
        /// Defaults to false until the binding made on Loaded ties it to TemplateTab.IsSelected.
        /// </summary>
        public static readonly DependencyProperty IsTemplateTabSelectedProperty =
            DependencyProperty.Register("IsTemplateTabSelected", typeof(bool), typeof(CreateProjectControl), new PropertyMetadata(false));

        /// <summary>
        /// Default false; tied two-way to FileTab.IsSelected once the control has loaded.
        /// </summary>
        public static readonly DependencyProperty IsFileTabSelectedProperty =
            DependencyProperty.Register("IsFileTabSelected", typeof(bool), typeof(CreateProjectControl), new PropertyMetadata(false));

        /// <summary>
        /// Default false; tied two-way to CloudTemplateTab.IsSelected once the control has loaded.
        /// </summary>
        public static readonly DependencyProperty IsCloudTemplateTabSelectedProperty =
            DependencyProperty.Register("IsCloudTemplateTabSelected", typeof(bool), typeof(CreateProjectControl), new PropertyMetadata(false));

        /// <summary>
        /// Mirrors the raw selection from the template tree, so it can hold nodes that are not
        /// templates.
        /// </summary>
        public static readonly DependencyProperty SelectedProjectTemplateProperty =
            DependencyProperty.Register("SelectedProjectTemplate", typeof(object), typeof(CreateProjectControl), new PropertyMetadata(null));

        /// <summary>
        /// Mirrors the raw selection from the cloud template list, whatever its type.
        /// </summary>
        public static readonly DependencyProperty SelectedCloudTemplateProperty =
            DependencyProperty.Register("SelectedCloudTemplate", typeof(object), typeof(CreateProjectControl), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to true, while CanSelectTemplateFromCloud below defaults to false.
        /// </summary>
        public static readonly DependencyProperty CanSelectOrganizationProperty =
            DependencyProperty.Register("CanSelectOrganization", typeof(bool), typeof(CreateProjectControl), new PropertyMetadata(true));

        public static readonly DependencyProperty CanSelectTemplateFromCloudProperty =
            DependencyProperty.Register("CanSelectTemplateFromCloud", typeof(bool), typeof(CreateProjectControl), new PropertyMetadata(false));

        #endregion Dependency properties

        #region Properties

        public bool IsTemplateTabSelected
        {
            get { return (bool)GetValue(IsTemplateTabSelectedProperty); }
            set { SetValue(IsTemplateTabSelectedProperty, value); }
        }

        public bool IsFileTabSelected
        {
            get { return (bool)GetValue(IsFileTabSelectedProperty); }
            set { SetValue(IsFileTabSelectedProperty, value); }
        }

        public bool IsCloudTemplateTabSelected
        {
            get { return (bool)GetValue(IsCloudTemplateTabSelectedProperty); }
            set { SetValue(IsCloudTemplateTabSelectedProperty, value); }
        }

        public object SelectedProjectTemplate
        {
            get { return GetValue(SelectedProjectTemplateProperty); }
            set { SetValue(SelectedProjectTemplateProperty, value); }
        }

        public object SelectedCloudTemplate
        {
            get { return GetValue(SelectedCloudTemplateProperty); }
            set { SetValue(SelectedCloudTemplateProperty, value); }
        }

        public bool CanSelectOrganization
        {
            get { return (bool)GetValue(CanSelectOrganizationProperty); }
            set { SetValue(CanSelectOrganizationProperty, value); }
        }

        public bool CanSelectTemplateFromCloud
        {
            get { return (bool)GetValue(CanSelectTemplateFromCloudProperty); }
            set { SetValue(CanSelectTemplateFromCloudProperty, value); }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public CreateProjectControl()
        {
            InitializeComponent();

            // Binding is deferred to Loaded; if Loaded fires again, SetBinding replaces the
            // earlier binding rather than adding a second one.
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // bind IsSelected properties of the tabs
            CreateBinding("TemplateTab", "IsSelected", IsTemplateTabSelectedProperty);
            CreateBinding("FileTab", "IsSelected", IsFileTabSelectedProperty);
            CreateBinding("CloudTemplateTab", "IsSelected", IsCloudTemplateTabSelectedProperty);
        }

        /// <summary>
        /// Binds a dependency property of this control to a property of a named logical child. For
        /// example, ("FileTab", "IsSelected", IsFileTabSelectedProperty) makes IsFileTabSelected
        /// follow the file tab. Because the binding is TwoWay, setting IsFileTabSelected = true
        /// also selects that tab.
        /// </summary>
        private void CreateBinding(string sourceElementName, string propertyName, DependencyProperty targetProperty)
        {
            Binding binding = new Binding(propertyName);
            binding.Source = UiHelper.FindLogicalChildByName<DependencyObject>(this, sourceElementName);
            binding.Mode = BindingMode.TwoWay;
            SetBinding(targetProperty, binding);
        }

        #endregion Constructor

        #region Event handling

        /// <summary>
        /// Acts only when the DataContext is a CreateProjectViewModel and the new selection is an
        /// OrganizationViewModel. A cleared or other selection leaves the previous organization in
        /// the view model.
        /// </summary>
        private void SelectedOrganizationChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if(DataContext is CreateProjectViewModel viewModel)
            {
                if(e.NewValue is OrganizationViewModel organizationViewModel)
                {
                    viewModel.SelectedOrganizationId = organizationViewModel?.EntityId;
                    // The organization's IsTemplate decides CreateAsTemplate; the comparison skips
                    // the assignment when the value already matches.
                    if(viewModel.CreateAsTemplate != organizationViewModel.IsTemplate)
                    {
                        viewModel.CreateAsTemplate = organizationViewModel.IsTemplate;
                    }
                    // Validation runs after both the id and the flag are updated, so it sees a
                    // consistent state.
                    viewModel.ValidateViewModel();
                }
            }
        }

        private void SelectedProjectTemplateChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The raw selection is always mirrored, but the view model's template id changes only
            // for template and template revision nodes.
            SelectedProjectTemplate = e.NewValue;
            if(DataContext is CreateProjectViewModel viewModel && (e.NewValue is ProjectTemplateViewModel || e.NewValue is ProjectTemplateRevisionViewModel))
            {
                // Both accepted types are read through the ViewModel base to get EntityId.
                var selectedTemplate = (ViewModel)e.NewValue;
                viewModel.SelectedTemplateId = selectedTemplate.EntityId;
                viewModel.ValidateViewModel();
            }
        }

        private void SelectedCloudTemplateChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The raw selection is mirrored first; the view model is updated only for
            // AvailableProjectFromCloudStorageViewModel items.
            SelectedCloudTemplate = e.NewValue;
            if(DataContext is CreateProjectViewModel viewModel && e.NewValue is AvailableProjectFromCloudStorageViewModel cloudTemplate)
            {
                viewModel.SelectedTemplateFromCloudStorage = cloudTemplate;
                viewModel.ValidateViewModel();
            }
        }

        private void SelectInputFile(object sender, RoutedEventArgs e)
        {
            string sxmiFile = LocalizationService.Localize("FileFormat_SXMI");
            string allFiles = LocalizationService.Localize("FileFormat_AllFiles");
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.RestoreDirectory = true;
            // The filter is made of display-text/pattern pairs separated by "|", so the first pair
            // (*.sxmi) is the default choice and the second shows all files. RestoreDirectory
            // restores the process's current directory after the dialog closes.
            fileDialog.Filter = string.Format("{0} (*.sxmi)|*.sxmi|{1} (*.*)|*.*", sxmiFile, allFiles);
            bool? dialogResult = fileDialog.ShowDialog();
            // ShowDialog returns false or null on cancel; GetValueOrDefault treats null as false,
            // so only a confirmed choice sets XMIFilePath.
            if(dialogResult.GetValueOrDefault())
            {
                ((CreateProjectViewModel)DataContext).XMIFilePath = fileDialog.FileName;
            }
        }

        #endregion Event handling
    }
}
