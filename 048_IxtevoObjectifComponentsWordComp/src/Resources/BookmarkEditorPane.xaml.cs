/*
 * Code-behind of a bookmark editor pane with one tab per bookmark kind (context property, context
 * collection, diagram graphic, query, dashboard, history table, glossary), each bound to its own
 * view model. Init must run first: it creates those view models, binds them to the tabs and, when
 * connected, fills their choice lists from WordService.DocumentInfo and WordService.ContextInfo.
 * BookmarkEditor always names the view model of the active tab; tab selection switches it,
 * SetBookmarkEditor copies a stored bookmark's settings into the matching tab and selects it, and
 * the insert button hands it out through BookmarkEditorUpdated. Picking a bookmark in the
 * existing-bookmarks box raises BookmarkNavigatorSelectionChanged, and the reconnect button reruns
 * the WordService setup and restores the current editor.
 */
#pragma warning disable 1591

using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeServices;
using Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels;

namespace Ixtevo.Objectif.Components.WordComponent.WordXaml.Resources {
    
    
    /// <summary>
    /// BookmarkEditorPane
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public partial class BookmarkEditorPane : global::Ixtevo.Objectif.Components.WordComponent.WordXaml.Resources.Controls.Pane {
        private bool _contextPropertyExpressionSelectionChanged;
        
        /// <summary>
        /// IsInitialized stays false until Init runs; until then every tab view model property is
        /// null, so Clear and SetBookmarkEditor must not be called before Init.
        /// </summary>
        public BookmarkEditorPane() {
            this.InitializeComponent();
            IsInitialized = false;
        }
        
        /// <summary>
        /// Raised by the insert button with the current BookmarkEditor.
        /// </summary>
        public event BookmarkEditorUpdateHandler BookmarkEditorUpdated;
        
        /// <summary>
        /// Raised with the bookmark ID of the entry picked in the existing-bookmarks combo box.
        /// </summary>
        public event BookmarkNavigatorSelectionHandler BookmarkNavigatorSelectionChanged;
        
        public delegate void BookmarkEditorUpdateHandler(global::Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels.BookmarkEditorViewModel bookmarkEditor);
        
        public delegate void BookmarkNavigatorSelectionHandler(string bookmarkName);
        
        /// <summary>
        /// The tab view models are created in Init and bound to their tabs there; assigning a new
        /// instance later does not rebind the tab.
        /// </summary>
        public global::Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels.ContextPropertyTabViewModel ContextProperty
        {
            get;
            set;
        }
        
        public global::Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels.ContextCollectionTabViewModel ContextCollection
        {
            get;
            set;
        }

        public global::Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels.DiagramGraphicTabViewModel DiagramGraphic
        {
            get;
            set;
        }

        public global::Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels.ContextStereoTypeViewModel ContextStereoType
        {
            get;
            set;
        }
        
        public global::Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels.QueryTabViewModel Query
        {
            get;
            set;
        }
        
        public global::Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels.DashBoardTabViewModel DashBoard
        {
            get;
            set;
        }

        public global::Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels.HistoryTableTabViewModel HistoryTable
        {
            get;
            set;
        }
        
        public global::Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels.GlossaryTabViewModel Glossary
        {
            get;
            set;
        }
        
        /// <summary>
        /// The selection handler is detached while the list is replaced, so a selection change
        /// caused by the swap does not raise BookmarkNavigatorSelectionChanged. Only assignments
        /// through this wrapper get that; a binding that sets the dependency property directly does
        /// not.
        /// </summary>
        public System.Collections.Generic.List<global::Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels.BookmarkInfoViewModel> ExistingBookmarks
        {
            get
            {
                return ((System.Collections.Generic.List<global::Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels.BookmarkInfoViewModel>)(this.GetValue(ExistingBookmarksProperty)));
            }
            set
            {
                this.cbExistingsBookmarks.SelectionChanged -= this.CbExistingBookmarksSelectionChanged;
                this.SetValue(ExistingBookmarksProperty, value);
                this.cbExistingsBookmarks.SelectionChanged += this.CbExistingBookmarksSelectionChanged;
            }
        }
        
        /// <summary>
        /// Settable only inside the pane: Init defaults it to ContextProperty, and tab selection
        /// and ReconnectCick move it to the active tab's view model.
        /// </summary>
        public global::Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels.BookmarkEditorViewModel BookmarkEditor
        {
            get
            {
                return ((global::Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels.BookmarkEditorViewModel)(this.GetValue(BookmarkEditorProperty)));
            }
            private set
            {
                this.SetValue(BookmarkEditorProperty, value);
            }
        }
        
        public global::System.Windows.Controls.Orientation Orientation
        {
            get
            {
                return ((global::System.Windows.Controls.Orientation)(this.GetValue(OrientationProperty)));
            }
            set
            {
                this.SetValue(OrientationProperty, value);
            }
        }
        
        public bool InsertBookmarkAllowed
        {
            get
            {
                return ((bool)(this.GetValue(InsertBookmarkAllowedProperty)));
            }
            set
            {
                this.SetValue(InsertBookmarkAllowedProperty, value);
            }
        }
        
        public bool UpdateBookmarkAllowed
        {
            get
            {
                return ((bool)(this.GetValue(UpdateBookmarkAllowedProperty)));
            }
            set
            {
                this.SetValue(UpdateBookmarkAllowedProperty, value);
            }
        }
        
        public bool LostConnection
        {
            get
            {
                return ((bool)(this.GetValue(LostConnectionProperty)));
            }
            set
            {
                this.SetValue(LostConnectionProperty, value);
            }
        }

        public bool IsInitialized { get; set; }
        
        public static readonly global::System.Windows.DependencyProperty ExistingBookmarksProperty = global::System.Windows.DependencyProperty.Register("ExistingBookmarks", typeof(System.Collections.Generic.List<global::Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels.BookmarkInfoViewModel>), typeof(BookmarkEditorPane), new global::System.Windows.FrameworkPropertyMetadata(new System.Collections.Generic.List<global::Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels.BookmarkInfoViewModel>()));
        
        public static readonly global::System.Windows.DependencyProperty BookmarkEditorProperty = global::System.Windows.DependencyProperty.Register("BookmarkEditor", typeof(global::Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels.BookmarkEditorViewModel), typeof(BookmarkEditorPane), new global::System.Windows.UIPropertyMetadata(null));
        
        /// <summary>
        /// Registered defaults: vertical orientation, insert allowed, update not allowed,
        /// connection not lost, and one list instance that every pane without its own list shares.
        /// </summary>
        public static readonly global::System.Windows.DependencyProperty OrientationProperty = global::System.Windows.DependencyProperty.Register("Orientation", typeof(global::System.Windows.Controls.Orientation), typeof(BookmarkEditorPane), new global::System.Windows.UIPropertyMetadata(global::System.Windows.Controls.Orientation.Vertical));
        
        public static readonly global::System.Windows.DependencyProperty InsertBookmarkAllowedProperty = global::System.Windows.DependencyProperty.Register("InsertBookmarkAllowed", typeof(bool), typeof(BookmarkEditorPane), new global::System.Windows.FrameworkPropertyMetadata(true));
        
        public static readonly global::System.Windows.DependencyProperty UpdateBookmarkAllowedProperty = global::System.Windows.DependencyProperty.Register("UpdateBookmarkAllowed", typeof(bool), typeof(BookmarkEditorPane), new global::System.Windows.FrameworkPropertyMetadata(false));

        public static readonly global::System.Windows.DependencyProperty LostConnectionProperty = global::System.Windows.DependencyProperty.Register("LostConnection", typeof(bool), typeof(BookmarkEditorPane), new global::System.Windows.FrameworkPropertyMetadata(false));
        
        /// <summary>
        /// Steps run in a fixed order: view models are created before they are bound to the tabs,
        /// and BookmarkEditor and LostConnection are set before any data is loaded. With isEnabled
        /// false the pane only shows the lost-connection state and all choice lists stay empty.
        /// </summary>
        public void Init(bool isEnabled)
        {
            // Prevent reinit in case of wrong ribbon-button-state-behaviour
            IsInitialized = true;
            
            // Init Logic Code Behind
            this.cbExistingsBookmarks.SelectionChanged += CbExistingBookmarksSelectionChanged;
            
            // New instances replace any earlier ones, so settings held by previous view models are
            // discarded on every call.
            ContextStereoType = new ContextStereoTypeViewModel();
            ContextProperty = new ContextPropertyTabViewModel();
            ContextCollection = new ContextCollectionTabViewModel();
            DiagramGraphic = new DiagramGraphicTabViewModel();
            Query = new QueryTabViewModel();
            DashBoard = new DashBoardTabViewModel();
            HistoryTable = new HistoryTableTabViewModel();
            Glossary = new GlossaryTabViewModel();
            
            // Init GUI
            this.tbContextStereoType.DataContext = ContextStereoType;
            this.tiContextProperty.DataContext = ContextProperty;
            this.tiContextCollection.DataContext = ContextCollection;
            this.tiDiagramGraphic.DataContext = DiagramGraphic;
            this.tiQuery.DataContext = Query;
            this.tiDashBoardItem.DataContext = DashBoard;
            this.tiHistoryTable.DataContext = HistoryTable;
            this.tiGlossary.DataContext = Glossary;
            
            // Default
            BookmarkEditor = ContextProperty;
            // LostConnection is the inverse of isEnabled, so a pane started without a connection
            // shows the reconnect state.
            LostConnection = !isEnabled;
            
            if (isEnabled)
            {
                ContextStereoType.ContextStereoTypeName = WordService.DocumentInfo.ContextStereoTypeName;
                ContextStereoType.DocumentKind = WordService.DocumentInfo.DocumentKind;
                DiagramGraphic.EntityOrStereotypeIsDiagram = WordService.ContextInfo.EntityOrStereotypeIsDiagram;
                foreach (string key in WordService.ContextInfo.DiagramViewDataTypes)
                {
                    DiagramGraphic.AvailableDiagramViewDataNames.Add(key);
                }

                // Picks the first available diagram view data name, or null when the context has
                // none.
                DiagramGraphic.DiagramViewDataName = DiagramGraphic.AvailableDiagramViewDataNames.FirstOrDefault();
                // Populate collections
                foreach (var kvp in WordService.ContextInfo.PublicCollections.OrderBy(kvp => kvp.Value.LocalizedNavigationPath))
                {
                    // The collections were ordered by their localized navigation path, so they
                    // appear in display-name order; the dictionary key is kept as the pair key and
                    // the type string becomes Value.
                    var collectionInfoViewModel = new CollectionInfoViewModel
                    {
                        Value = kvp.Value.TypeAsString,
                        DisplayName = kvp.Value.LocalizedNavigationPath
                    };
                    ContextCollection.PublicCollections.Add(new KeyValuePair<string, CollectionInfoViewModel>(kvp.Key, collectionInfoViewModel));
                }
                
                // Populate getters
                foreach (var kvp in WordService.ContextInfo.PublicGetters)
                {
                    // Getters are added in the dictionary's own enumeration order, unsorted.
                    ContextProperty.AvailableProperties.Add(new PropertyInfoViewModel(kvp.Key, kvp.Value.TypeAsString, kvp.Value.LocalizedNavigationPath));
                }
                
                // Populate queries and dashboards
                foreach (QueryInfo qi in WordService.ContextInfo.QueryInfos)
                {
                    // Queries without any columns are skipped and never offered.
                    if (qi.Columns.Any())
                    {
                        Query.AvailableQueries.Add(new QueryViewModel
                        {
                            Id = qi.Id,
                            Name = qi.Name,
                            Type = qi.Type,
                            Columns = qi.Columns,
                            StereoTypeName = qi.StereoTypeName,
                            StereoTypeId = qi.StereoTypeId
                        });
                    }
                }
            
                foreach (DashBoardInfo dbi in WordService.ContextInfo.DashBoards)
                {
                    // Every dashboard is copied with all of its items, with no filtering.
                    DashBoardViewModel dashBoardViewModel = new DashBoardViewModel();

                    dashBoardViewModel.Id = dbi.Id;
                    dashBoardViewModel.Name = dbi.Name;

                    dashBoardViewModel.DashBoardItems = new List<DashBoardItemViewModel>();
                    foreach (DashBoardItemInfo info in dbi.DashBoardItems)
                    {
                        DashBoardItemViewModel itemViewModel = new DashBoardItemViewModel();

                        itemViewModel.Id = info.Id;
                        itemViewModel.Name = info.Name;
                        itemViewModel.Type = info.Type;

                        dashBoardViewModel.DashBoardItems.Add(itemViewModel);
                    }

                    DashBoard.AvailableDashBoards.Add(dashBoardViewModel);
                }
            }
        }
        
        /// <summary>
        /// Resets every tab's view model, then deselects all combo boxes. Setting the
        /// existing-bookmarks index to -1 raises SelectionChanged with no added items, so
        /// CbExistingBookmarksSelectionChanged returns without raising navigation.
        /// </summary>
        public void Clear()
        {
            ContextProperty.Clear();
            ContextCollection.Clear();
            ContextCollection.CollectionName = string.Empty;
            ContextCollection.CollectionExpressionPart2 = string.Empty;
            ContextCollection.SortExpression = string.Empty;
            ContextCollection.DocumentTemplate = new KeyValuePair<string, string>(string.Empty, string.Empty);
            Query.Clear();
            DashBoard.Clear();
            HistoryTable.Clear();
            Glossary.Clear();
            DiagramGraphic.Clear();

            this.cbExistingsBookmarks.SelectedIndex = -1;
            this.cbContextPropertyExpression.SelectedIndex = -1;
            this.cbContextCollectionName.SelectedIndex = -1;
            this.cbContextCollectionDocumentTemplate.SelectedIndex = -1;
            this.cbQuery.SelectedIndex = -1;
            this.cbHistoryTable.SelectedIndex = -1;
            this.cbDashBoard.SelectedIndex = -1;
            this.cbDashBoardItem.SelectedIndex = -1;
        }
        
        /// <summary>
        /// A null view model is replaced by a fresh ContextPropertyTabViewModel, so a bookmark
        /// without stored settings opens the context property tab with defaults. Settings are
        /// copied into the pane's existing view models rather than swapping instances, because the
        /// tabs stay bound to those instances. BookmarkEditor is expected to be the selected tab's
        /// view model when the ID and example text are set at the end.
        /// </summary>
        public void SetBookmarkEditor(BookmarkEditorViewModel viewModel, string prefixedBookmarkName)
        {
            if (viewModel == null)
            {
                viewModel = new ContextPropertyTabViewModel();
            }

            if (viewModel is ContextPropertyTabViewModel)
            {
                var temporaryViewModel = (ContextPropertyTabViewModel)viewModel;
                ContextProperty.ContextExpression = temporaryViewModel.ContextExpression;
                ContextProperty.AllowUpscaling = temporaryViewModel.AllowUpscaling;
                {
                    if (!string.IsNullOrEmpty(temporaryViewModel.DocumentTemplate.Key) &&
                        !ContextProperty.ValidDocumentTemplates.Contains(temporaryViewModel.DocumentTemplate))
                    {
                        // This condition is true, when another bookmark with the same local name is selected, but the
                        // namespace does not match. If possible, determine the correct template name based on
                        // the redundant prefixed bookmark names from the template
                        string modifiedTemplateGuid;
                        // For example, a stored template ("A", "Report") that is no longer valid
                        // becomes ("B", "Report") when the mapping holds "B" for the prefixed
                        // bookmark name; without a mapping entry the stored pair is kept
                        // unchanged.
                        if (WordService.ContextInfo.BookmarkToTemplateGuidMapping.TryGetValue(prefixedBookmarkName, out modifiedTemplateGuid))
                        {
                            ContextProperty.DocumentTemplate =
                                new KeyValuePair<string, string>(modifiedTemplateGuid, temporaryViewModel.DocumentTemplate.Value);
                        }
                        else
                        {
                            ContextProperty.DocumentTemplate = temporaryViewModel.DocumentTemplate;
                        }
                    }
                    else
                    {
                        ContextProperty.DocumentTemplate = temporaryViewModel.DocumentTemplate;
                    }
                }
                this.tiContextProperty.IsSelected = true;
            }
            else if (viewModel is ContextCollectionTabViewModel)
            {
                var temporaryViewModel = (ContextCollectionTabViewModel)viewModel;
                ContextCollection.CollectionName = temporaryViewModel.CollectionName;
                ContextCollection.CollectionExpressionPart2 = temporaryViewModel.CollectionExpressionPart2;
                ContextCollection.SortExpression = temporaryViewModel.SortExpression;
                {
                    if (!string.IsNullOrEmpty(temporaryViewModel.DocumentTemplate.Key) &&
                        !ContextCollection.ValidDocumentTemplates.Contains(temporaryViewModel.DocumentTemplate))
                    {
                        // This condition is true, when another bookmark with the same local name is selected, but the
                        // namespace does not match. If possible, determine the correct template name based on
                        // the redundant prefixed bookmark names from the template
                        string modifiedTemplateGuid;
                        if (WordService.ContextInfo.BookmarkToTemplateGuidMapping.TryGetValue(prefixedBookmarkName, out modifiedTemplateGuid))
                        {
                            ContextCollection.DocumentTemplate =
                                new KeyValuePair<string, string>(modifiedTemplateGuid, temporaryViewModel.DocumentTemplate.Value);
                        }
                        else
                        {
                            ContextCollection.DocumentTemplate = temporaryViewModel.DocumentTemplate;
                        }
                    }
                    else
                    {
                        ContextCollection.DocumentTemplate = temporaryViewModel.DocumentTemplate;
                    }
                }
                // The stored view model takes the collection tab's example text, so the
                // ExampleText set at the end shows the text of the pane's collection view model.
                temporaryViewModel.ExampleText = ContextCollection.ExampleText;
                this.tiContextCollection.IsSelected = true;
            }
            else if (viewModel is DiagramGraphicTabViewModel)
            {
                DiagramGraphic.DiagramViewDataName = ((DiagramGraphicTabViewModel)viewModel).DiagramViewDataName;
                DiagramGraphic.AllowUpscaling = ((DiagramGraphicTabViewModel)viewModel).AllowUpscaling;
                this.tiDiagramGraphic.IsSelected = true;
            }
            else if (viewModel is QueryTabViewModel)
            {
                var temporaryViewModel = (QueryTabViewModel)viewModel;
                Query.SelectedTableStyle = temporaryViewModel.SelectedTableStyle;
                Query.QueryId = temporaryViewModel.QueryId;
                this.tiQuery.IsSelected = true;
            }
            else if (viewModel is DashBoardTabViewModel)
            {
                var temporaryViewModel = (DashBoardTabViewModel)viewModel;
                DashBoard.DashBoardId = temporaryViewModel.DashBoardId;
                DashBoard.DashBoardItemId = temporaryViewModel.DashBoardItemId;
                DashBoard.AllowUpscaling = temporaryViewModel.AllowUpscaling;
                this.tiDashBoardItem.IsSelected = true;
            }
            else if (viewModel is HistoryTableTabViewModel)
            {
                var temporaryViewModel = (HistoryTableTabViewModel)viewModel;
                HistoryTable.SelectedTableStyle = temporaryViewModel.SelectedTableStyle;
                HistoryTable.HistoryTableId = temporaryViewModel.HistoryTableId;
                this.tiHistoryTable.IsSelected = true;
            }
            else if (viewModel is GlossaryTabViewModel)
            {
                // The glossary tab has no settings to copy; only the tab is selected.
                this.tiGlossary.IsSelected = true;
            }
            // A null bookmark name is stored as an empty ID.
            BookmarkEditor.BookmarkID = prefixedBookmarkName ?? string.Empty;
            BookmarkEditor.ExampleText = viewModel.ExampleText;
        }
        
        private void TcBookmarkEditorSelectionChanged(object sender, global::System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from the combo boxes inside the tabs, so only events
            // raised by the tab control itself may switch the editor.
            TabControl tabControl = e.OriginalSource as TabControl;
            if (tabControl == null || tabControl != this.tcBookmarkEditor) return;
            
            if (e.AddedItems == null || e.AddedItems.Count == 0) return;
            TabItem tabItem = (TabItem)e.AddedItems[0];
            // A tab whose DataContext is not a BookmarkEditorViewModel leaves BookmarkEditor null.
            BookmarkEditor = tabItem.DataContext as BookmarkEditorViewModel;
        }

        private void BtnInsertClick(object sender, global::System.Windows.RoutedEventArgs e)
        {
            // With no subscribers the insert button does nothing.
            if (BookmarkEditorUpdated != null)
            {
                BookmarkEditorUpdated(BookmarkEditor);
            }
        }
        
        private void BtnCloseClick(object sender, global::System.Windows.RoutedEventArgs e)
        {
            FirePaneClosed();
        }

        private void CbDiagramViewDataNameSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems == null || e.AddedItems.Count == 0) return;
            string selectedOption = e.AddedItems[0].ToString();
            // The name is assigned only when it differs, which avoids a redundant property change.
            if (!selectedOption.Equals(DiagramGraphic.DiagramViewDataName))
            {
                DiagramGraphic.DiagramViewDataName = selectedOption;
            }
            
            // Marking the event handled stops this selection change from bubbling further up to
            // the tab control.
            e.Handled = true;
        }
        
        /// <summary>
        /// Climbs the logical tree from the pane's parent's parent until a node whose direct base
        /// type is Window. The pane's own Parent is never tested, and a window class that derives
        /// from a Window subclass is not matched.
        /// </summary>
        private Window GetWindow()
        {
            DependencyObject parent = Parent;
            do
            {
                parent = LogicalTreeHelper.GetParent(parent);
            } while (parent.GetType().BaseType != typeof(Window));
            return parent as Window;
        }
        
        private void ButtonGoToPreviousBookmark(object sender, RoutedEventArgs e)
        {
            // Wraps backwards: at the first entry, or with nothing selected (-1), it jumps to the
            // last entry. With three bookmarks, index 0 becomes 2.
            if (this.cbExistingsBookmarks.SelectedIndex > 0)
            {
                this.cbExistingsBookmarks.SelectedIndex--;
            }
            else
            {
                this.cbExistingsBookmarks.SelectedIndex = this.cbExistingsBookmarks.Items.Count - 1;
            }
        }
        
        private void ButtonGoToNextBookmark(object sender, RoutedEventArgs e)
        {
            // Wraps forwards: with three bookmarks, index 2 becomes 0, and no selection (-1) moves
            // to index 0.
            if (this.cbExistingsBookmarks.SelectedIndex < this.cbExistingsBookmarks.Items.Count - 1)
            {
                this.cbExistingsBookmarks.SelectedIndex++;
            }
            else
            {
                this.cbExistingsBookmarks.SelectedIndex = 0;
            }
        }
        
        private void CbExistingBookmarksSelectionChanged(object sender, global::System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ComboBox cbBookmarks = sender as ComboBox;
            if (cbBookmarks == null) return;
            
            // The event is raised on the pane found in the combo box's DataContext, not directly
            // on this instance, and only when both this pane's and that pane's event have
            // subscribers.
            BookmarkEditorPane bookmarkEditor = cbBookmarks.DataContext as BookmarkEditorPane;
            string bookmarkName = null;
            if (e.AddedItems.Count > 0 && (e.AddedItems[0] is BookmarkInfoViewModel))
            {
                bookmarkName = (e.AddedItems[0] as BookmarkInfoViewModel).BookmarkID;
            }
            // Nothing happens for a deselection, for an item that is not a BookmarkInfoViewModel,
            // or for an empty bookmark ID.
            if (string.IsNullOrEmpty(bookmarkName) || bookmarkEditor == null) return;

            if (BookmarkNavigatorSelectionChanged != null)
            {
                if (bookmarkEditor.BookmarkNavigatorSelectionChanged != null)
                {
                    bookmarkEditor.BookmarkNavigatorSelectionChanged(bookmarkName);
                }
            }
        }
        
        private void RestartCick(object sender, global::System.Windows.RoutedEventArgs e)
        {
            WordService.RestartClient();
        }
        
        private void ReconnectCick(object sender, global::System.Windows.RoutedEventArgs e)
        {
            bool isConnectedToServer;
            bool mainSystemIsOpen;
            WordService.CheckConnection(out mainSystemIsOpen, out isConnectedToServer);

            // A reconnect proceeds only when the main system is open and the server connection is
            // up; otherwise a message tells which of the two is missing.
            if (mainSystemIsOpen && isConnectedToServer)
            {
                // If connection is possible now, reinit code and load data
                WordService.EnsureSystemIsOpen();
                // The current editor is kept so its settings and bookmark ID can be restored after
                // the re-init.
                var backupBookmarkEditor = BookmarkEditor;
                WordService.Init(WordService.DocumentInfo, true); // re-init
                // When WordService still reports itself as not initialized, the pane reruns its
                // own Init(true), which recreates the view models and refills the lists; otherwise
                // only the lost-connection state is cleared.
                if (!WordService.IsInitialized)
                {
                    Init(true);
                }
                else
                {
                    LostConnection = false;
                }

                // BookmarkEditor is pointed at the selected tab's view model again, since Init may
                // have replaced the instance it referred to.
                TabItem selectedTab = this.tcBookmarkEditor.SelectedItem as TabItem;
                if (selectedTab != null && selectedTab.DataContext is BookmarkEditorViewModel)
                {
                    BookmarkEditor = (BookmarkEditorViewModel)selectedTab.DataContext;
                }
                // Reapplies the saved settings to the matching tab, using the saved editor's own
                // bookmark ID.
                SetBookmarkEditor(backupBookmarkEditor, backupBookmarkEditor.BookmarkID);
            }
            else
            {
                if (!isConnectedToServer)
                {
                    MessageBox.Show(Localize("Msg_Question_Reconnect_NotConnectedToServer"), Localize("Caption_Question_Reconnect_NotConnectedToServer"), MessageBoxButton.OK);
                }
                else
                {
                    MessageBox.Show(Localize("Msg_Question_Reconnect"), Localize("Caption_Question_Reconnect"), MessageBoxButton.OK);                    
                }
            }
        }
        
        private static string Localize(string localizationKey)
        {
            // Resolves the text through the shared LocalizationManager instance and converts the
            // result to a string.
            return Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization.LocalizationManager.Instance.Localize(localizationKey, true, false, false).ToString();
        }
    }
}

#pragma warning restore 1591
