/*
 * Declares two bindable dependency properties for the import placeholders view: a list of sub
 * elements and a tree view sort criteria value. The static constructor registers both properties
 * once for the type. Plain wrapper properties read and write them through GetValue and SetValue.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Controls
{
	/// <summary>
	/// Interaction logic for ImportPlaceholdersItemsControl.xaml
	/// </summary>
	public partial class ImportPlaceholdersItemsControl : UserControl
	{

        /// <summary>
        /// Runs before any instance exists, so both property fields are set before
        /// InitializeComponent can bind to them.
        /// </summary>
        static ImportPlaceholdersItemsControl()
        {
            // The default list is created once here, so every control that never sets SubElements
            // reads this same instance.
            SubElementsProperty = DependencyProperty.Register( "SubElements", typeof(ObservableCompositeList), typeof(ImportPlaceholdersItemsControl), new PropertyMetadata(new ObservableCompositeList()));
            // Controls that set no sort criteria fall back to Display.
            SubElementsSortCriteriaProperty = DependencyProperty.Register( "SubElementsSortCriteria", typeof(TreeViewSortCriteria), typeof(ImportPlaceholdersItemsControl), new PropertyMetadata(TreeViewSortCriteria.Display));
        }

     
		public ImportPlaceholdersItemsControl()
		{
			this.InitializeComponent();
		}

        public static readonly DependencyProperty SubElementsProperty;

        public static readonly DependencyProperty SubElementsSortCriteriaProperty;

        /// <summary>
        /// WPF bindings and styles call GetValue and SetValue on the property directly, so any
        /// logic added to these accessors would not run for them.
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get
            {
                return (ObservableCompositeList)this.GetValue(ImportPlaceholdersItemsControl.SubElementsProperty);
            }
            set
            {
                this.SetValue(ImportPlaceholdersItemsControl.SubElementsProperty, value);
            }
        }

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get
            {
                return (TreeViewSortCriteria)this.GetValue(SubElementsSortCriteriaProperty);
            }
            set
            {
                this.SetValue(ImportPlaceholdersItemsControl.SubElementsSortCriteriaProperty, value);
            }
        }
    }
}
