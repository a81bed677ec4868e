using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Linq;
using System.Xml.XPath;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Controls.Events;
using Infragistics.Windows.DockManager;
using Infragistics.Windows.DockManager.Events;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Extensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Settings;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml
{
    /// <summary>
    /// ContentPane Deserialization must:
    /// 1) initialize the window with a datacontext of the right type
    /// 2) Add datacontext listener, so the windowtitle can be updated every time the ViewModel name changes.
    /// 
    /// </summary>
    public class WpfPaneService : IWpfPaneService
    {
        /// <summary>
        /// Diese Klasse enthält alle Namen der öffentlichen Container im Weprojekt
        /// (Alle Container vom Typ Infragistics.Windows.Dockmanager.SplitPane)
        /// </summary>
        private static class ContainerName
        {
            /// <summary>
            /// These strings are resolved with DockManager.FindName in InitTabGroupPaneForContainer
            /// and CreateNewContentPaneInContainer, so each must equal the x:Name of a SplitPane in
            /// the dock manager's name scope; a name that does not resolve makes the first method
            /// do nothing and the second throw.
            /// </summary>
            public const string DiagramPreviewAreaSplitPane = "DiagramPreviewAreaSplitPane";
            public const string ModelTreeviewSplitPane = "ModelTreeviewSplitPane";
            public const string LeftDockAreaSplitPane = "LeftDockAreaSplitPane";
            public const string BottomDockLeftAreaSplitPane = "BottomDockLeftAreaSplitPane";
            public const string MainDiagramArea = "MainDiagramArea";
            public const string MainDiagramHostAreaSplitPane = "MainDiagramHostAreaSplitPane";
        }

        /// <summary>
        /// A plain StringWriter reports UTF-16 as its Encoding, and XElement.Save writes the XML
        /// declaration from the writer's encoding; overriding Encoding makes the declaration
        /// written by XElementToStringWithDeclaration name utf-8 even though the text is held in a
        /// StringBuilder.
        /// </summary>
        private class Utf8StringWriter : StringWriter
        {
            public Utf8StringWriter(StringBuilder stringBuilder)
                : base(stringBuilder)
            {
            }

            public override Encoding Encoding => Encoding.UTF8;
        }

        /// <summary>
        /// Immutable pair of a pane location and an integer extent; both values are fixed by the
        /// constructor because the setters are private.
        /// </summary>
        private class SplitPaneValues
        {
            public PaneLocation Location { get; private set; }
            public int Extent { get; private set; }

            public SplitPaneValues(PaneLocation location, int extent)
            {
                Location = location;
                Extent = extent;
            }
        }

        /// <summary>
        /// Snapshot of the dock manager layout taken in the constructor before any layout is
        /// loaded. LoadLayout falls back to it when a serialized pane name fails the context check
        /// or when loading throws. It stays null when the constructor is given a null path.
        /// </summary>
        private readonly string EmptyLayout;
        private static readonly ILog _logger = LogManager.GetLogger(typeof (WpfPaneService));

        /// <summary>
        /// Names of serialized panes that are not the selected tab of their tab group, filled by
        /// LoadLayout before the dock manager loads. DockManager_OnInitializePaneContent reads it
        /// to give those panes Background dispatcher priority; it is null until the first
        /// LoadLayout, which the null-conditional read there allows for.
        /// </summary>
        private ConcurrentBag<string> _contentPaneNamesToLoadInBackground;

        /// <summary>
        /// Set only in the constructor; every pane query in this class goes through GetPanes on
        /// this instance.
        /// </summary>
        public XamDockManager DockManager { get; private set; }

        /// <summary>
        /// Static, and read by the static GetDocumentTabGroupPane; constructing another
        /// WpfPaneService replaces the value seen by every instance.
        /// </summary>
        public static DocumentContentHost DocumentContentHost { get; private set; }

        /// <summary>
        /// Dient zur Ermittlung des letzten Kontext Identifiers für Panes
        /// </summary>
        private readonly PaneHelper _paneService = new PaneHelper();

        #region Constructor

        /// <param name="pathToDockManager">
        /// Namen der Frameworkelemente in der Hierachie, in der das DockManager-Element liegt.
        /// </param>
        public WpfPaneService(IList<string> pathToDockManager)
        {
            // A null path leaves the instance without a dock manager: DockManager,
            // DocumentContentHost and EmptyLayout are not set, so members that reach DockManager
            // cannot be used.
            if (pathToDockManager == null)
            {
                return;
            }

            // FindFrameworkElement walks the names from the main window downwards; the cast here
            // throws InvalidCastException when the last element is not a XamDockManager.
            DockManager = (XamDockManager) FindFrameworkElement(pathToDockManager);
            // The document host is found by its own fixed two-step path, independent of
            // pathToDockManager; the as-cast yields null when the element is missing or of another
            // type.
            DocumentContentHost =
                FindFrameworkElement(new[] {"WorkspaceControl", "MainDocumentContentHost"}) as
                    DocumentContentHost;

            // Subscribing here routes every pane the dock manager restores in later LoadLayout
            // calls through DockManager_OnInitializePaneContent, where the view model is rebuilt.
            DockManager.InitializePaneContent += DockManager_OnInitializePaneContent;

            // Taken after the subscription but before any pane has been added by this service, so
            // it records the starting layout that LoadLayout can return to.
            EmptyLayout = DockManager.SaveLayout();
        }

        #endregion //Constructor

        /// <summary>
        /// Called for each pane the dock manager restores from a layout. It ends in one of four
        /// ways: NewPane is cleared (no SerializationId), the pane is closed (name has no context
        /// part), the pane is left as restored (view model type unknown), or the pane gets a
        /// throbber and handlers now and its real view later. In the last case the view model is
        /// built on a thread-pool task and the view is installed in a dispatched action whose
        /// priority depends on whether the pane was the selected tab in the layout.
        /// </summary>
        private void DockManager_OnInitializePaneContent(object sender, InitializePaneContentEventArgs e)
        {
            // helpEntryName must have valid syntax. Otherwise do not add ContentPane 
            string paneComponentName = e.NewPane.SerializationId;
            if (string.IsNullOrEmpty(paneComponentName))
            {
                // Clearing NewPane means no pane object is supplied for this layout entry.
                e.NewPane = null;
                return;
            }

            // 8.x Layout::: Don't load layout if no EntityId was serialized
            if (!PaneName.CheckContextPartOfPaneName(e.NewPane.Name))
            {
                // saveSettings false detaches Pane_OnClosing_SaveSettings for this close, so no
                // settings are written for a pane that never received a view model.
                ClosePanes(new[] {e.NewPane}, PaneCloseAction.RemovePane, false);
                return;
            }

            string viewModelName;
            // The bool result is not checked; whatever the out parameter holds is passed on, and
            // the factory lookup below decides whether the pane is loaded.
            SerializationId.TryParseViewModelTypeFullName(paneComponentName,
                out viewModelName);

            Type viewModelType;
            if (!ViewModelFactory.TryGetViewModelTypeByFullName(viewModelName, out viewModelType))
            {
                // For an unknown type the pane stays as the dock manager restored it: no handlers,
                // no throbber, no view model.
                return;
            }

            try
            {
                // The wait cursor is tied to the view model type; the finally block resets it as
                // soon as the background task has been started, not when the view model is ready.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, viewModelType);

                // Placeholder content shown until the dispatched action replaces Content or closes
                // the pane.
                e.NewPane.Content = new LoadingThrobber();
                e.NewPane.SaveInLayout = true;
                e.NewPane.CloseAction = PaneCloseAction.RemovePane;
                // The lifecycle handlers are attached before the asynchronous load, so a pane
                // closed while still showing the throbber still runs them; at that point its
                // DataContext is not yet a view model.
                e.NewPane.Closing += Pane_OnClosing_SaveSettings;
                e.NewPane.Closing += Pane_OnClosing_RemoveViewModelsFromFactory;
                e.NewPane.Loaded += Pane_OnLoaded_AddToDictionary;
                e.NewPane.Closed += Pane_OnClosed_RemoveFromDictionary;

                // Incremented once per pane here and decremented once in the finally block of the
                // dispatched action, whichever branch that action takes, so the count returns to
                // its starting value when all scheduled panes have finished.
                _paneService.AddPaneLoadingCount(1);
                // The lambdas run after this handler has returned, so they capture this local pane
                // rather than reading the event args.
                var pane = e.NewPane;

                // Example: a serialized tab group with panes A, B, C and selectedIndex 1 puts A
                // and C in the bag, so they load at Background priority while B loads at Loaded
                // priority, which the dispatcher runs first. Before any LoadLayout the bag is null
                // and every pane gets Loaded.
                DispatcherPriority priority = _contentPaneNamesToLoadInBackground?.Contains(pane.Name) == true ? DispatcherPriority.Background : DispatcherPriority.Loaded;

                // Only TryBuildViewModel runs on the thread-pool thread; all work on the pane is
                // handed to AsyncDispatch so that it touches WPF objects from the dispatcher.
                Action action = () =>
                {
                    ViewModel builtViewModel = null;
                    // The bool result is not read; a failed build leaves builtViewModel null,
                    // which selects the close branch below.
                    TryBuildViewModel(paneComponentName, out builtViewModel);

                    ViewModelService.ViewService.AsyncDispatch(new Action(() =>
                    {
                        try
                        {
                            if (builtViewModel != null)
                            {
                                // The view is the application resource keyed by the view model's
                                // type, with its DataContext already set to builtViewModel.
                                var resource = GetResourceAndSetDataContext(builtViewModel);
                                // A Window is excluded because WPF does not allow a Window to be
                                // the content of another element; such a resource takes the close
                                // branch like a missing one.
                                if (resource != null && !(resource is Window))
                                {
                                    // For a ContentPaneContainer the pane's Foreground and Header
                                    // follow the container's own properties through bindings to
                                    // the pane's Content, so the container supplies its header.
                                    if (resource is ContentPaneContainer)
                                    {
                                        pane.SetBinding(Control.ForegroundProperty,
                                            new Binding {Path = new PropertyPath("Content.Foreground"),
                                                RelativeSource = new RelativeSource(RelativeSourceMode.Self)});
                                        pane.SetBinding(HeaderedContentControl.HeaderProperty,
                                            new Binding {Path = new PropertyPath("Content.Header"),
                                                RelativeSource = new RelativeSource(RelativeSourceMode.Self)});
                                    }

                                    // Content is set before DataContext so that the view, whose
                                    // DataContext is the built view model, is what the pane's
                                    // DataContext is copied from.
                                    pane.Content = resource;
                                    pane.DataContext = resource.DataContext;

                                    // Set Properties for ContentPane
                                    SetPaneProperties(pane);

                                    // Set ontent pane header and add EventHandlers
                                    if (pane.DataContext is ViewModel)
                                    {
                                        var vm = pane.DataContext as ViewModel;
                                        // The name-based header binding is applied only to panes
                                        // marked for the document host that have no header yet, so
                                        // a header supplied by the container bindings above is
                                        // kept.
                                        if (pane.Name.Contains("AllowedInDocumentHost") &&
                                            pane.Header == null)
                                        {
                                            SetContentPaneHeaderToNameBinding(vm, pane);
                                        }

                                        // Deleting the view model later closes its document-host
                                        // panes through ViewModel_OnDeleted.
                                        vm.Deleted += ViewModel_OnDeleted;
                                    }

                                    if (resource is IClosable closableControl)
                                    {
                                        // A closable view can veto closing: CanClose returning
                                        // false cancels the pane's close.
                                        pane.Closing += (closingSender, closingArgs) =>
                                        {
                                            if (!(closingSender is ContentPane))
                                            {
                                                return;
                                            }

                                            if (closableControl != null && !closableControl.CanClose())
                                            {
                                                closingArgs.Cancel = true;
                                            }
                                        };

                                        // The view's Close runs only when the pane is actually
                                        // removed; a pane closed with HidePane keeps its view
                                        // open.
                                        pane.Closed += (closedSender, closedArgs) =>
                                        {
                                            var senderAsContentPane = closedSender as ContentPane;
                                            if (senderAsContentPane == null ||
                                                senderAsContentPane.CloseAction != PaneCloseAction.RemovePane)
                                            {
                                                return;
                                            }

                                            if (closableControl != null)
                                            {
                                                closableControl.Close();
                                            }
                                        };
                                    }
                                }
                                else
                                {
                                    // RemovePane is set before the Close command so the restored
                                    // pane is removed rather than hidden, which also lets the
                                    // RemovePane-only closing and closed handlers run.
                                    pane.CloseAction = PaneCloseAction.RemovePane;

                                    // defered execution to clear the contentpane after loaded event;
                                    pane.ExecuteCommand(ContentPaneCommands.Close);
                                }
                            }
                            else
                            {
                                // Same removal when no view model could be built from the
                                // SerializationId.
                                pane.CloseAction = PaneCloseAction.RemovePane;

                                // defered execution to clear the contentpane after loaded event;
                                pane.ExecuteCommand(ContentPaneCommands.Close);
                            }
                        }
                        finally
                        {
                            // Runs even if installing the view throws, keeping the loading count
                            // balanced.
                            _paneService.AddPaneLoadingCount(-1);
                        }
                    }), priority);
                };

                // Starts the build on a thread-pool thread; this handler returns immediately and
                // the dock manager continues with the next pane.
                Task.Factory.StartNew(action);
            }
            finally
            {
                // Resets the cursor set at the start of the try, also on the early paths that
                // throw before the task is started.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Static so that ClosePanes, itself static, can detach and reattach this exact method
        /// group by delegate equality. The pane's DataContext is passed as ISettingsView, which is
        /// null when the DataContext is not one.
        /// </summary>
        private static void Pane_OnClosing_SaveSettings(object sender, PaneClosingEventArgs e)
        {
            var paneAsFrameworkElement = sender as FrameworkElement;
            if (paneAsFrameworkElement != null)
            {
                SettingService.SaveSettings(ApplicationService.Application.ToViewModel(),
                    paneAsFrameworkElement.DataContext as ISettingsView);
            }
        }

        /// <summary>
        /// Acts only on RemovePane closes. The view model is removed from the factory unless
        /// PaneViewModelService holds a view model for the active context under the same
        /// InstanceId; view models stored there by SaveDataContextForContextChange therefore
        /// survive the close.
        /// </summary>
        private void Pane_OnClosing_RemoveViewModelsFromFactory(object sender, PaneClosingEventArgs e)
        {
            var pane = sender as ContentPane;
            if (pane == null)
            {
                return;
            }

            if (pane.CloseAction != PaneCloseAction.RemovePane)
            {
                return;
            }

            ViewModel viewModel = pane.DataContext as ViewModel;
            if (viewModel != null)
            {
                if (PaneViewModelService.GetPaneViewModelForActiveContext(viewModel.InstanceId) == null)
                {
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModel, true);
                }
            }
        }

        /// <summary>
        /// The context record is dropped only when the pane is removed; a hidden pane keeps its
        /// record, so context filters such as ShowFloatingPanes still find it.
        /// </summary>
        private void Pane_OnClosed_RemoveFromDictionary(object sender, PaneClosedEventArgs e)
        {
            var pane = sender as ContentPane;
            if (pane != null && pane.CloseAction == PaneCloseAction.RemovePane)
            {
                _paneService.RemoveContextForPane(pane);
            }
        }

        /// <summary>
        /// Records the active context for a pane once it is loaded. Context-independent panes are
        /// never recorded, which is why GetAllPanes without an active context includes them. A
        /// visible pane is recorded only when there is an active context; if storing fails or
        /// anything throws, the pane is removed without saving settings.
        /// </summary>
        private void Pane_OnLoaded_AddToDictionary(object sender, EventArgs e)
        {
            var pane = sender as ContentPane;
            if (pane == null)
            {
                return;
            }

            if (IsPaneContextIndependent(pane))
            {
                return;
            }

            try
            {
                if (pane.Visibility == Visibility.Visible)
                {
                    if (PaneHelper.GetActiveContextEntityId() != null)
                    {
                        if (!_paneService.StoreActiveContextForPane(pane))
                        {
                            ClosePanes(new[] {pane}, PaneCloseAction.RemovePane, false);
                        }
                    }
                }
            }
            catch
            {
                ClosePanes(new[] {pane}, PaneCloseAction.RemovePane, false);
            }
        }

        /// <summary>
        /// Rebuilds a view model from a SerializationId in one of two formats. The entity-backed
        /// format carries type name, entity id, instance id, data service kind, parent ids and XML
        /// data; the plain format carries type name and instance id. Both first look for a view
        /// model stored for the active context under the instance id. Any exception makes the
        /// method return false with a null view model.
        /// </summary>
        private bool TryBuildViewModel(string serializationId, out ViewModel viewModel)
        {
            try
            {
                // 8.x Layout::: Read the serialized ViewModelTypeFullName, EntityId and InstanceId from `contentPane.SerialzationId`
                // 8.x Layout::: It is possible that there is a ViewModel with the same InstanceId and EntityId already in the 
                // 8.x Layout::: factory in this case the InstanceId and EntityId are changed and the factory might get 
                // 8.x Layout::: an EntityId which already exists. In this case the ViewModel factory removes the EntityId 
                string viewModelTypeFullName = null;
                // Defaults for values the parser may leave unchanged: instance id -1 and the view
                // data service kind.
                EntityId entityId = null;
                EntityId parentId = null;
                EntityId revisionParentId = null;
                DataServiceKind dataServiceKind = DataServiceKind.ViewDataService;
                long instanceId = -1;
                XElement serializedViewModelData = null;

                if (SerializationId.TryParseEntityBackedViewModelSerializationId(serializationId, ref viewModelTypeFullName,
                    ref entityId, ref instanceId, ref dataServiceKind, ref parentId, ref revisionParentId, ref serializedViewModelData))
                {
                    if (!TryGetPaneViewModelFromLocalDictionary(instanceId, out viewModel))
                    {
                        // FirstOrDefault gives null for an unknown type name;
                        // IsAssignableFrom(null) returns false, so such a name skips the extended
                        // initialization and goes on to the request below.
                        var viewModelType = ViewModelFactory.GetKnownViewModelTypes().FirstOrDefault(t => t.FullName == viewModelTypeFullName);
                        if (typeof(IExtendedInitializingView).IsAssignableFrom(viewModelType))
                        {
                            viewModel = (ViewModel)Activator.CreateInstance(viewModelType);
                            viewModel.Init(entityId, null, dataServiceKind, parentId);
                            // InitializeViewModel may return a different instance; when it returns
                            // null the code falls through and builds a request for the same type
                            // instead.
                            viewModel = ((IExtendedInitializingView)viewModel).InitializeViewModel(serializedViewModelData);
                            if (viewModel != null)
                            {
                                return true;
                            }
                        }

                        ViewModelRequest viewModelRequest;
                        // Query and tree-query kinds are requested with a zero argument, both
                        // parent ids and the kind itself; every other kind is requested as a
                        // singular reference to the entity.
                        if (dataServiceKind == DataServiceKind.QueryDataService || dataServiceKind == DataServiceKind.TreeQueryService)
                        {
                            viewModelRequest = new ViewModelRequest(viewModelType, entityId, 0, parentId, revisionParentId, dataServiceKind);
                        }
                        else
                        {
                            viewModelRequest = new ViewModelRequest(viewModelType, entityId, Relationship.SingularReference);
                        }
                        var viewModels = ViewModelService.QueryViewModels(new List<ViewModelRequest>(new[] { viewModelRequest }));
                        // First throws when the query returns no view model; the catch below turns
                        // that into a false result.
                        viewModel = viewModels.First();
                    }
                }
                else
                {
                    if (SerializationId.TryParseViewModelSerializationId(serializationId, ref viewModelTypeFullName, ref instanceId))
                    {
                        // 8.x Layout::: Only context independent ViewModels can be loaded
                        if (!TryGetPaneViewModelFromLocalDictionary(instanceId, out viewModel))
                        {
                            var viewModelType = ViewModelFactory.GetKnownViewModelTypes().FirstOrDefault(t => t.FullName == viewModelTypeFullName);
                            // The plain format builds a fresh instance initialized with
                            // InitNew(null); a type name that matches no known type makes
                            // CreateInstance throw, which ends in a false result.
                            viewModel = (ViewModel)Activator.CreateInstance(viewModelType);
                            viewModel.InitNew(null);
                        }
                    }
                    else
                    {
                        viewModel = null;
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                // Covers parse, lookup, creation and query failures alike; callers only see false
                // and a null view model.
                viewModel = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tries to get the instance of a ViewModel by the InstanceId from the ActiveContext dictionary 
        /// </summary>
        /// <param name="instanceId">InstanceId of the related ViewModel</param>
        /// <param name="viewModel">Found ViewModel or null</param>
        /// <returns>True if a ViewModel was found</returns>
        private bool TryGetPaneViewModelFromLocalDictionary(long instanceId, out ViewModel viewModel)
        {
            // Looks in the store that SaveDataContextForContextChange fills, keyed by InstanceId;
            // null means nothing is stored for the active context.
            viewModel = PaneViewModelService.GetPaneViewModelForActiveContext(instanceId);
            return viewModel != null;
        }

        /// <summary>
        /// Swaps the pane supplied by the event for the given control while keeping the Name and
        /// SerializationId of the serialized entry. The cast throws InvalidCastException when the
        /// control is not a ContentPane.
        /// </summary>
        private static void ReplaceContentPaneWithControl(InitializePaneContentEventArgs eventArgs, FrameworkElement control)
        {
            string originalName = eventArgs.NewPane.Name;
            string originalContent = eventArgs.NewPane.SerializationId;

            eventArgs.NewPane = (ContentPane)control;

            eventArgs.NewPane.Name = originalName;
            eventArgs.NewPane.SerializationId = originalContent;
        }

        /// <summary>
        /// A pane gets document-host settings when its name contains the marker or when it has no
        /// header; only a headed pane without the marker is kept out of the document host. Example:
        /// a header-less pane named without the marker is still treated as a document.
        /// </summary>
        private static void SetPaneProperties(ContentPane contentPane)
        {
            if (contentPane.Name.Contains("AllowedInDocumentHost") ||
                contentPane.Header == null)
            {
                // Set properties to show it as **Document** in DockingManager.
                SetPanePropertiesForDocumentContentHost(contentPane);
            }
            else
            {
                // Set properties to show it as **Border** in DockingManager.
                SetPanePropertiesForOtherDockWindows(contentPane);
            }
        }

        private static void SetPanePropertiesForDocumentContentHost(ContentPane contentPane)
        {
            SetPanePropertiesForDocumentContentHost(contentPane, true);
        }

        /// <summary>
        /// Restricts the pane to the document host: pinning and docking on all four edges are
        /// switched off, and saveInLayout decides whether it is written to the layout.
        /// </summary>
        private static void SetPanePropertiesForDocumentContentHost(ContentPane contentPane, bool saveInLayout)
        {
            contentPane.AllowInDocumentHost = true;
            contentPane.AllowPinning = false;
            contentPane.AllowDockingLeft = false;
            contentPane.AllowDockingRight = false;
            contentPane.AllowDockingTop = false;
            contentPane.AllowDockingBottom = false;
            contentPane.SaveInLayout = saveInLayout;
        }

        /// <summary>
        /// Set properties to show the contenpane as **Border** in DockingManager.
        /// </summary>
        private static void SetPanePropertiesForOtherDockWindows(ContentPane contentPane)
        {
            // Only the document-host flag is changed; docking and pinning flags keep their current
            // values.
            contentPane.AllowInDocumentHost = false;
        }

        /// <summary>
        /// Changes the datacontext of the window, which contains oldViewModel as datacontext
        /// to the new ViewModel.
        /// ViewModel types muss be equal.
        /// Property muss be public.
        /// </summary>
        public void ChangeWindowDataContext(ViewModel oldViewModel, ViewModel newViewModel)
        {
            // The null and type checks run synchronously; the window search and the missing-window
            // exception happen later inside the dispatched action, not in this call.
            if (oldViewModel == null)
            {
                throw new ArgumentNullException("oldViewModel");
            }
            if (newViewModel == null)
            {
                throw new ArgumentNullException("newViewModel");
            }
            if (oldViewModel.GetType() != newViewModel.GetType())
            {
                throw new ArgumentException("newViewModel has to have the same Type as oldViewModel.");
            }

            ViewModelService.ViewService.AsyncDispatch(new Action(() =>
            {
                Window window = null;
                foreach (Window w in Application.Current.Windows)
                {
                    if (w.DataContext == oldViewModel)
                    {
                        window = w;
                        break;
                    }
                }

                if (window == null)
                {
                    throw new Exception("There is no existing Window with oldViewModel as DataContext.");
                }

                // edge case that the oldmodel is the same instance as the
                // new model. Change to null before you reassign the value.
                if (oldViewModel == newViewModel)
                {
                    // Assigning the same instance to a dependency property raises no change, so
                    // going through null makes bindings and DataContextChanged handlers see the
                    // view model again.
                    window.DataContext = null;
                }
                window.DataContext = newViewModel;
            }));
        }

        /// <summary>
        /// Ändert den DataContext eines ClosableContentControls, falls es sich um den DataContext des ContentPanes händelt.
        /// Alternativ wird das ClosableContentControl des ContentPanes gefunden und dessen DataContext geändert.
        /// 
        /// Abwärtskompatibilität:
        /// Falls die Implementierung in den vorherigen Versionen angepasst werden musste, da es im ContentPane selber noch keinen DataContext gab,
        /// kann das ClosableContentControl auch das Control des ContentPane selber sein.
        /// </summary>
        public void ChangeClosableContentControlDataContext(object contentControl, ViewModel newViewModel)
        {
            // contentControl may be the ClosableContentControl itself or an element whose visual
            // subtree contains one. A non-ClosableContentControl that is not a DependencyObject
            // fails the cast, and a subtree without a ClosableContentControl makes the private
            // overload throw inside the dispatched action.
            if (contentControl == null)
            {
                throw new ArgumentNullException("contentControl");
            }

            ViewModelService.ViewService.AsyncDispatch(new Action(() =>
            {
                if (contentControl is ClosableContentControl)
                {
                    ChangeClosableContentControlDataContext((ClosableContentControl)contentControl, newViewModel);
                }
                else
                {
                    // Abwärtskompatibilität
                    var closableContentControl = UiHelper.FindVisualChild<ClosableContentControl>((DependencyObject)contentControl);
                    ChangeClosableContentControlDataContext(closableContentControl, newViewModel);
                }
            }));
        }

        private void ChangeClosableContentControlDataContext(ClosableContentControl closableContentControl, ViewModel newViewModel)
        {
            if (closableContentControl == null)
            {
                throw new ArgumentNullException("closableContentControl");
            }
            if (newViewModel == null)
            {
                throw new ArgumentNullException("newViewModel");
            }

            // The control must already have a non-null DataContext, since its type is compared
            // with the new view model's type.
            object oldViewModel = closableContentControl.DataContext;

            if (oldViewModel.GetType() != newViewModel.GetType())
            {
                throw new ArgumentException("newViewModel has to have the same Type as the previous DataContext.");
            }

            // edge case that the oldmodel is the same instance as the
            // new model. Change to null before you reassign the value.
            if (oldViewModel == newViewModel)
            {
                closableContentControl.DataContext = null;
            }
            closableContentControl.DataContext = newViewModel;

            // The nearest ContentControl ancestor must be a ContentPane, otherwise the cast
            // throws; the pane's header is then rebound to the new view model's Name and its
            // Deleted event is subscribed.
            var contentPane = (ContentPane)UiHelper.TryFindParent<ContentControl>(closableContentControl);
            SetContentPaneHeaderToNameBinding(newViewModel, contentPane);
            newViewModel.Deleted += ViewModel_OnDeleted;
        }

        /// <summary>
        /// Searches windows first, then the ClosableContentControl of each pane in the active
        /// context, for an element whose DataContext is the view model. It focuses that element's
        /// leaf focusable child both in the element's focus scope and as keyboard focus; nothing
        /// happens when no element or no focusable child is found.
        /// </summary>
        public void FocusFirstElement(ViewModel viewModelAsDataContext)
        {
            ViewModelService.ViewService.AsyncDispatch(new Action(() =>
            {
                DependencyObject asParent = null;

                foreach (Window window in Application.Current.Windows)
                {
                    if (window.DataContext == viewModelAsDataContext)
                    {
                        asParent = window;
                        break;
                    }
                }
                if (asParent == null)
                {
                    foreach (ContentPane pane in GetAllPanes())
                    {
                        var closableControl = UiHelper.FindVisualChild<ClosableContentControl>(pane);
                        if (closableControl != null && closableControl.DataContext == viewModelAsDataContext)
                        {
                            asParent = closableControl;
                            break;
                        }
                    }
                }
                if (asParent == null)
                {
                    return;
                }
                var element = UiHelper.GetLeafFocusableChild((IInputElement)asParent);
                if (element == null)
                {
                    return;
                }
                FocusManager.SetFocusedElement(asParent, element);
                Keyboard.Focus(element);
            }));
        }

        /// <summary>
        /// Returns true, if the Pane, in which the given ViewModel is instantiated, is Opened.
        /// Iteriert dazu über alle ContentPanes und über alle Frameworkelement in den ContentPanes,
        /// die nicht ContentPanes sind. (WorkspaceEditor in Pane StepHeaderPane) Der Datacontext vom Typ String enthält die Namen der res.-Elemente als Frameworkelement
        /// </summary>
        /// <param name="viewModel"></param>
        /// <param name="checkWithIdsFromViewModel">
        /// if true, check with Ids from viewModel, otherwise use GlobalIds(Master for Repository). 
        /// True only for demo setup!
        /// </param>
        public bool IsPaneOpened(ViewModel viewModel, bool checkWithIdsFromViewModel = true)
        {
            // A pane counts as opened when any pane returned by GetAllPanes has a Name starting
            // with the view model's common name part, whether visible or collapsed.
            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel");
            }

            var crumb = GetPaneCommonNamePart(viewModel, checkWithIdsFromViewModel);
            return GetNamedPanes(crumb).Any();
        }

        /// <summary>
        /// Updates the Name of each Pane in which the newViewModel is instantiated.
        /// </summary>
        public void UpdatePaneName(ViewModel oldViewModel, ViewModel newViewModel)
        {
            // Null view models are ignored. The names are computed now, the renaming runs later in
            // the dispatched action, and Replace changes every occurrence: with parts A and B, a
            // pane named A0 becomes B0.
            if (oldViewModel == null || newViewModel == null)
            {
                return;
            }

            var oldName = GetPaneCommonNamePart(oldViewModel, true);
            var newName = GetPaneCommonNamePart(newViewModel, true);

            ViewModelService.ViewService.AsyncDispatch(new Action(() =>
            {
                foreach (var namedPane in GetNamedPanes(oldName))
                {
                    var frameworkElement = (FrameworkElement) namedPane;
                    frameworkElement.Name = frameworkElement.Name.Replace(oldName, newName);
                }
            }));
        }

        /// <summary>
        /// Builds SplitPane, TabGroupPane and ContentPane for a floating window, places and sizes
        /// it against the main window and its screen work area, attaches the four lifecycle
        /// handlers and adds the split pane to the dock manager. The returned pane already has
        /// RemovePane as its close action.
        /// </summary>
        private ContentPane CreateFloatingContentPane(FrameworkElement contentControl, Size initialFloatingSize)
        {
            var splitPane = new SplitPane();
            splitPane.MinHeight = contentControl.MinHeight;
            splitPane.MinWidth = contentControl.MinWidth;

            Point center = GetWindowCenter(Application.Current.MainWindow);
            //a DpiScale instance also has protected setters, Property can only be updated if the element is visible in Live Visual Tree
            var deviceDpi = VisualTreeHelper.GetDpi(Application.Current.MainWindow);
            // The size is divided by the DPI scale before halving. Example: center (960, 540),
            // size 900 x 600, scale 1.5 gives (960 - 300, 540 - 200) = (660, 340).
            Point initialFloatingLocation = new Point(center.X - initialFloatingSize.Width / deviceDpi.DpiScaleX / 2,
                                                     center.Y - initialFloatingSize.Height / deviceDpi.DpiScaleY/ 2);

            // Each call returns a Point whose X is the origin and Y the extent along one axis; the
            // origin is recomputed from the window and work area, so the final location does not
            // depend on the center computed above.
            var horizontalAdjustment = GetAdjustedPositionWithSize(Application.Current.MainWindow, true, initialFloatingLocation, initialFloatingSize);
            var verticalAdjustment = GetAdjustedPositionWithSize(Application.Current.MainWindow, false, initialFloatingLocation, initialFloatingSize);

            // Assembles the rectangle from the two axes: horizontal origin, vertical origin,
            // horizontal extent, vertical extent.
            Rect adjustedRect = new Rect(horizontalAdjustment.X, verticalAdjustment.X, horizontalAdjustment.Y, verticalAdjustment.Y);
            initialFloatingLocation = adjustedRect.TopLeft;
            initialFloatingSize = adjustedRect.Size;

            //newly opened window will be placed in the center of the MainWindow
            XamDockManager.SetInitialLocation(splitPane, InitialPaneLocation.DockableFloating);
            // The attached location and size are set on the split pane before it is added at the
            // end, so it opens floating at that position.
            XamDockManager.SetFloatingLocation(splitPane, initialFloatingLocation);
            XamDockManager.SetFloatingSize(splitPane, initialFloatingSize);

            //note: TabGroupPane must be the only item in SplitPane.Panes,
            //otherwise the window store will bot be recognized as a valid floating window that gets serialized back to layout, will open as docking window instead
            TabGroupPane tabGroupPane = new TabGroupPane();
            tabGroupPane.TabStripPlacement = Dock.Bottom;  //hide the tabbar of the tabgroup in floating window
            splitPane.Panes.Add(tabGroupPane);

            //note: ContentPane.Header = "" is important, hide the title attribute of the tab item
            var contentPane = new ContentPane { Header = "", Content = contentControl };

            // The closing handlers read pane.DataContext, so the view model is copied from the
            // content onto the pane.
            contentPane.DataContext = contentControl.DataContext;
            contentPane.CloseAction = PaneCloseAction.RemovePane;

            contentPane.Closing += Pane_OnClosing_SaveSettings;
            contentPane.Closing += Pane_OnClosing_RemoveViewModelsFromFactory;
            contentPane.Loaded += Pane_OnLoaded_AddToDictionary;
            contentPane.Closed += Pane_OnClosed_RemoveFromDictionary;

            tabGroupPane.Items.Add(contentPane);
            // Adding the split pane to the dock manager's root collection is what makes the window
            // appear, using the initial location set above.
            DockManager.Panes.Add(splitPane);
            return contentPane;
        }

        /// <summary>
        /// Computes one axis of the floating window: the extent is the dialog extent divided by the
        /// DPI scale and capped at the work area, and the origin centres it on the application
        /// window (or on the work area when the window is not Normal), then is pulled back inside
        /// the work area. Example, horizontal, scale 1.25: width 1000 gives extent 800; work area
        /// left 0, width 1920 gives 0 and 1536; window Left 100, Width 1200 gives 100 + 600 - 400 =
        /// 300; overflow 300 + 800 - 1536 is negative, so (300, 800) is returned.
        /// </summary>
        private Point GetAdjustedPositionWithSize(Window applicationWindow, bool isHorizontal, Point dialogPosition, Size dialogSize)
        {
            var deviceDpi = VisualTreeHelper.GetDpi(applicationWindow);
            var verticalHorizontalDpi = isHorizontal ? deviceDpi.DpiScaleX : deviceDpi.DpiScaleY; //store Dpi value in separated variable as the dpis refer the same protected DeviceDPI property of MatrixTransform type
            var dialogOrigin = isHorizontal ? dialogPosition.X : dialogPosition.Y;
            var dialogExtend = isHorizontal ? dialogSize.Width : dialogSize.Height;
            dialogExtend = dialogExtend / verticalHorizontalDpi;
            var applicationOrigin = isHorizontal ? applicationWindow.Left : applicationWindow.Top;
            var applicationSize = isHorizontal ? applicationWindow.Width : applicationWindow.Height;

            Point adjustedDialogSize = new Point(dialogOrigin, dialogExtend);
            var screenWorkArea = WindowExtensions.GetCurrentScreenWorkArea(applicationWindow);
            var screenWorkAreasOrigin = isHorizontal ? screenWorkArea.Left : screenWorkArea.Top;
            screenWorkAreasOrigin = screenWorkAreasOrigin / verticalHorizontalDpi;
            var screenWorkAreasSize = isHorizontal ? screenWorkArea.Width : screenWorkArea.Height;
            screenWorkAreasSize = screenWorkAreasSize / verticalHorizontalDpi;

            // An extent larger than the work area is cut to the work-area size.
            if (screenWorkAreasSize < dialogExtend)
            {
                adjustedDialogSize.Y = screenWorkAreasSize;
            }

            // For a maximized or minimized window the work area takes the place of the window
            // bounds, scaled by the DPI like the other work-area values.
            if (applicationWindow.WindowState != WindowState.Normal)
            {
                applicationOrigin = isHorizontal ? screenWorkArea.Left : screenWorkArea.Top;
                applicationOrigin = applicationOrigin / verticalHorizontalDpi;
                applicationSize = isHorizontal ? screenWorkArea.Width : screenWorkArea.Height;
                applicationSize = applicationSize / verticalHorizontalDpi;
            }
            adjustedDialogSize.X = applicationOrigin + applicationSize / 2 - adjustedDialogSize.Y / 2;

            // The origin is clamped to the start of the work area; otherwise any overflow past its
            // end is subtracted so the window ends at the work-area edge.
            if (adjustedDialogSize.X < screenWorkAreasOrigin)
            {
                adjustedDialogSize.X = screenWorkAreasOrigin;
            }
            else
            {
                var delta = adjustedDialogSize.X + adjustedDialogSize.Y - (screenWorkAreasOrigin + screenWorkAreasSize);
                if (delta > 0)
                {
                    adjustedDialogSize.X = adjustedDialogSize.X - delta;
                }
            }
            return adjustedDialogSize;
        }

        /// <summary>
        /// Returns (0, 0) for a null window; otherwise the screen position of the window's top-left
        /// corner plus half of its actual width and height.
        /// </summary>
        private Point GetWindowCenter(Window window)
        {
            if (window == null)
            {
                return default(Point);
            }

            Point point = window.PointToScreen(new Point(0, 0));
            return new Point(point.X + window.ActualWidth / 2, point.Y + window.ActualHeight / 2);
        }

        /// <summary>
        /// Closes the document-host panes of a deleted view model; subscribed wherever a pane is
        /// opened or rebound in this class.
        /// </summary>
        private void ViewModel_OnDeleted(object sender, EventArgs e)
        {
            if (sender == null)
            {
                return;
            }
            if (sender is ViewModel)
            {
                ClosePanesInDocumentContentHost(sender as ViewModel);
            }
        }

        /// <summary>
        /// Opens the view model in the left dock area, brought into view, saved in the layout and
        /// added as a tab of the first tab group in that area.
        /// </summary>
        public void OpenBrowserPane(ViewModel viewModel, bool allowMultiple)
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel");
            }

            // Positional flags: allowMultiple, bring into view, not silent, save in layout, no
            // refresh reactivation, no close on refresh, not at top, add to pane group.
            AddPaneToDockingControl(viewModel, ContainerName.LeftDockAreaSplitPane, allowMultiple, true, false, true,
                false, false, false, true);
        }

        public void OpenBrowserPane(ViewModel viewModel, bool allowMultiple, bool saveModel, bool reactivatePaneWithRefresh, bool closeOnRefresh)
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel");
            }

            // Unlike the two-argument overload this one does not add to a pane group, so the pane
            // is placed directly in the split pane.
            AddPaneToDockingControl(viewModel, ContainerName.LeftDockAreaSplitPane, allowMultiple, true, false, saveModel,
                reactivatePaneWithRefresh, closeOnRefresh, false, false);
        }

        /// <summary>
        /// Null arguments are reported through the error provider instead of throwing. The target
        /// is the first visible pane whose name starts with the new view model's common name part
        /// (without ids) and whose DataContext is the old view model; First throws when there is
        /// none, and the finally still resets the cursor. The old pane is reused with the new view
        /// model's DataContext.
        /// </summary>
        public void ReplaceBrowserPane(ViewModel oldViewModel, ViewModel newViewModel)
        {
            if (oldViewModel == null || newViewModel == null)
            {
                var message = MessageBuilder.Instance.BuildMessage("WorkspaceComponent_Exceptions_CannotOpenViewForUndefinedViewModel");
                ErrorProvider.Instance.AddError(new GeneralError(message, LocalizationService.Localize("WorkspaceComponent_Exceptions_ViewModelIsNull")));

                return;
            }

            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, oldViewModel.GetType());

                string crumbTrail = GetPaneCommonNamePart(newViewModel, false);
                FrameworkElement control = GetResourceAndSetDataContext(newViewModel);

                var oldPane = GetVisibleNamedPanes(crumbTrail).ToList().First(pane => pane.DataContext == oldViewModel);

                ReUseExistingPane(true, false, oldPane, control);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Same as the five-argument overload, with addAtTop deciding whether the pane goes to the
        /// start or the end of the split pane.
        /// </summary>
        public void OpenBrowserPane(ViewModel viewModel, bool allowMultiple, bool saveModel, bool reactivatePaneWithRefresh, bool closeOnRefresh, bool addAtTop)
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel");
            }

            AddPaneToDockingControl(viewModel, ContainerName.LeftDockAreaSplitPane, allowMultiple, true, false, saveModel,
                reactivatePaneWithRefresh, closeOnRefresh, addAtTop, false);
        }

        /// <summary>
        /// Only form models flagged as document panes are opened here, as a floating pane whose
        /// resource key is the DocumentPane enum value; every other view model returns false
        /// without opening anything.
        /// </summary>
        public bool TryOpenFormPane(ViewModel viewModel)
        {
            IFormDialogModel formModel = viewModel as IFormDialogModel;
            if (formModel == null || !formModel.IsDocumentPane)
            {
                return false;
            }
            WpfViewService.PaneService.OpenFloatingPane(viewModel, false, FormLayoutContainerKind.DocumentPane);
            return true;
        }

        /// <summary>
        /// A dialog model is first recorded in the access history. An existing pane whose name
        /// starts with the common name part including ids is made visible and activated instead of
        /// creating another. Otherwise the view is built, a floating pane is created, a custom
        /// close handling is attached and the pane is activated.
        /// </summary>
        public void OpenFloatingPane(ViewModel viewModel, bool adjustSizeToApplication = false, Object resourceKey = null)
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel");
            }

            if (viewModel is IDialogModel)
            {
                ViewModelService.AddViewModelsToElementAccessHistory(TypeOfElementAccess.Opened, new[] { viewModel });
            }

            string paneViewModelName = GetPaneCommonNamePart(viewModel, true);
            var panes = GetNamedPanes(paneViewModelName).ToList();
            if (panes.Any())
            {
                var pane = panes.First();
                pane.Visibility = Visibility.Visible;
                pane.Activate();
                return;
            }

            var control = GetResourceAndSetDataContext(viewModel, resourceKey);
            // The resource must be a FrameworkElement implementing IClosable; otherwise this cast
            // or the size calculation below throws.
            var closableControl = (IClosable)control;

            Size? initialFloatingSize1;
            if (!(control is IContentPane))
            {
                initialFloatingSize1 = null;
            }
            else
            {
                initialFloatingSize1 = ((IContentPane)control).GetInitialSize();
            }
            // Size choice: a size from IContentPane.GetInitialSize wins; else with
            // adjustSizeToApplication 80 percent of the main window, not below the control
            // minimums; else the control minimums. Example: main window 1600 x 900, minimums 400 x
            // 300, adjust true gives 1280 x 720, adjust false gives 400 x 300.
            Size initialFloatingSize = !initialFloatingSize1.HasValue
                ? adjustSizeToApplication
                    ? new Size(Math.Max(Application.Current.MainWindow.ActualWidth * 0.8, control.MinWidth),
                        Math.Max(Application.Current.MainWindow.ActualHeight * 0.8, control.MinHeight))
                    : new Size(control.MinWidth, control.MinHeight)
                : initialFloatingSize1.Value;

            ContentPane newPane = CreateFloatingContentPane(control, initialFloatingSize);

            // use a custom closable handling instead a Destroy closeaction!
            newPane.Closing += (s, e) =>
            {
                // IsClosed is reset before asking CanClose, and set to true only in the Closed
                // handler below; CloseDockManagerPanesForContextChange reads it to find panes
                // whose close was vetoed.
                closableControl.IsClosed = false;

                if (closableControl.CanClose())
                {
                    closableControl.Close();
                }
                else
                {
                    e.Cancel = true;
                }
            };

            newPane.Closed += (s, e) =>
            {
                closableControl.IsClosed = true;
            };

            // GetNamedPanes matches panes by Name prefix, so the unique name set next is what
            // later lookups for this view model compare against.
            SetContentPaneHeaderToNameBinding(viewModel, newPane);
            newPane.Name = PaneName.GetUniquePaneName(viewModel, true);
            newPane.CloseAction = PaneCloseAction.RemovePane;

            //set paneproperties so that the TabgroupPane of documenthost will use the same theme or style as floatingwindow
            SetPanePropertiesForDocumentContentHost(newPane, false);
            // Activation comes after the document-host settings, which here keep the pane out of
            // the saved layout.
            newPane.Activate();

            // Deleting the view model later closes its document-host panes through
            // ViewModel_OnDeleted.
            viewModel.Deleted += ViewModel_OnDeleted;
        }

        public void OpenInDocumentContentHost(ViewModel viewModel)
        {
            // new DateTime() equals DateTime.MinValue, so these shorter overloads never take the
            // revision-header branch.
            OpenInDocumentContentHost(viewModel, true, true, false, new DateTime());
        }

        public void OpenInDocumentContentHost(ViewModel viewModel, bool activateDiagramAfterOpening)
        {
            OpenInDocumentContentHost(viewModel, activateDiagramAfterOpening, true, false, new DateTime());
        }

        public void OpenInDocumentContentHost(ViewModel viewModel, bool activateDiagramAfterOpening, bool saveInLayout, bool refreshTabHeaderOnReactivate)
        {
            OpenInDocumentContentHost(viewModel, activateDiagramAfterOpening, saveInLayout, refreshTabHeaderOnReactivate, new DateTime());
        }

        public void OpenInDocumentContentHost(ViewModel viewModel, bool activateDiagramAfterOpening, bool saveInLayout, bool refreshTabHeaderOnReactivate, DateTime revisionDate)
        {
            OpenInDocumentContentHost(viewModel, activateDiagramAfterOpening, saveInLayout, refreshTabHeaderOnReactivate, revisionDate, false);
        }

        /// <summary>
        /// Opens a ViewModel (Diagram, ModelBackedDiagramSpace) in a new or existing Tab in the <see cref="DocumentContentHost"></see> with the <see cref="ContentPane"></see>-Control.
        /// </summary>
        /// <param name="viewModel">Diagram, ModelBackedDiagramSpace</param>
        public void OpenInDocumentContentHost(ViewModel viewModel, bool activateDiagramAfterOpening, bool saveInLayout, bool refreshTabHeaderOnReactivate, DateTime revisionDate, bool alwaysCreateNewPane)
        {
            // An existing pane with the view model's common name part (with ids) is made visible
            // and activated unless alwaysCreateNewPane is set. Otherwise a new pane is built,
            // given a header, RemovePane close action, lifecycle and veto handlers and a unique
            // name, and added to the document tab group.
            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel");
            }

            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, viewModel.GetType());

                string paneViewModelName = GetPaneCommonNamePart(viewModel, true);
                var panes = GetNamedPanes(paneViewModelName).ToList();
                FrameworkElement control;
                ContentPane targetPane = null;

                // The reused pane is the one whose DataContext is this view model if any;
                // otherwise the first matching pane is shown with the DataContext it already has.
                if (panes.Any() && !alwaysCreateNewPane)
                {
                    // Pane exists.
                    // Set DataContext and show
                    ContentPane paneWithWantedDataContext = panes.FirstOrDefault(p => p.DataContext == viewModel);
                    if (paneWithWantedDataContext == null)
                    {
                        paneWithWantedDataContext = panes.First();
                    }

                    // The reused pane keeps an empty Name afterwards, so later prefix lookups with
                    // a non-empty name part no longer match it.
                    if (refreshTabHeaderOnReactivate)
                    {
                        //Workaround for WORKAREA-773: Change the ContentPane name in order to display the correct label of it
                        paneWithWantedDataContext.Name = string.Empty;
                    }

                    paneWithWantedDataContext.Visibility = Visibility.Visible;
                    paneWithWantedDataContext.Activate();
                    return;
                }

                // Create a new ContentPane  
                control = GetResourceAndSetDataContext(viewModel);

                // The comparison is by exact type, so a null control or a type derived from
                // ContentPane is wrapped in a new ContentPane as well.
                if (control?.GetType() != typeof (ContentPane))
                {
                    // Resources found with TryFindResource are shared instances, and a WPF element
                    // can have only one logical parent, so the control is taken out of any pane
                    // that still holds it.
                    DetachContentFromContentPane(control);

                    targetPane = new ContentPane() { Content = control };
                    targetPane.DataContext = control?.DataContext;

                    // A revision header with the revision date is used only for revision entity
                    // ids with a real date; everything else binds the header to the view model's
                    // Name.
                    if (viewModel.EntityId != null && viewModel.EntityId.EntityIdKind == EntityIdKind.EntityRevision &&
                        revisionDate != DateTime.MinValue)
                    {
                        SetContentPaneHeaderToRevisionNameBinding(viewModel, targetPane, revisionDate);
                    }
                    else
                    {
                        SetContentPaneHeaderToNameBinding(viewModel, targetPane);
                    }
                }
                else
                {
                    targetPane = control as ContentPane;
                }

                // SetBinding replaces any binding set on Header above, so a ContentPaneContainer's
                // own header wins over the name binding.
                if (control is ContentPaneContainer)
                {
                    targetPane.SetBinding(Control.ForegroundProperty,
                        new Binding { Path = new PropertyPath("Content.Foreground"), 
                            RelativeSource = new RelativeSource(RelativeSourceMode.Self) });
                    targetPane.SetBinding(HeaderedContentControl.HeaderProperty,
                        new Binding { Path = new PropertyPath("Content.Header"),
                            RelativeSource = new RelativeSource(RelativeSourceMode.Self)});
                }

                targetPane.CloseAction = PaneCloseAction.RemovePane;

                targetPane.Closing += Pane_OnClosing_SaveSettings;
                targetPane.Closing += Pane_OnClosing_RemoveViewModelsFromFactory;

                var closableControl = control as IClosable;
                // A closable view can veto the close; unlike OpenFloatingPane this handler does
                // not touch IsClosed.
                targetPane.Closing += (s, e) =>
                {
                    if (closableControl != null)
                    {
                        if (closableControl.CanClose())
                        {
                            closableControl.Close();
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                    }
                };

                targetPane.Loaded += Pane_OnLoaded_AddToDictionary;
                targetPane.Closed += Pane_OnClosed_RemoveFromDictionary;

                // The empty Name is overwritten by the unique name right below, so on a new pane
                // only the unique name remains.
                if (refreshTabHeaderOnReactivate)
                {
                    //Workaround for WORKAREA-773: Change the ContentPane name in order to display the correct label of it
                    targetPane.Name = string.Empty;
                }

                // We have to for a unique name for ContentPanes
                // Otherwise loading it causes doublicate keys.
                targetPane.Name = PaneName.GetUniquePaneName(viewModel, true);

                SetPanePropertiesForDocumentContentHost(targetPane, saveInLayout);
                // When no document tab group can be found the pane is not added anywhere, although
                // its handlers and the Deleted subscription below are still in place.
                AddToDocumentContentHost(targetPane);

                if (activateDiagramAfterOpening)
                {
                    try
                    {
                        // Activation failures are swallowed; the pane stays added either way.
                        targetPane.Activate();
                    }
                    catch (Exception)
                    {
                    }
                }

                viewModel.Deleted += ViewModel_OnDeleted;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public void OpenProjectNavigationPane(ViewModel projectViewModel)
        {
            // The navigation view model is queried by service and method name with the project as
            // argument and no further view models or filters; nothing is opened when the query
            // returns null.
            var viewModel = ViewModelService.QueryViewModel("Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceServices.NavigationBarService", "QueryProjectNavigationBar", projectViewModel, Enumerable.Empty<ViewModel>(), Enumerable.Empty<Filter>(), true);
            if(viewModel != null)
            {
                WpfViewService.PaneService.OpenNavigationPane(viewModel, false);
            }
        }

        public void OpenNavigationPane(ViewModel viewModel, bool allowMultiple)
        {
            OpenNavigationPane(viewModel, allowMultiple, true);
        }

        public void OpenNavigationPane(ViewModel viewModel, bool allowMultiple, bool saveModel)
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel");
            }

            // Left dock area, brought into view and added as a tab of the first tab group there;
            // saveModel becomes the pane's SaveInLayout.
            AddPaneToDockingControl(viewModel, ContainerName.LeftDockAreaSplitPane, allowMultiple, true, false, saveModel,
                false, false, false, true);
        }

        public void OpenOutputPane(ViewModel viewModel, bool silent)
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel");
            }

            // silent true places the pane without activating it.
            AddPaneToDockingControl(viewModel, ContainerName.BottomDockLeftAreaSplitPane, false, true, silent);
        }

        public void InitTabGroupPaneForLeftDockAreaSplitPane()
        {
            InitTabGroupPaneForContainer(ContainerName.LeftDockAreaSplitPane);
        }

        /// <summary>
        /// Inserting an empty TabGroupPane at index 0 means later calls with addToPaneGroup find a
        /// tab group at Panes[0] and add their panes as tabs. A name that does not resolve returns
        /// without change; an element that is not a SplitPane fails the cast.
        /// </summary>
        private void InitTabGroupPaneForContainer(string containerName)
        {
            var splitPane = (SplitPane)DockManager.FindName(containerName);
            if (splitPane == null)
            {
                return;
            }

            var tabGroupPane = new TabGroupPane();
            splitPane.Panes.Insert(0, tabGroupPane);
        }

        public void OpenPreviewPane(ViewModel viewModel)
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel");
            }

            // Preview panes are not brought into view, so they are placed without activation.
            AddPaneToDockingControl(viewModel, ContainerName.DiagramPreviewAreaSplitPane, false, false, false);
        }

        private void AddPaneToDockingControl(ViewModel viewModel, string containerName, bool allowMultiple,
            bool requestBringIntoView, bool silent)
        {
            // Defaults: saved in the layout, no refresh handling, appended at the end, not added
            // to a pane group.
            AddPaneToDockingControl(viewModel, containerName, allowMultiple, requestBringIntoView, silent, true, false, false, false, false);
        }

        /// <summary>
        /// Order of checks: a collapsed pane with the common name part (without ids) is made
        /// visible and nothing else happens; otherwise the view and a new pane are built; a visible
        /// match is reused when neither allowMultiple nor closeOnRefresh is set; else the new pane
        /// is placed in the named container. Null arguments are reported through the error provider
        /// instead of throwing.
        /// </summary>
        private void AddPaneToDockingControl(ViewModel viewModel, string containerName, bool allowMultiple,
            bool requestBringIntoView, bool silent, bool saveInLayout, bool reactivatePaneWithRefresh, bool closeOnRefresh,
            bool addAtTop, bool addToPaneGroup)
        {
            if (viewModel == null)
            {
                var message = MessageBuilder.Instance.BuildMessage("WorkspaceComponent_Exceptions_CannotOpenViewForUndefinedViewModel");
                ErrorProvider.Instance.AddError(new GeneralError(message, LocalizationService.Localize("WorkspaceComponent_Exceptions_ViewModelIsNull")));

                return;
            }

            if (containerName == null)
            {
                var message = MessageBuilder.Instance.BuildMessage("WorkspaceComponent_Exceptions_CannotAddViewToDockingManagerWithoutContainerName");
                ErrorProvider.Instance.AddError(new GeneralError(message, LocalizationService.Localize("WorkspaceComponent_Exceptions_ContainerNameIsNull")));

                return;
            }

            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, viewModel.GetType());
                // Names here use the common part without the view model's ids, so hidden and
                // visible lookups match any view model producing the same part.
                var validPaneCommonName = GetPaneCommonNamePart(viewModel, false);
                // if there is a pane with same name, made it visible!!!
                var namedHiddenPanes = GetHiddenNamedPanes(validPaneCommonName).ToList();
                if (namedHiddenPanes.Any())
                {
                    UnhideExistingPane(namedHiddenPanes);
                    return;
                }

                FrameworkElement control = GetResourceAndSetDataContext(viewModel);
                // The pane is prepared, with handlers attached, before the reuse check; on the
                // reuse path it is not placed and only its control's DataContext is used.
                ContentPane contentPane = PrepareContentPane(viewModel, control);

                var namedVisiblePanes = GetVisibleNamedPanes(validPaneCommonName).ToList();

                // Example: one visible pane with the name part, allowMultiple false,
                // closeOnRefresh false, so that pane is reused; with allowMultiple true a new pane
                // named with suffix 1 is added.
                if (!allowMultiple && !closeOnRefresh && namedVisiblePanes.Any())
                {
                    contentPane = namedVisiblePanes.First();
                    ReUseExistingPane(requestBringIntoView, silent, contentPane, control);
                    return;
                }

                if (closeOnRefresh)
                {
                    // The Close command is issued on the pane prepared above, before
                    // CreateNewContentPaneInContainer places it.
                    contentPane.ExecuteCommand(ContentPaneCommands.Close);
                }

                // No Pane with this viewmodel exists.
                // or reactivatePaneWithRefresh
                // Create a new one and add it to the docking manager.

                CreateNewContentPaneInContainer(containerName, requestBringIntoView, silent, saveInLayout, contentPane,
                    validPaneCommonName, namedVisiblePanes, addAtTop, addToPaneGroup);

                // special handling for the quality service settings button (WORKAREA-5401)
                if (viewModel is IQualityAssessmentOutput)
                {
                    // The settings button is searched in the placed pane's visual tree; returning
                    // here still runs the finally block.
                    var settingsButton =
                        UiHelper.FindVisualChildByName<TransparentButton>(contentPane, "settingsButton");
                    if (settingsButton == null)
                    {
                        return;
                    }
                    // The button is shown only when the view model's command collection returns an
                    // entry for that command name.
                    if (viewModel.Commands["Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Commands.QualityAssessmentOutputViewEditSettingsCommand"] != null)
                    {
                        settingsButton.Visibility = Visibility.Visible;
                    }
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Places a prepared pane into the named split pane and activates it unless silent. The
        /// name is the common part plus the number of currently visible panes with that part: none
        /// gives suffix 0, two give suffix 2. Throws when the split pane cannot be found or already
        /// holds this pane.
        /// </summary>
        private void CreateNewContentPaneInContainer(string containerName, bool requestBringIntoView, bool silent, bool saveInLayout,
            ContentPane contentPane, string validPaneCommonName, IEnumerable<ContentPane> namedVisiblePanes,
            bool addAtTop, bool addToPaneGroup)
        {
            var targetSplitPane = (SplitPane)DockManager.FindName(containerName);
            if (targetSplitPane == null)
            {
                throw new ApplicationException(string.Format("DockManager nicht korrekt initialisiert! Can't find SplitPane {0}",
                    containerName));
            }

            if (targetSplitPane.Panes.Contains(contentPane))
            {
                throw new ApplicationException(string.Format("Cannot add an already existing pane to SplitPane {0}", containerName));
            }

            contentPane.Name = validPaneCommonName + namedVisiblePanes.Count().ToString();
            contentPane.AllowInDocumentHost = false;
            contentPane.SaveInLayout = saveInLayout;

            // Tab placement: an empty split pane takes the pane directly; a first child that is a
            // TabGroupPane gets it as a selected tab; a first child that is a ContentPane is
            // wrapped with the new pane in a new tab group; any other first child leads to a plain
            // insert at the top or end.
            if (addToPaneGroup)
            {
                // No properties found in Infragistics documentation that could be used to add contentpane as new tab
                if (targetSplitPane.Panes.Count == 0)
                {
                    targetSplitPane.Panes.Add(contentPane);
                }
                else
                {
                    FrameworkElement childPane = targetSplitPane.Panes[0];
                    var tabGroupPane = childPane as TabGroupPane;
                    if (tabGroupPane != null)
                    {
                        tabGroupPane.Items.Add(contentPane);
                        tabGroupPane.SelectedItem = contentPane;
                    }
                    else
                    {
                        var pane = childPane as ContentPane;
                        if (pane != null)
                        {
                            //Note: TabGroupPane is must in data serialization. See OpenFloatingPan for reference for reason
                            TabGroupPane newTabGroupPane = new TabGroupPane();
                            // The new group is inserted first and the old pane removed from the
                            // split pane before being added to the group, because an element can
                            // have only one parent.
                            targetSplitPane.Panes.Insert(0, newTabGroupPane);

                            targetSplitPane.Panes.Remove(childPane);
                            newTabGroupPane.Items.Add(childPane);
                            newTabGroupPane.Items.Add(contentPane);
                            newTabGroupPane.SelectedItem = contentPane;
                        }
                        else
                        {
                            if (addAtTop)
                            {
                                targetSplitPane.Panes.Insert(0, contentPane);
                            }
                            else
                            {
								targetSplitPane.Panes.Add(contentPane);
                            }
                        }
                    }
                }
            }
            else
            {
                if (addAtTop)
                {
                    targetSplitPane.Panes.Insert(0, contentPane);
                }
                else
                {
                    targetSplitPane.Panes.Add(contentPane);

                }
            }

            // Silent placement skips activation and bringing the selection into view.
            if (silent)
            {
                return;
            }

            TryActivatePane(requestBringIntoView, contentPane);
        }

        /// <summary>
        /// Moves the new control's DataContext into an existing pane; the pane keeps its own
        /// content element and only DataContext changes. If the pane held a different view model,
        /// that one is removed from the factory first. Both DataContexts must be non-null, since
        /// Equals is called on the pane's value.
        /// </summary>
        private void ReUseExistingPane(bool requestBringIntoView, bool silent, ContentPane contentPane, FrameworkElement control)
        {
            if (!contentPane.DataContext.Equals(control.DataContext))
            {
                var viewModelFromCpDatacontext = contentPane.DataContext as ViewModel;
                if (viewModelFromCpDatacontext != null)
                {
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelFromCpDatacontext, true);
                }
            }

            // Going through null makes bindings see the value again even when the same instance is
            // assigned.
            contentPane.DataContext = null;
            contentPane.DataContext = control.DataContext;

            var contentAsFrameworkElement = contentPane.Content as FrameworkElement;
            if (contentAsFrameworkElement != null)
            {
                contentAsFrameworkElement.DataContext = null;
                contentAsFrameworkElement.DataContext = control.DataContext;
            }

            if (silent)
            {
                return;
            }

            TryActivatePane(requestBringIntoView, contentPane);
        }

        /// <summary>
        /// Wraps the control in a new ContentPane unless it is exactly a ContentPane, adds the
        /// container bindings for a ContentPaneContainer, sets RemovePane and attaches the four
        /// lifecycle handlers. A null control yields a new pane with null content.
        /// </summary>
        private ContentPane PrepareContentPane(ViewModel viewModel, FrameworkElement control)
        {
            ContentPane contentPane;

            if (control?.GetType() != typeof (ContentPane))
            {
                DetachContentFromContentPane(control);
                contentPane = new ContentPane() { Content = control };
                contentPane.DataContext = control?.DataContext;
            }
            else
            {
                contentPane = control as ContentPane;
            }

            if (contentPane == null)
            {
                throw new ApplicationException(string.Format("Cannot create targetPane for {0}", viewModel.GetType().Name));
            }

            if (control is ContentPaneContainer)
            {
                contentPane.SetBinding(Control.ForegroundProperty,
                    new Binding {Path = new PropertyPath("Content.Foreground"),
                        RelativeSource = new RelativeSource(RelativeSourceMode.Self)});
                contentPane.SetBinding(HeaderedContentControl.HeaderProperty,
                    new Binding {Path = new PropertyPath("Content.Header"),
                        RelativeSource = new RelativeSource(RelativeSourceMode.Self)});
            }

            contentPane.CloseAction = PaneCloseAction.RemovePane;

            contentPane.Closing += Pane_OnClosing_SaveSettings;
            contentPane.Closing += Pane_OnClosing_RemoveViewModelsFromFactory;
            contentPane.Loaded += Pane_OnLoaded_AddToDictionary;
            contentPane.Closed += Pane_OnClosed_RemoveFromDictionary;

            return contentPane;
        }

        /// <summary>
        /// Only the first collapsed pane is shown; RemovePane makes its next close remove it rather
        /// than hide it again.
        /// </summary>
        private static void UnhideExistingPane(IEnumerable<ContentPane> namedHiddenPanes)
        {
            var pane = namedHiddenPanes.First();
            pane.Visibility = Visibility.Visible;
            pane.Activate();
            pane.CloseAction = PaneCloseAction.RemovePane;
        }

        /// <summary>
        /// Does nothing unless requestBringIntoView is set; failures of activation or scrolling are
        /// swallowed.
        /// </summary>
        private void TryActivatePane(bool requestBringIntoView, ContentPane contentPane)
        {
            if (requestBringIntoView)
            {
                try
                {
                    contentPane.Activate();
                    BringSelectedIntoView(contentPane);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Uses the first TreeView inside the pane and scrolls its first selected item to the
        /// centre; a pane without a tree view or without selection is left unchanged.
        /// </summary>
        private void BringSelectedIntoView(ContentPane targetPane)
        {
            var targetTreeView = UiHelper.FindChild<TreeView>(targetPane);
            if (targetTreeView == null)
            {
                return;
            }
            var viewItems = targetTreeView.GetSelectedTreeViewItems();
            if (viewItems.Count > 0)
            {
                targetTreeView.ScrollToCenterOfView(viewItems.First());
            }
        }

        /// <summary>
        /// The header follows the view model's Name through the converter, with the view model's
        /// type name as converter parameter.
        /// </summary>
        private static void SetContentPaneHeaderToNameBinding(ViewModel viewModel, ContentPane contentPane)
        {
            var nameBinding = new Binding("Name")
            {
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Source = viewModel,
                Converter = DynamicDiagramTypeToTabNameConverter.Instance,
                ConverterParameter = viewModel.GetType().FullName
            };
            contentPane.SetBinding(HeaderedContentControl.HeaderProperty, nameBinding);
        }

        /// <summary>
        /// The MultiBinding recomputes the header when either the view model's Name or the current
        /// culture changes; the converter receives the type name and revision date as a two-item
        /// list.
        /// </summary>
        private static void SetContentPaneHeaderToRevisionNameBinding(ViewModel viewModel, ContentPane contentPane, DateTime revisionDate)
        {
            var valuesForConverter = new List<object> { viewModel.GetType().FullName, revisionDate };

            var nameBinding = new Binding("Name")
            {
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Source = viewModel
            };
            var currentCultureBinding = new Binding("CurrentCulture")
            {
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Source = LocalizationManager.Instance
            };

            MultiBinding multiBinding = new MultiBinding();
            multiBinding.Bindings.Add(nameBinding);
            multiBinding.Bindings.Add(currentCultureBinding);
            multiBinding.ConverterParameter = valuesForConverter;
            multiBinding.Converter = RevisionDiagramToTabNameMultiValueConverter.Instance;

            contentPane.SetBinding(HeaderedContentControl.HeaderProperty, multiBinding);
        }

        /// <summary>
        /// Closes all panes in the DocumentContentHost of which the PaneCommonNamePart starts with paneContextViewModel.GetPaneCommonNamePart(true).
        /// Callback method gets executed before the Close method of the ContentPane.
        /// </summary>
        public void ClosePanesInDocumentContentHost(ViewModel paneContextViewModel)
        {
            // Passes false for the workspace-visibility check when determining the active context.
            var panes = GetAllPanes(false);

            var paneCommonNamePart = GetPaneCommonNamePart(paneContextViewModel, true);
            // The trailing underscore keeps a shorter name part from matching longer ones: part A1
            // matches A1_x but not A10_x. Panes are selected by name only.
            var panesInDocHost = panes.Where(p => p.Name.StartsWith(paneCommonNamePart + "_"));
            foreach (var pane in panesInDocHost)
            {
                pane.CloseAction = PaneCloseAction.RemovePane;
                pane.ExecuteCommand(ContentPaneCommands.Close);
            }
        }

        public void CloseContextIndependentPaneInDocumentContentHost(ViewModel paneContextViewModel, string paneViewModelName)
        {
            // Context-independent panes whose names start with paneViewModelName are removed.
            var allpanes = GetAllPanesForIndependentContext();
            var panes = allpanes.Where(p => p.Name.StartsWith(paneViewModelName));

            foreach (var pane in panes)
            {
                pane.CloseAction = PaneCloseAction.RemovePane;
                pane.ExecuteCommand(ContentPaneCommands.Close);
            }
        }

        private IEnumerable<ContentPane> GetAllPanesForIndependentContext()
        {
            // Context independence is decided by the pane's content type, so this covers panes in
            // every location, including floating ones.
            return DockManager.GetPanes(PaneNavigationOrder.VisualOrder)
                .Where(p => IsPaneContextIndependent(p));
        }

        /// <summary>
        /// Closes all panes in the DocumentContentHost except panes of which the PaneCommonNamePart starts with paneContextViewModel.GetPaneCommonNamePart(true).
        /// Callback method gets not executed!
        /// </summary>
        public void ClosePanesExceptInDocumentContentHost(ViewModel paneContextViewModel)
        {
            // Among panes of the active context, those outside the document location whose names
            // do not start with the name part plus underscore are removed.
            var panes = GetAllPanes();

            var paneCommonNamePart = GetPaneCommonNamePart(paneContextViewModel, true);
            var panesToClose = panes.Where(p => !p.Name.StartsWith(paneCommonNamePart + "_"))
                .Where(p => p.PaneLocation != PaneLocation.Document);

            foreach (var pane in panesToClose)
            {
                pane.CloseAction = PaneCloseAction.RemovePane;
                pane.ExecuteCommand(ContentPaneCommands.Close);
            }
        }

        public bool IsContentPaneDockedToDocumentContentHost(ViewModel paneContextViewModel)
        {
            var panes = GetAllPanes();

            var paneCommonNamePart = GetPaneCommonNamePart(paneContextViewModel, true);
            // True when any active-context pane with the name part plus underscore sits in the
            // document location.
            var paneFound = panes.FirstOrDefault(p => p.Name.StartsWith(paneCommonNamePart + "_") && p.PaneLocation == PaneLocation.Document);

            return paneFound != null;
        }

        private static bool ClosePanes(IEnumerable<ContentPane> panes, PaneCloseAction paneCloseAction, bool saveSettings)
        {
            // ToList takes a snapshot because closing changes the dock manager's pane set, which
            // lazy queries passed in here read. The loop stops at the first pane whose Close
            // command is not executed and returns false: with three panes where the second vetoes,
            // the first is closed and the other two stay open. With saveSettings false the save
            // handler is detached for the close and reattached on both paths.
            foreach (var pane in panes.ToList())
            {
                if (pane != null)
                {
                    if (!saveSettings)
                    {
                        pane.Closing -= Pane_OnClosing_SaveSettings;
                    }
                    pane.CloseAction = paneCloseAction;
                    if (!pane.ExecuteCommand(ContentPaneCommands.Close))
                    {
                        //Note: Restore the datasource attached
                        if (!saveSettings)
                        {
                            pane.Closing += Pane_OnClosing_SaveSettings;
                        }
                        return false;
                    }
                    //Note: Restore the datasource attached
                    if (!saveSettings)
                    {
                        pane.Closing += Pane_OnClosing_SaveSettings;
                    }
                }
            }

            return true;
        }

        #region workspace serialization
        /// <summary>
        /// Hier wird die Standardserialisierung von Infragistics verwendet.
        /// </summary>
        public void SaveSettings()
        {
            // Collects application settings, then the active project's and organization's settings
            // (unless deletion is pending) with the current profile and a freshly computed layout
            // each, then the settings of every active-context pane marked SaveInLayout, and saves
            // all of them in one call.
            var data = new List<ViewModel>();
            var applicationVm = ApplicationService.Application.ToViewModel();
            data.AddRange(((ISettingsView)applicationVm).GetSettings());

            if (ApplicationService.WorkspaceMenu != null)
            {
                var wsMenu = ApplicationService.WorkspaceMenu.ToWorkspaceMenuViewModel();
                if (wsMenu.ActiveProject != null && !wsMenu.ActiveProject.IsDeletePending)
                {
                    data.AddRange(wsMenu.ActiveProject.GetSettings(ApplicationService.ActiveProfile, GetLayout()));
                }

                if (wsMenu.ActiveOrganization != null && !wsMenu.ActiveOrganization.IsDeletePending)
                {
                    data.AddRange(wsMenu.ActiveOrganization.GetSettings(ApplicationService.ActiveProfile, GetLayout()));
                }
            }

            foreach (ContentPane pane in GetAllPanes().Where(p => p.SaveInLayout))
            {
                var paneAsViewModel = pane.DataContext as ISettingsView;
                if (paneAsViewModel != null)
                {
                    IEnumerable<ViewModel> paneSettings = paneAsViewModel.GetSettings();
                    if (paneSettings != null)
                    {
                        data.AddRange(paneSettings);
                    }
                }
            }

            SettingService.SaveSettings(applicationVm, data);
        }

        public void ClearContext(ViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                throw new ArgumentNullException(nameof(contextViewModel));
            }

            // Only project and workspace-organization view models are accepted as contexts.
            if (!(contextViewModel is ProjectViewModel || contextViewModel is WorkspaceOrganizationViewModel))
            {
                throw new ArgumentException(
                    $"{nameof(contextViewModel)} must be of type '{typeof(ProjectViewModel).Name}' or '{typeof(WorkspaceOrganizationViewModel).Name}'", nameof(contextViewModel));
            }

            // Stored view models and the loaded-context record are cleared before the panes close,
            // so the closing handlers no longer find stored view models for this context and
            // remove them from the factory.
            PaneViewModelService.ClearPaneViewModels(contextViewModel.EntityId);
            _paneService.RemoveLoadedContext(contextViewModel.EntityId);
            var contextIdentifier = new PaneHelper.ActiveContextIdentifier(contextViewModel.EntityId);

            // Selects panes whose stored context is the given one or has it as parent; the query
            // is lazy and is evaluated inside ClosePanes.
            var panesToRemove = DockManager.GetPanes(PaneNavigationOrder.VisualOrder)
                .Where(p => _paneService.HasContextForPane(p)
                            && (_paneService.GetContextForPane(p) == contextIdentifier || _paneService.GetContextForPane(p).ParentContextIdentifier == contextIdentifier));

            ClosePanes(panesToRemove, PaneCloseAction.RemovePane, false);
        }

        public void ClearAllContexts()
        {
            // Unlike ClearContext this closes every pane of the dock manager, context-independent
            // ones included, without saving settings.
            PaneViewModelService.ClearAllPaneViewModels();
            _paneService.ClearLoadedContexts();

            ClosePanes(DockManager.GetPanes(PaneNavigationOrder.VisualOrder), PaneCloseAction.RemovePane, false);
        }

        /// <summary>
        /// Gets the Layout which will be Saved in .xml file.
        /// </summary>
        public string GetLayout()
        {
            return GetDockmanagerLayout();
        }

        private string GetDockmanagerLayout()
        {
            // Each saved pane with a view model gets a fresh SerializationId; an empty id or an
            // exception excludes the pane from the layout. The flag stays false afterwards until
            // LoadLayout sets it again.
            foreach (var contentPane in GetAllPanes(false).Where(p => p.SaveInLayout && p.DataContext is ViewModel))
            {
                try
                {
                    contentPane.SerializationId = SerializationId.GetSerializationIdForViewModel((ViewModel)contentPane.DataContext);
                    if (String.IsNullOrEmpty(contentPane.SerializationId))
                    {
                        contentPane.SaveInLayout = false;
                    }
                }
                catch
                {
                    contentPane.SaveInLayout = false;
                }
            }

            string layout = DockManager.SaveLayout();
            XElement element = null;
            using (StringReader s = new StringReader(layout))
            {
                element = XElement.Load(s);
                // select-last or last selected tab
                foreach (var tabGroup in element.Descendants("tabGroup"))
                {
                    XAttribute name = tabGroup.Attribute("name");
                    if (name == null || string.IsNullOrEmpty(name.Value))
                    {
                        continue;
                    }

                    XAttribute selectedIndex = tabGroup.Attribute("selectedIndex");
                    if (selectedIndex == null)
                    {
                        continue;
                    }

                    // The serialized tab group is matched to a live TabGroupPane in the dock
                    // manager's visual tree by name; groups without name, index or live
                    // counterpart are left as saved.
                    var tabGroupPane = GetTabGroupPane(name.Value);
                    if (tabGroupPane == null)
                    {
                        continue;
                    }


                    // Counts visible tabs only. Example: tabs A visible, B collapsed, C visible
                    // with C selected at live index 2: A gives 0, C gives 1, so selectedIndex is
                    // written as 1.
                    int visibilityCount = -1;
                    var childPanes = tabGroupPane.Items.OfType<ContentPane>().ToList();
                    for (int i = 0; i < childPanes.Count; i++)
                    {
                        if (childPanes[i].Visibility == Visibility.Visible)
                        {
                            visibilityCount += 1;
                            if (i == tabGroupPane.SelectedIndex)
                            {
                                if (selectedIndex.Value != visibilityCount.ToString())  //normally corrupted index belongs to last tabgroup of the last window(floating or undockable etc), can be better but save it!
                                {
                                    selectedIndex.Value = visibilityCount.ToString();
                                }
                                break;
                            }
                        }
                    }
                }

                // hide pane visibility, done by visible == false
                foreach (var element_pane in element.XPathSelectElements("contentPanes/contentPane"))
                {
                    // Removing the attribute means restored panes are not given a saved
                    // visibility; LoadLayout also sets every pane visible afterwards.
                    XAttribute visibility = element_pane.Attribute("visibility");
                    if (visibility != null)
                    {
                        visibility.Remove();
                    }
                }
            }

            if (element != null)
            {
                // Rewritten through the UTF-8 writer so the returned text carries an XML
                // declaration naming utf-8.
                layout = XElementToStringWithDeclaration(element);
            }

            return layout;
        }

        /// <summary>
        /// XElement.Save writes an XML declaration, and the writer's overridden Encoding makes it
        /// name utf-8 while the text is collected in a StringBuilder.
        /// </summary>
        public static string XElementToStringWithDeclaration(XElement xElement)
        {
            if (xElement == null)
            {
                throw new ArgumentNullException(nameof(xElement));
            }

            var sb = new StringBuilder();
            using (TextWriter writer = new Utf8StringWriter(sb))
            {
                xElement.Save(writer);
            }
            return sb.ToString();
        }


        /// <summary>
        /// Lädt das uebergebenes Layout.
        /// </summary>
        public bool LoadLayout(string layout)
        {
            // Returns false for an empty layout or when panes not meant for the layout cannot be
            // closed; otherwise true, even when loading failed and the empty layout was loaded
            // instead. Malformed XML throws from XElement.Load before anything is closed.
            if (string.IsNullOrEmpty(layout))
            {
                return false;
            }
            XElement element;
            using (StringReader s = new StringReader(layout))
            {
                element = XElement.Load(s);
                // Names and the background-priority set are read from the layout as passed, before
                // any pane is closed.
                var contentPaneNames = FindAllContentPaneNames(element);
                _contentPaneNamesToLoadInBackground = new ConcurrentBag<string>(GetPaneNamesToLoadInBackground(element));

                // One SplitPanel of the Layout has no valid name.
                // That is in 90% of all cases the case when the Context Data is not valid!
                foreach (string contentPaneName in contentPaneNames)
                {
                    _logger.InfoFormat("contentPaneName: {0}",contentPaneName);
                    // One invalid name replaces the whole layout with the empty one; the
                    // background set computed above still comes from the rejected layout.
                    if (!PaneName.CheckContextPartOfPaneName(contentPaneName))
                    {
                        _logger.InfoFormat("CheckContextPartOfPaneName returned false for: {0}", contentPaneName);
                        layout = EmptyLayout;
                        break;
                    }
                }
            }

            
            try
            {
                // Restarts the counter that DockManager_OnInitializePaneContent raises and lowers
                // for each restored pane.
                _paneService.ResetPaneLoadingCount();
                //ContextIndependetPanes, die IsOpen auf false gesetzt haben, dürfen nicht geschlossen werden, wenn der Kontext gewechselt wird.
                // Nur im Fall eine Kontextwechsels, beim Laden des Workspaces werden diese geöffnet.
                var panesForIndependentContext = GetAllPanesForIndependentContext();

                //Alle Panes außer den IndependetContextPanes.
                var panesToClose = DockManager.GetPanes(PaneNavigationOrder.VisualOrder).Where( p => !panesForIndependentContext.Contains(p));
                OutputProvider.Instance.LogInfo("panesForIndependentContext: {0}, panesToClose: {1}", panesForIndependentContext.Count(), panesToClose.Count());
                // Panes not meant for the layout are closed first without saving settings; the
                // query is then rebuilt, and any such pane still present means a close was vetoed,
                // so the layout is not loaded.
                ClosePanes(panesToClose.Where(p => !p.SaveInLayout), PaneCloseAction.RemovePane, false);
                panesToClose = DockManager.GetPanes(PaneNavigationOrder.VisualOrder).Where(p => !panesForIndependentContext.Contains(p));
                if (panesToClose.Any(p => !p.SaveInLayout))
                {
                    return false;
                }

                // Only after all unsaved panes are gone are the saved ones closed, again without
                // saving settings.
                ClosePanes(panesToClose.Where(p => p.SaveInLayout), PaneCloseAction.RemovePane, false);

                // Each restored pane passes through DockManager_OnInitializePaneContent, which
                // builds its view model asynchronously, so panes can still show the throbber when
                // this method returns.
                DockManager.LoadLayout(layout, true);

                ViewModelService.ViewService.UpdateAllViews();
            }
            catch (Exception e)
            {
                // On any failure all active-context panes are closed, the empty layout is loaded,
                // the error is reported and the rejected layout text is logged; execution then
                // continues below.
                ClosePanes(GetAllPanes(), PaneCloseAction.RemovePane, false);
                DockManager.LoadLayout(EmptyLayout);
                ErrorProvider.Instance.AddError(e);
                _logger.Info(layout);
            }

            // Every active-context pane ends with RemovePane, SaveInLayout true and visible,
            // undoing SaveInLayout false set by GetDockmanagerLayout or
            // CloseDockManagerPanesForContextChange.
            foreach (ContentPane pane in GetAllPanes())
            {
                pane.CloseAction = PaneCloseAction.RemovePane;
                pane.SaveInLayout = true;

                pane.Visibility = Visibility.Visible;  //Documentcontenthost might not save floatingpane with visibility hide
            }

            ActivateContextIndependetPaneOnLoadLayout();

            return true;
        }

        public void ActivateContextIndependetPaneOnLoadLayout()
        {
            // Activates the first context-independent pane, if any, and scrolls its tree view
            // selection into view.
            var pane_AlarmPane = GetAllPanesForIndependentContext();
            if (pane_AlarmPane != null && pane_AlarmPane.Any())
            {
                ContentPane pane = pane_AlarmPane.FirstOrDefault(p => IsPaneContextIndependent(p));
                if (pane == null)
                {
                    return;
                }
                pane.Activate();
                BringSelectedIntoView(pane);
            }
        }

        /// <summary>
        /// Is called before the new Context is loaded in order to change to context.
        /// </summary>
        public bool LoadLayoutForContextChange()
        {
            // Attention: Feature is not fully implemented!
            return false;
        }

        /// <summary>
        /// Reads only contentPane elements directly under a top-level contentPanes element and
        /// skips entries without a name.
        /// </summary>
        private List<string> FindAllContentPaneNames(XElement parentNode)
        {
            var result = new List<string>();
            foreach (var element in parentNode.XPathSelectElements("contentPanes/contentPane"))
            {
                XAttribute helpEntryName = element.Attribute("name");
                if (helpEntryName != null && !string.IsNullOrEmpty(helpEntryName.Value))
                {
                    result.Add(helpEntryName.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// Collects, from every tabGroup at any depth with a parseable selectedIndex, the names of
        /// its contentPane children at other positions. Example: children A, B, C with
        /// selectedIndex 2 give A and B. Groups without a valid index contribute nothing, and any
        /// exception yields an empty list, so every pane then loads at Loaded priority.
        /// </summary>
        private List<string> GetPaneNamesToLoadInBackground(XElement parentNode)
        {
            try
            {
                List<string> paneNamesToLoadInBackground = new List<string>();
                foreach (var tabGroup in parentNode.Descendants("tabGroup"))
                {
                    XAttribute selectedIndexAttribute = tabGroup.Attribute("selectedIndex");
                    int selectedIndex;
                    if (selectedIndexAttribute != null && Int32.TryParse(selectedIndexAttribute.Value, out selectedIndex))
                    {
                        XElement[] contentPanes = tabGroup.Elements("contentPane").ToArray();
                        foreach (var contentPane in contentPanes)
                        {
                            // Array.IndexOf compares element references, so the position is that
                            // of this element among the group's contentPane children.
                            if (Array.IndexOf(contentPanes, contentPane) != selectedIndex)
                            {
                                XAttribute helpEntryName = contentPane.Attribute("name");
                                if (helpEntryName != null && !string.IsNullOrEmpty(helpEntryName.Value))
                                {
                                    paneNamesToLoadInBackground.Add(helpEntryName.Value);
                                }
                            }
                        }
                    }
                }

                return paneNamesToLoadInBackground;
            }
            catch (Exception)
            {
                return new List<string>();
            }
        }

        public void SaveLayoutForContextChange()
        {
            // the layout will be saved by calling GetLayout in WpfViewService, but
            // the data will be saved here, besause the ContextIdentifier for active
            // views will change soon.
            _paneService.StoreActiveContextAsLoaded();
        }

        /// <summary>
        /// Stores the view models of active-context panes (or panes of child contexts) in
        /// PaneViewModelService. TryBuildViewModel later finds them by InstanceId when the layout
        /// is restored, and Pane_OnClosing_RemoveViewModelsFromFactory leaves them in the factory
        /// when their panes are removed.
        /// </summary>
        public void SaveDataContextForContextChange()
        {
            if (PaneHelper.GetActiveContextEntityId() == null)
            {
                return;
            }

            var activeContextIdentifier = new PaneHelper.ActiveContextIdentifier(PaneHelper.GetActiveContextEntityId());

            foreach (var pane in DockManager.GetPanes(PaneNavigationOrder.VisualOrder).Where(p => !IsPaneContextIndependent(p) && _paneService.HasContextForPane(p)
                && (_paneService.GetContextForPane(p) == activeContextIdentifier
                    || _paneService.GetContextForPane(p).ParentContextIdentifier == activeContextIdentifier)))
            {
                if (pane.DataContext is ViewModel)
                {
                    PaneViewModelService.StorePaneViewModelForActiveContext(pane.DataContext as ViewModel);
                }
            }
        }

        public void CloseDockManagerPanes(bool saveSettings)
        {
            // Removes all active-context panes; saveSettings decides whether
            // Pane_OnClosing_SaveSettings stays attached during the close.
            ClosePanes(GetAllPanes(), PaneCloseAction.RemovePane, saveSettings);
        }

        /// <summary>
        /// Close all Panes for the active context.
        /// Versucht alle ContentPanes, ausser denen, die im WorkspaceViewModel enthalten sind, zu löschen.
        /// </summary>
        /// <returns>Returns True, if the Context could be closed.</returns>
        public bool CloseDockManagerPanesForContextChange(bool saveSettings)
        {
            // Context-dependent panes of the active context are split: visible panes saved in the
            // layout are kept for hiding; all others are removed together with context-dependent
            // panes that have no stored context.
            List<ContentPane> panesToDestroy = new List<ContentPane>();
            List<ContentPane> contentPanesInLayout = new List<ContentPane>();

            foreach (ContentPane pane in GetAllPanes(false))
            {
                if (!IsPaneContextIndependent(pane))
                {
                    if (pane.SaveInLayout && pane.Visibility == Visibility.Visible)
                    {
                        contentPanesInLayout.Add(pane);
                    }
                    else
                    {
                        panesToDestroy.Add(pane);
                    }
                }
            }

            var panesToClose = DockManager.GetPanes(PaneNavigationOrder.VisualOrder)
                .Where(pane => !_paneService.HasContextForPane(pane) && !IsPaneContextIndependent(pane));

            panesToDestroy.AddRange(panesToClose);

            // A vetoed close makes ClosePanes stop early, so later panes in the list can remain
            // open.
            ClosePanes(panesToDestroy, PaneCloseAction.RemovePane, saveSettings);

            bool paneCouldCancelClosing = false;
            foreach (ContentPane pane in panesToDestroy)
            {
                var closableControl = pane.Content as IClosable;
                // In this file IsClosed is maintained by the handlers OpenFloatingPane attaches; a
                // closable view reporting false counts as a veto. Panes without such a veto have
                // their view models removed from the active-context store and the factory.
                if (closableControl != null && !closableControl.IsClosed)
                {
                    paneCouldCancelClosing = true;
                }
                else
                {
                    var viewModel = pane.DataContext as ViewModel;
                    if (viewModel != null)
                    {
                        // Remove ViewModels from local List of active context viewmodels
                        PaneViewModelService.RemovePaneViewModelFromActiveContext(viewModel.InstanceId);

                        //destroy ViewModel - no open Tab
                        ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModel, true);
                    }
                }
            }

            if (paneCouldCancelClosing)
            {
                // On a veto the method returns before the kept panes are hidden, leaving them in
                // place.
                return false;
            }

            // Kept panes are taken out of the layout and closed with HidePane; the RemovePane
            // checks in the closing and closed handlers leave their view models and context
            // records untouched.
            foreach (ContentPane pane in contentPanesInLayout)
            {
                pane.SaveInLayout = false;
            }
            ClosePanes(contentPanesInLayout, PaneCloseAction.HidePane, saveSettings);
            return true;
        }

        private IEnumerable<ContentPane> GetVisiblePanes()
        {
            return GetAllPanes().Where(pane => pane.Visibility == Visibility.Visible);
        }

        private static void AddToDocumentContentHost(ContentPane pane)
        {
            // When no document tab group is found the pane is silently not added.
            var tabGroupPane = GetDocumentTabGroupPane();
            if (tabGroupPane != null)
            {
                tabGroupPane.Items.Add(pane);
            }
        }

        private IEnumerable<ContentPane> GetHiddenPanes()
        {
            return GetAllPanes().Where(pane => pane.Visibility == Visibility.Collapsed);
        }

        internal IEnumerable<ContentPane> GetNamedPanes(string validPaneName)
        {
            // Prefix match on Name: part X matches X0 and also XY0, so callers rely on name parts
            // not being prefixes of each other.
            return GetAllPanes().Where(pane => pane.Name.StartsWith(validPaneName));
        }

        private IEnumerable<ContentPane> GetVisibleNamedPanes(string validPaneName)
        {
            return GetAllPanes().Where(pane => pane.Name.StartsWith(validPaneName) && pane.Visibility == Visibility.Visible);
        }

        private IEnumerable<ContentPane> GetHiddenNamedPanes(string validPaneName)
        {
            // Only Collapsed counts as hidden; a pane with Visibility.Hidden appears in neither
            // the visible nor the hidden lookup.
            return GetAllPanes().Where(pane => pane.Name.StartsWith(validPaneName) && pane.Visibility == Visibility.Collapsed);
        }

        /// <summary>
        /// With an active context only panes whose stored context equals it are returned, so panes
        /// of child contexts are excluded here. Without one, only panes with no stored context are
        /// returned, which includes context-independent panes because the Loaded handler never
        /// records them.
        /// </summary>
        private IEnumerable<ContentPane> GetAllPanes(bool checkWorkspaceVisibilityForActiveContext)
        {
            var activeContextEntityId = PaneHelper.GetActiveContextEntityId(true, checkWorkspaceVisibilityForActiveContext);
            PaneHelper.ActiveContextIdentifier activeContextIdentifier = null;
            if (activeContextEntityId != null)
            {
                activeContextIdentifier = new PaneHelper.ActiveContextIdentifier(activeContextEntityId);
            }

            if (activeContextIdentifier != null)
            {
                return DockManager.GetPanes(PaneNavigationOrder.VisualOrder)
                    .Where(pane => _paneService.HasContextForPane(pane) &&
                        _paneService.GetContextForPane(pane) == activeContextIdentifier);
            }

            return DockManager.GetPanes(PaneNavigationOrder.VisualOrder)
                .Where(pane => !_paneService.HasContextForPane(pane));
        }

        public IEnumerable<ContentPane> GetAllPanes()
        {
            return GetAllPanes(true);
        }

        private static void DetachContentFromContentPane(FrameworkElement control)
        {
            // A control whose parent is a ContentPane is taken out by clearing that pane's
            // Content; other parents are left alone.
            if (control != null && control.Parent != null)
            {
                var parentAsContentPane = control.Parent as ContentPane;
                if (parentAsContentPane != null)
                {
                    ((ContentPane) control.Parent).Content = null;
                }
            }
        }

        /// <summary>
        /// Lookup order: the alternative key, or the view model type when none is given; if nothing
        /// is found and the key is a string, it is tried as a type name and then as an enum of the
        /// form TypeName#ValueName. The DataContext is set on the found resource object itself; a
        /// resource that is not a FrameworkElement produces a warning and a null result.
        /// </summary>
        private static FrameworkElement GetResourceAndSetDataContext(ViewModel viewModel, object alternativeResourceKey = null)
        {
            // Get childelement from mainwindow.resources.
            // Resources muessen in diesem Fller geladen werden!
            var resource = Application.Current.TryFindResource(alternativeResourceKey ?? viewModel.GetType());
            if (resource == null)
            {
                string asString = alternativeResourceKey as string;
                if (asString != null)
                {
                    Type asType = GetElementType(asString);
                    if (asType != null)
                    {
                        resource = Application.Current.TryFindResource(asType);
                    }
                    else
                    {
                        Enum asEnum = GetEnumValue(asString);
                        if (asEnum != null)
                        {
                            resource = Application.Current.TryFindResource(asEnum);
                        }
                    }
                }
            }
            if (resource == null)
            {
                _logger.Warn($"Es wurde keine Resource (Control) mit dem Key ({viewModel.GetType()}) gefunden.");
            }

            if (resource is FrameworkElement)
            {
                ((FrameworkElement)resource).DataContext = viewModel;
            }
            else
            {
                _logger.Warn("Die gefundene Ressource (Control) hat einen nicht unterstützten Typ.");
            }

            return resource as FrameworkElement;
        }

        private static FrameworkElement FindFrameworkElement(IList<string> frameworkElementNames)
        {
            // The first name is looked up in the main window's name scope, each further name in
            // the scope of the element found so far. Example: WorkspaceControl then
            // MainDocumentContentHost. A missing intermediate element ends in an
            // ApplicationException; a missing last element yields null.
            if (frameworkElementNames.Count() < 1)
            {
                throw new ArgumentException("Der Parameter paneNames muss mindestens den Namen eines Frameworkelements enthalten!");
            }
            try
            {
                var framework = (FrameworkElement)Application.Current.MainWindow.FindName(frameworkElementNames[0]);
                for (int i = 1; i < frameworkElementNames.Count(); i++)
                {
                    framework = (FrameworkElement)framework.FindName(frameworkElementNames[i]);
                }
                return framework;
            }
            catch (Exception e)
            {
                throw new ApplicationException("Es wurde kein FrameworkElement gefunden.", e);
            }
        }

        private static TabGroupPane GetDocumentTabGroupPane()
        {
            return GetDocumentTabGroupPane("MainDiagramArea");
        }

        /// <summary>
        /// Searches the document host for a TabGroupPane with the given name, then for the first
        /// element whose type is exactly TabGroupPane; a null host yields null from the second
        /// search.
        /// </summary>
        private static TabGroupPane GetDocumentTabGroupPane(string childName)
        {
            // Browse for child with name "MainDiagramArea"
            var found = UiHelper.FindVisualChildByName<TabGroupPane>(DocumentContentHost, childName);
            if (found != null)
            {
                return found;
            }
            // Cannot find child by name. 
            // Browse for child with type TabGroupPane in DocumentContentHost and return first TabGroupPane found.
            return FindInVisualTreeByType(DocumentContentHost, typeof(TabGroupPane)).FirstOrDefault() as TabGroupPane;
        }

        private TabGroupPane GetTabGroupPane(string tabGroupName)
        {
            // Compares against the Name of TabGroupPanes in the dock manager's visual tree and
            // returns the first match or null.
            return UiHelper.FindVisualChildren<TabGroupPane>(DockManager).Where(tgp => tgp.Name == tabGroupName).FirstOrDefault();
        }

        /// <summary>
        /// Depth-first pre-order walk of the visual tree that yields elements whose type equals the
        /// given type exactly, so derived types are not returned; a null start yields nothing.
        /// </summary>
        private static IEnumerable<DependencyObject> FindInVisualTreeByType(DependencyObject obj, Type type)
        {
            if (obj != null)
            {
                if (obj.GetType() == type)
                    yield return obj;

                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
                {
                    foreach (DependencyObject child in FindInVisualTreeByType(VisualTreeHelper.GetChild(obj, i), type))
                    {
                        if (child != null)
                            yield return child;
                    }
                }
            }
        }

        internal static string GetPaneCommonNamePart(ViewModel viewModel, bool addIdsFromViewModel)
        {
            return PaneName.GetPaneCommonNamePart(viewModel, addIdsFromViewModel);
        }

        #endregion workspace serialization

        /// <summary>
        /// Versteckt alle Floating-Panes, die dem aktiven Kontext zugeordnet sind.
        ///
        /// </summary>
        public void HideFloatingPanes()
        {
            // Collapses visible, context-dependent floating panes whose stored context is the
            // active one or has it as parent; panes without a stored context are left as they are.
            // ShowFloatingPanes reverses this.
            if (PaneHelper.GetActiveContextEntityId() == null)
                return;

            var activeContextIdentifier = new PaneHelper.ActiveContextIdentifier(PaneHelper.GetActiveContextEntityId());

            foreach (var pane in DockManager.GetPanes(PaneNavigationOrder.VisualOrder))
            {
                //ContextIndependetPanes dürfen nicht versteckt werden, wenn der Kontext gewechselt wird.
                //nur beim Öffnen\Schließen von Workspace bzw Projekt
                if (pane.IsVisible) //Wenn die Pane nicht sichtbar ist, spielt es keine Rolle ob sie Kontext abhängig ist
                {
                    if (!IsPaneContextIndependent(pane))
                    {
                        if (pane.PaneLocation == PaneLocation.Floating
                            || pane.PaneLocation == PaneLocation.FloatingOnly)
                        {
                            if (_paneService.HasContextForPane(pane))
                            {
                                if (_paneService.GetContextForPane(pane) == activeContextIdentifier
                                    || _paneService.GetContextForPane(pane).ParentContextIdentifier == activeContextIdentifier)
                                {
                                    pane.Visibility = Visibility.Collapsed;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A pane is context-independent when the full type name of its content is exactly in the
        /// list built on each call; derived types, null panes and null content do not qualify.
        /// </summary>
        private bool IsPaneContextIndependent(ContentPane pane)
        {
            //Eine vollständige Lösung in Workspace alles unterzubringen ist komplex, 
            //da View-VM- Referenzen in Infragi nicht hinzugefügt werden können, und somit View nicht in ViewModel bekannt ist.

            //Es gibt aber nur sehr wenige AV, die in diese Kategorie geseckt werden müssen, daher als temporäre Lösung - bis Änderung in Infragi durchgeführt wird.
            //Liste sollte im Projekt gepflegt werden.. z.B. Component

            var contextIndependentControls = new List<string>() { "Ixtevo.Objectif.Components.CollaborationComponent.CollaborationXaml.Resources.Views.WebRTCVideoConferenceView" };
            try
            {
                if (pane == null || pane.Content == null)
                    return false;
                Type controlType = pane.Content.GetType();
                if (controlType == null)
                    return false;
                return contextIndependentControls.Contains(controlType.FullName);
            }
            catch
            {
                //Wenn wir hier eine Exceptiopn bekommen, ist das sehr schlecht
                return false;
            }

        }

        /// <summary>
        /// Versucht alle versteckten Floating-Panes, die dem aktiven Kontext zugeordnet sind, ihre Sichtbarkeit zu setzen.
        ///
        /// </summary>
        public void ShowFloatingPanes()
        {
            // Makes invisible floating panes of the active context or its child contexts visible
            // again. Context-independent panes are not excluded here by type, but in this file
            // they never get a stored context and so are skipped by the HasContextForPane check.
            if (PaneHelper.GetActiveContextEntityId() == null)
                return;

            var activeContextIdentifier = new PaneHelper.ActiveContextIdentifier(PaneHelper.GetActiveContextEntityId());

            foreach (var pane in DockManager.GetPanes(PaneNavigationOrder.VisualOrder))
            {
                //ContextIndependetPanes dürfen nicht versteckt werden, wenn der Kontext gewechselt wird.
                //nur beim Öffnen\Schließen von Workspace bzw Projekt
                if (!pane.IsVisible)
                {
                    if (pane.PaneLocation == PaneLocation.Floating
                        || pane.PaneLocation == PaneLocation.FloatingOnly)
                    {
                        if (_paneService.HasContextForPane(pane))
                        {
                            if (_paneService.GetContextForPane(pane) == activeContextIdentifier
                                || _paneService.GetContextForPane(pane).ParentContextIdentifier == activeContextIdentifier)
                            {
                                pane.Visibility = Visibility.Visible;
                            }
                        }
                    }
                }
            }
        }

        #region Database Control
        public object GetPane(ViewModel viewModel)
        {
            // Returns the first active-context pane whose name starts with the common name part
            // including ids, or null.
            var crumb = GetPaneCommonNamePart(viewModel, true);
            return GetNamedPanes(crumb).FirstOrDefault();
        }

        public object GetContextIndependetPane(ViewModel viewModel, string paneViewModelName)
        {
            // Searches context-independent panes by name prefix and returns the first match or
            // null.
            var allpanes = GetAllPanesForIndependentContext();
            return allpanes.Where(p => p.Name.StartsWith(paneViewModelName)).FirstOrDefault();
        }

        public IEnumerable<ViewModel> GetPaneViewModels(Func<ViewModel, bool> predicate)
        {
            // Covers every pane of the dock manager regardless of context; a null predicate
            // returns the view models of all of them.
            var result = DockManager.GetPanes(PaneNavigationOrder.VisualOrder).Where(pane =>
                    pane.DataContext is ViewModel && (predicate == null ||
                                                      predicate(
                                                          (ViewModel)pane.DataContext)))
                .Select(cur => cur.DataContext).OfType<ViewModel>().ToList();

            return result;
        }

        /// <summary>
        /// Includes any pane whose DataContext is of the requested type, regardless of context.
        /// </summary>
        public IEnumerable<TViewModelType> GetPaneViewModels<TViewModelType>() where TViewModelType : class
        {
            var result = new List<TViewModelType>();
            foreach (var v in DockManager.GetPanes(PaneNavigationOrder.VisualOrder))
            {
                TViewModelType viewModel = v.DataContext as TViewModelType;
                if (viewModel != null)
                {
                    result.Add(viewModel);
                }
            }

            return result;
        }

        /// <summary>
        /// Type.GetType resolves assembly-qualified names and types from the calling assembly and
        /// the core library; other names are tried in each assembly loaded in the current domain,
        /// so types from unloaded assemblies are not found.
        /// </summary>
        private static Type GetElementType(string fullName)
        {
            if (String.IsNullOrWhiteSpace(fullName))
            {
                return null;
            }

            Type asType = Type.GetType(fullName);
            if (asType != null)
            {
                return asType;
            }

            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly assembly in assemblies)
            {
                asType = assembly.GetType(fullName);
                if (asType != null)
                {
                    return asType;
                }
            }

            return null;
        }

        private static Enum GetEnumValue(string fullName)
        {
            if (String.IsNullOrWhiteSpace(fullName))
            {
                return null;
            }

            // Requires exactly one '#': the text before it names the enum type and the text after
            // it the value.
            string[] typeAndValueNames = fullName.Split('#');
            if (typeAndValueNames.Length != 2)
            {
                return null;
            }

            Type asType = GetElementType(typeAndValueNames[0]);
            if (asType == null)
            {
                return null;
            }

            // Enum.Parse throws ArgumentException when the type is not an enum or the value name
            // is unknown; nothing in GetResourceAndSetDataContext catches it.
            return (Enum)Enum.Parse(asType, typeAndValueNames[1]);
        }
        #endregion

        public void ActivateContextIndependentPane(ViewModel viewModel, string paneViewModelName)
        {
            // Activation and scrolling failures are swallowed; nothing happens when no matching
            // pane exists.
            var pane = GetContextIndependetPane(viewModel, paneViewModelName) as ContentPane;
            if (pane == null)
            {
                return;
            }
            try
            {
                pane.Activate();
                BringSelectedIntoView(pane);
            }
            catch
            {
            }
        }

        public bool IsContentPaneOpened(ViewModel viewModel)
        {
            // Checks the active workspace's pane contents rather than the dock manager, matching
            // by the Id of the entity ids; the view model must have a non-null EntityId.
            var activeWorkspaceViewModel = ApplicationService.ActiveWorkspace.ToWorkspaceViewModel();
            if (activeWorkspaceViewModel == null)
            {
                return false;
            }

            return activeWorkspaceViewModel.GetAllWorkspacePaneContents().Any(c => c.Content != null && c.EntityId != null && c.Content.EntityId.Id == viewModel.EntityId.Id);
        }

        #region Is NavigationBar loaded

        public bool IsNavigationBarInSettings(string layout)
        {
            if (string.IsNullOrEmpty(layout))
            {
                return false;
            }
            using (StringReader s = new StringReader(layout))
            {
                // Malformed layout text makes XElement.Load throw. The result is true when any
                // top-level contentPane entry has a name beginning with the navigation-bar prefix;
                // FirstOrDefault yields null otherwise, which gives false.
                var element = XElement.Load(s);
                var contentPaneNames = FindAllContentPaneNames(element);
                bool hasBarContentPane = !string.IsNullOrEmpty(contentPaneNames.FirstOrDefault((string name) =>
                {
                    return name.StartsWith("NavigationBarViewModel");
                }));

                if (hasBarContentPane)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
