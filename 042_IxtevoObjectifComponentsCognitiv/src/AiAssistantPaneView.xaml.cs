/*
 * Code-behind for a WPF pane that exposes four boolean dependency properties, splits
 * collection-view items into existing and new ones, resizes a description field and forwards a
 * button click to a command on its view model. The two filter handlers decide membership from the
 * item's EntityId alone, so every ViewModel item passes exactly one of them. ShowExistingItems is
 * driven inversely by a toggle: checking it hides existing items. The open-dialog button reads the
 * pane's DataContext at click time and hands it to the default-command extension together with the
 * current keyboard modifiers.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.RichTextEditor;
using Ixtevo.RiaFramework.RiaViewModel.Extensions;
using ViewModel = Ixtevo.RiaFramework.RiaViewModel.ViewModel;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent
{
    namespace CognitiveServicesXaml.Resources.Views
    {
        /// <summary>
        /// Interaction logic for AiAssistantPaneView.xaml
        /// </summary>
        public partial class AiAssistantPaneView : INotifyPropertyChanged
        {
            #region Dependency properties

            /// <summary>
            /// Defaults to true, and the constructor sets it to true again; only the filter
            /// toggle's Checked handler turns it off.
            /// </summary>
            public static readonly DependencyProperty ShowExistingItemsProperty =
                DependencyProperty.Register
                (
                    "ShowExistingItems",
                    typeof( bool ),
                    typeof( AiAssistantPaneView ),
                    new PropertyMetadata( true )
                );

            public static readonly DependencyProperty PromptEditIsExpandedProperty =
                DependencyProperty.Register
                (
                    "PromptEditIsExpanded",
                    typeof( bool ),
                    typeof( AiAssistantPaneView ),
                    new PropertyMetadata( false )
                );

            public static readonly DependencyProperty IsLoadingProperty =
                DependencyProperty.Register
                (
                    "IsLoading",
                    typeof( bool ),
                    typeof( AiAssistantPaneView ),
                    new PropertyMetadata( false )
                );

            public static readonly DependencyProperty IsGeneratingProperty =
                DependencyProperty.Register
                (
                    "IsGenerating",
                    typeof( bool ),
                    typeof( AiAssistantPaneView ),
                    new PropertyMetadata( false )
                );

            #endregion

            #region Default constructor

            /// <summary>
            /// ShowExistingItems is assigned after InitializeComponent, so it is true once the XAML
            /// has loaded.
            /// </summary>
            public AiAssistantPaneView()
            {
                InitializeComponent();
                ShowExistingItems = true;
            }

            #endregion

            #region Public members

            public event PropertyChangedEventHandler PropertyChanged;

            public bool ShowExistingItems
            {
                get => (bool)GetValue( ShowExistingItemsProperty );
                set => SetValue( ShowExistingItemsProperty, value );
            }

            public bool PromptEditIsExpanded
            {
                get => (bool)GetValue( PromptEditIsExpandedProperty );
                set => SetValue( PromptEditIsExpandedProperty, value );
            }

            public bool IsLoading
            {
                get => (bool)GetValue( IsLoadingProperty );
                set => SetValue( IsLoadingProperty, value );
            }

            public bool IsGenerating
            {
                get => (bool)GetValue( IsGeneratingProperty );
                set => SetValue( IsGeneratingProperty, value );
            }

            #endregion                                                                        
            
            #region Event handling methods


            #region ItemGenerationFilter

            /// <summary>
            /// Checking the toggle means "hide existing", which is why the checked state maps to
            /// false and the unchecked state to true.
            /// </summary>
            private void ExistingItemsFilter_Checked( Object sender, RoutedEventArgs e )
            {
                ShowExistingItems = false;
            }

            private void ExistingItemsFilter_Unchecked( Object sender, RoutedEventArgs e )
            {
                ShowExistingItems = true;
            }

            /// <summary>
            /// CollectionViewSource filter: an item passes only if it is a ViewModel with a
            /// non-null EntityId. Anything else is rejected, including non-ViewModel items and a
            /// null item.
            /// </summary>
            private void ExistingItemsFilter( Object sender, FilterEventArgs e )
            {
                if ( e.Item is ViewModel viewModel && viewModel.EntityId != null )
                {
                    e.Accepted = true;
                    return;
                }

                e.Accepted = false;
            }

            /// <summary>
            /// Mirror of ExistingItemsFilter: a ViewModel with EntityId null passes here and fails
            /// there. Non-ViewModel items fail both filters.
            /// </summary>
            private void NewItemsFilter( Object sender, FilterEventArgs e )
            {
                if ( e.Item is ViewModel viewModel && viewModel.EntityId == null )
                {
                    e.Accepted = true;       
                    return;
                }

                e.Accepted = false;
            }

            #endregion

            #region ContextElementDescriptionToggleButton

            /// <summary>
            /// Expanding uses the field's MaxHeight as a concrete Height. MaxHeight must be set to
            /// a finite value in XAML, because WPF rejects infinity, the default MaxHeight, as a
            /// Height.
            /// </summary>
            private void ContextElementDescriptionToggleButton_Checked( Object sender, RoutedEventArgs e )
            {
                ContextElementDescriptionField.Height = ContextElementDescriptionField.MaxHeight;
            }

            private void ContextElementDescriptionToggleButton_Unchecked( Object sender, RoutedEventArgs e )
            {
                ContextElementDescriptionField.Height = ContextElementDescriptionField.MinHeight;
            }

            #endregion

            #region OpenFormDialogButton

            /// <summary>
            /// The "as" cast gives null when DataContext is not an AiAssistantPaneViewModel. The
            /// same object is passed as both command arguments, and the modifier keys are sampled
            /// when the click is handled.
            /// </summary>
            private void OpenFormDialogButton_Click( object sender, RoutedEventArgs e )
            {
                var viewModel = DataContext as AiAssistantPaneViewModel;

                DefaultCommandExtension.ExecuteDefaultCommand
                (
                    viewModel,
                    viewModel,
                    ClientKind.Client,
                    Keyboard.Modifiers.AreRedirectionKeysPressed() );
            }

            #endregion
            #endregion
        }
    }
}
