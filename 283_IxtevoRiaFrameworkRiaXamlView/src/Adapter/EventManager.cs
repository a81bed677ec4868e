/*
 * Routes WPF input on framework elements to semantic state machines. Setting a machine collection,
 * or the available master machines, on an element subscribes one static handler for each semantic
 * event those machine types declare, and adds Ctrl+C, Ctrl+X, Ctrl+V and Ctrl+S key bindings for
 * the clipboard and save events. When an event fires, its handler climbs the logical or visual
 * tree to the nearest attached EventManager. That manager offers the event first to its
 * MasterStateMachine and, while the response is Unhandled, to the sender's own machines in
 * descending priority. Each machine receives parameters built by an adapter that is found as an
 * application resource keyed by the machine's type. The final response decides whether the routed
 * event is marked handled and whether the manager takes or releases mouse capture.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows.Media;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;

namespace Ixtevo.RiaFramework.RiaXamlView.Adapter
{
    /// <summary>
    /// The EventManager is attached to the RootViewModel (typically MainwindowViewModel). The EventManager dispatches all
    /// Routed Events of all FrameworkElements (Visuals) according to the DataContext of the Visuals to the Event Handlers contained 
    /// in the list of StateMachines
    /// </summary>
    public class EventManager : DependencyObject
    {
        /// <summary>
        /// Resource scope that GetAdapter searches, using the state machine's Type as key, for the
        /// BaseAdapter that turns WPF event data into machine parameters.
        /// </summary>
        private readonly Application _application;

        /// <summary>
        /// Element that this manager has given mouse capture because of a set-capture response. It
        /// is assigned only while it is null, so the first element captured keeps capture until a
        /// release response or CancelCurrentAction clears it.
        /// </summary>
        private FrameworkElement _capturedElement = null;

        /// <summary>
        /// True for the span of an InvokeEventHandlers call. It is set inside the try block and
        /// cleared in the finally block, so it resets even when an adapter or the capture handling
        /// throws.
        /// </summary>
        bool _eventIsBeingProcessed = false;
        /// <summary>
        /// Set by Disable and cleared by Enable. While it is true, both InvokeEventHandlers
        /// overloads return at once, so routed events pass through unmarked and capture is left as
        /// it was.
        /// </summary>
        bool _haltProcessingOfEvents = false;

        /// <summary>
        /// Binds the manager to Application.Current, whose resources GetAdapter later searches.
        /// AttachEventManagerIfNone creates its managers through this constructor.
        /// </summary>
        public EventManager() : this(Application.Current)
        {
        }

        /// <summary>
        /// Create an EventManager
        /// </summary>
        /// <param name="application"></param>
        public EventManager(Application application)
        {
            _application = application;
        }

        /// <summary>
        /// Filled by EventManagerPropertyChangedCallback from the nearest DataContext at attach
        /// time. HandleNodeOrEdgeInitStateMachine needs this value to be a DiagramViewModel before
        /// it initialises a diagram add-node or add-edge master machine.
        /// </summary>
        internal ViewModel ContextViewModel { get; set; }

        /// <summary>
        /// Builds a Ctrl+C KeyBinding for CopyToClipboardCommand into the static
        /// _copyToClipboardKeyBinding. RegisterEvent creates a separate binding for each element,
        /// with that element as its CommandParameter.
        /// </summary>
        static EventManager()
        {
            _copyToClipboardKeyBinding = new KeyBinding(new CopyToClipboardCommand(), Key.C, ModifierKeys.Control);
        }

        /// <summary>
        /// StateMachineCollection is the collection of StateMachines corresponding to the Ria-Framework way of dealing with
        /// as stuck the SemanticEventsand VisualStates
        /// </summary>
        public static readonly DependencyProperty StateMachineCollectionProperty =
            DependencyProperty.RegisterAttached("StateMachineCollection", typeof(ArrayList), typeof(EventManager),
            new PropertyMetadata(new ArrayList(), new PropertyChangedCallback(StateMachineCollectionPropertyChangedCallback)));

        /// <summary>
        /// attach an EventManager to the RootElement of a WPF-UI. In doing so, we avoid to attach an Event-Manager in every 
        /// ViewModel or in every DataTemplate
        /// </summary>
        public static readonly DependencyProperty EventManagerProperty =
            DependencyProperty.RegisterAttached("EventManager", typeof(EventManager), typeof(EventManager),
            new PropertyMetadata(new PropertyChangedCallback(EventManagerPropertyChangedCallback)));

        /// <summary>
        /// AvailableMasterStateMachines is the collection of MasterStateMachines that are available for toggling between master state machines.
        /// Previously, this was taken from application resources as a collection of all master state machine instances. Now we move to more modular
        /// setup, and provide a custom attached property.
        /// </summary>
        public static readonly DependencyProperty AvailableMasterStateMachinesProperty =
            DependencyProperty.RegisterAttached("AvailableMasterStateMachines", typeof(IEnumerable<BaseSemanticStateMachine>), typeof(EventManager),
            new PropertyMetadata(new PropertyChangedCallback(AvailableMasterStateMachinesPropertyChangedCallback)));

        /// <summary>
        /// The currently active MasterStateMachine, it is a DependencyProperty in order to be easily changeable via Markup, e.g. 
        /// within a ToggleButton
        /// </summary>
        public static readonly DependencyProperty MasterStateMachineProperty =
            DependencyProperty.Register("MasterStateMachine", typeof(BaseSemanticStateMachine), typeof(EventManager),
            new PropertyMetadata(new PropertyChangedCallback(MasterStateMachinePropertyChangedCallback)));

        /// <summary>
        /// Runs when a manager is attached to an element. The old value is not consulted, and a
        /// null new value leaves everything unchanged.
        /// </summary>
        private static void EventManagerPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as FrameworkElement;
            var evtMgr = e.NewValue as EventManager;
            // The walk starts at the element itself and climbs visual parents while the current
            // element has no DataContext. It stops at the first element that has one or at the
            // visual root, and a parent that is not a FrameworkElement ends the walk with null.
            if (evtMgr != null)
            {
                // the EventManager itself is just attached to the RootVisual. We do not know the actual ViewModel of the active StateMachines at this point
                // we have to wait knowing an actual ViewModel. We find the by walking down logical or visual tree on the MouseMove event and then set the ContextViewMode
                // this is helpful for later registering the correct state-machinese for a ViewModel in our StateMachineCollection in order to receive the correct routed or semantic events
                while (element != null && (element.DataContext == null && (VisualTreeHelper.GetParent(element) != null)))
                    element = VisualTreeHelper.GetParent(element) as FrameworkElement;

                // Only a DataContext that is a ViewModel is kept. Any other object, or a walk that
                // ended in null, leaves ContextViewModel null, and diagram master machines then
                // get no Init call.
                evtMgr.ContextViewModel = element == null ? null : element.DataContext as ViewModel;
            }
        }
            
        /// <summary>
        /// Hooks routed events on the element for every semantic event declared by each available
        /// master machine, so those events can reach the MasterStateMachine even when the element
        /// has no StateMachineCollection. A null new value does nothing, and handlers hooked for a
        /// previous value stay in place.
        /// </summary>
        private static void AvailableMasterStateMachinesPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as FrameworkElement;
            if (element != null)
            {
                if (e.NewValue != null)
                {
                    if (e.NewValue is IEnumerable<BaseSemanticStateMachine>)
                    {
                        var stateMachines = (IEnumerable<BaseSemanticStateMachine>) e.NewValue;
                        RegisterHandler(element, stateMachines);
                    }
                    else
                        throw new ArgumentException("Invalid member of AvailableMasterStateMachinesProperty");
                }
            }
        }

        /// <summary>
        /// Storing a sequence here runs AvailableMasterStateMachinesPropertyChangedCallback, which
        /// subscribes the element's routed events for those machine types.
        /// </summary>
        public static void SetAvailableMasterStateMachines(FrameworkElement element, IEnumerable<BaseSemanticStateMachine> value)
        {
            element.SetValue(AvailableMasterStateMachinesProperty, value);
        }

        /// <summary>
        /// Returns null when the element holds no value, or when the stored value is not a sequence
        /// of BaseSemanticStateMachine.
        /// </summary>
        public static IEnumerable<BaseSemanticStateMachine> GetAvailableMasterStateMachines(FrameworkElement element)
        {
            return element.GetValue(AvailableMasterStateMachinesProperty) as IEnumerable<BaseSemanticStateMachine>;
        }

        /// <summary>
        /// Storing a new ArrayList instance runs StateMachineCollectionPropertyChangedCallback.
        /// Adding items to the list that is already stored raises no property change, so those
        /// items get no handlers hooked.
        /// </summary>
        public static void SetStateMachineCollection(FrameworkElement element, ArrayList value)
        {
            element.SetValue(StateMachineCollectionProperty, value);
        }

        /// <summary>
        /// Without a local value, this returns the default ArrayList from the property metadata.
        /// </summary>
        public static ArrayList GetStateMachineCollection(FrameworkElement element)
        {
            return element.GetValue(StateMachineCollectionProperty) as ArrayList;
        }

        /// <summary>
        /// when the ViewModelHandler collection is set on a particular Visual, then the event handlers are hooked to the element to take care
        /// of the routed events of that element and pass them to the semantic events defined in the SemanticEvents enum (baseclass ViewModelHandler),
        /// the EventArgs are also correctly adapted before the respective handler is called
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void StateMachineCollectionPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = d as FrameworkElement;
            if (element != null)
            {
                // The new list is registered only if every item is a BaseSemanticStateMachine. An
                // empty list passes that test and registers nothing. A single item of another type
                // throws ArgumentException before any handler for the new list is hooked.
                if (e.NewValue is ArrayList)
                {
                    // ToArray takes a snapshot, so the type check and the registration run over
                    // the same fixed set of items.
                    var stateMachines = (e.NewValue as ArrayList).ToArray();
                    if (stateMachines.All(o => o is BaseSemanticStateMachine))
                    {
                        RegisterHandler(element, stateMachines.Cast<BaseSemanticStateMachine>());
                    }
                    else
                        throw new ArgumentException("invalid member of StateMachineCollectionProperty");
                }

                // Handlers for the previous list's machine types are then unhooked. The same
                // all-or-nothing type check applies, and it throws if that list held a foreign
                // item.
                if (e.OldValue is ArrayList)
                {
                    var stateMachines = (e.OldValue as ArrayList).ToArray();
                    if (stateMachines.All(o => o is BaseSemanticStateMachine))
                    {
                        UnRegisterHandler(element, stateMachines.Cast<BaseSemanticStateMachine>());
                    }
                    else
                        throw new ArgumentException("invalid member of StateMachineCollectionProperty");
                }
            }
        }

        /// <summary>
        /// set the EventManager (typically this is done on the RootVisual-Element often these days of WPF the MainWindow)
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        public static void SetEventManager(FrameworkElement element, EventManager value)
        {
            element.SetValue(EventManagerProperty, value);
        }

        /// <summary>
        /// Attaches an EventManager to a root of its own (a dialog or floating pane window) that has none yet.
        /// </summary>
        public static void AttachEventManagerIfNone(FrameworkElement element)
        {
            // Only a manager set directly on this element counts, because GetEventManager reads
            // the element's own value. An element inside a tree whose root already carries a
            // manager still gets a new one of its own.
            if (GetEventManager(element) == null)
                SetEventManager(element, new EventManager());
        }

        /// <summary>
        /// get the EventMager from any DependencyObject
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static EventManager GetEventManager(DependencyObject element)
        {
            // The attached property is not registered as inheriting, so this reads only the
            // element's own value. GetContainerEventManager walks up the tree to find the manager
            // that serves an element.
            return element.GetValue(EventManagerProperty) as EventManager;
        }

        /// <summary>
        /// the MasterSemanticStateMachine to be used as the prime semantic event processor (visual state machines are being processed always)
        /// </summary>
        public BaseSemanticStateMachine MasterStateMachine
        {
            // MasterStateMachineProperty is an ordinary dependency property of the manager itself,
            // so markup can bind or set it. Every change, including setting it to null, runs
            // MasterStateMachinePropertyChangedCallback.
            get { return (BaseSemanticStateMachine)GetValue(MasterStateMachineProperty); }
            set { SetValue(MasterStateMachineProperty, value); }            
        }

        /// <summary>
        /// When the master changes, a previous diagram add-node or add-edge master is cancelled and
        /// its click targets are cleared. A new one of those kinds is then initialised against the
        /// diagram, and finally any mouse capture taken for the old master is released.
        /// </summary>
        private static void MasterStateMachinePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var eventManager = d as EventManager;

            // Reset runs before init, so the outgoing machine's click targets are cleared before
            // the incoming machine sets its own.
            HandleNodeOrEdgeResetStateMachine(e);
            HandleNodeOrEdgeInitStateMachine(eventManager, e);
            
            // cancel a possibly active action such as resizing
            if (eventManager != null)
            {
                // InvokeEventHandlers also arrives here when it clears the master after a Cancel
                // response. It has already called CancelCurrentAction, so this second call finds
                // no captured element and does nothing.
                eventManager.CancelCurrentAction();
            }
        }

        /// <summary>
        /// Only the old value is inspected. A machine implementing both interfaces is treated as an
        /// add-node machine, because that test comes first.
        /// </summary>
        private static void HandleNodeOrEdgeResetStateMachine(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is IDiagramAddSubNodeStateMachine)
            {
                var stateMachine = (IDiagramAddSubNodeStateMachine)e.OldValue;
                stateMachine.Cancel(); // the add node state machines must be reset when any other state machine comes into command and
                stateMachine.ResetPotentialClickTargets(); // potential click targets are removed and don't appear anymore as having potential click targets
            }
            else if (e.OldValue is IDiagramAddEdgeStateMachine)
            {
                var stateMachine = (IDiagramAddEdgeStateMachine) e.OldValue;
                stateMachine.Cancel(); // the add node state machines must be reset when any other state machine comes into command and
                stateMachine.ResetPotentialClickTargets(); // potential click targets are removed and don't appear anymore as having potential click targets
            }
        }

        /// <summary>
        /// Needs both a manager and a ContextViewModel that is a DiagramViewModel. Otherwise a new
        /// add-node or add-edge master is left uninitialised, even though the old master was still
        /// reset.
        /// </summary>
        private static void HandleNodeOrEdgeInitStateMachine(EventManager eventManager, DependencyPropertyChangedEventArgs e)
        {
            if (eventManager == null)
                return;
            
            var diagramViewModel = eventManager.ContextViewModel as DiagramViewModel;
            if (diagramViewModel == null)
                return;
            
            // diagram add node or edge state machines manage their whole lifetime in these events (Init, Cancel)
            if (e.NewValue is IDiagramAddSubNodeStateMachine)
            {
                // Init hands the machine the diagram before SetPotentialClickTargets is called on
                // it, so the machine is bound to the diagram when its targets are set.
                var addNodeStateMachine = (IDiagramAddSubNodeStateMachine) e.NewValue;
                addNodeStateMachine.Init(diagramViewModel);
                addNodeStateMachine.SetPotentialClickTargets();
            }
            else if (e.NewValue is IDiagramAddEdgeStateMachine)
            {
                var addEdgeStateMachine = (IDiagramAddEdgeStateMachine) e.NewValue;
                addEdgeStateMachine.Init(diagramViewModel);
                addEdgeStateMachine.SetPotentialClickTargets();
            }
        }

        /// <summary>
        /// Starts at the item itself and moves to its logical parent, or to its visual parent where
        /// the element has no logical parent, as at the root of a template. It returns the first
        /// EventManager attached along the way, or null once the top of the tree is passed.
        /// </summary>
        private static EventManager GetContainerEventManager(DependencyObject item)
        {
            var actualParent = item;
            EventManager itemsControl = null;
            while (actualParent != null)
            {
                itemsControl = GetEventManager(actualParent);

                if (itemsControl != null)
                    break;

                actualParent = LogicalTreeHelper.GetParent(actualParent) ?? VisualTreeHelper.GetParent(actualParent);
            }
            return itemsControl;
        }

        /// <summary>
        /// registers an UIElement: hooks up the corresponding routed events to the FrameworkElement's new SemanticEvents
        /// </summary>
        /// <param name="element"></param>
        /// <param name="stateMachines"></param>
        private static void RegisterHandler(FrameworkElement element, IEnumerable<BaseSemanticStateMachine> stateMachines)
        {
            // Machines are inspected by type, so two instances of one type hook the same handlers.
            // RegisterEvent removes before adding, which keeps each handler subscribed at most
            // once per element.
            foreach (var stm in stateMachines)
            {
                foreach (var evt in stm.GetType().GetViewModelHandlerSemanticEvents())
                    RegisterEvent(evt, element);
            }
        }

        /// <summary>
        /// unregisters an UIElement: removes all hooked up routed events to the FrameworkElement's new SemanticEvents
        /// </summary>
        /// <param name="element"></param>
        /// <param name="stateMachines"></param>
        private static void UnRegisterHandler(FrameworkElement element, IEnumerable<BaseSemanticStateMachine> stateMachines)
        {
            foreach (var stm in stateMachines)
            {
                foreach (var evt in stm.GetType().GetViewModelHandlerSemanticEvents())
                    UnRegisterEvent(evt, element);
            }
        }

        /// <summary>
        /// Mirrors RegisterEvent: the same type checks decide which elements carry the event.
        /// Removing a handler that was never added has no effect.
        /// </summary>
        private static void UnRegisterEvent(SemanticEvents semanticEvent, FrameworkElement element)
        {
            switch (semanticEvent)
            {
                // Click exists only on ButtonBase, and the double-click events exist only on
                // Control. Elements of other types are skipped without error.
                case SemanticEvents.Click:
                    var buttonBase = element as ButtonBase;
                    if (buttonBase != null)
                        buttonBase.Click -= Click;
                    break;
                case SemanticEvents.MouseDoubleClick:
                    var control1 = element as Control;
                    if (control1 != null)        
                        control1.MouseDoubleClick -= MouseDoubleClick;
                    break;
                case SemanticEvents.PreviewMouseDoubleClick:
                    var control2 = element as Control;
                    if (control2 != null)
                        control2.PreviewMouseDoubleClick -= PreviewMouseDoubleClick;
                    break;
                // MouseDown and PreviewMouseDown share the tunnelling PreviewMouseDown handler, so
                // unregistering either semantic event unhooks it for both.
                case SemanticEvents.MouseDown:
                case SemanticEvents.PreviewMouseDown:
                    element.PreviewMouseDown -= PreviewMouseDown;
                    break;
                case SemanticEvents.MouseEnter:
                    element.MouseEnter -= MouseEnter;
                    break;
                case SemanticEvents.MouseLeave:
                    element.MouseLeave -= MouseLeave;
                    break;
                case SemanticEvents.MouseWheel:
                    element.MouseWheel -= MouseWheel;
                    break;
                case SemanticEvents.MouseLeftButtonDown:
                    element.MouseLeftButtonDown -= MouseLeftButtonDown;
                    break;
                case SemanticEvents.MouseLeftButtonUp:
                    element.MouseLeftButtonUp -= MouseLeftButtonUp;
                    break;
                case SemanticEvents.MouseRightButtonDown:
                    element.MouseRightButtonDown -= MouseRightButtonDown;
                    break;
                case SemanticEvents.PreviewMouseLeftButtonDown:
                    element.PreviewMouseLeftButtonDown -= PreviewMouseLeftButtonDown;
                    break;
                case SemanticEvents.PreviewMouseLeftButtonUp:
                    element.PreviewMouseLeftButtonUp -= PreviewMouseLeftButtonUp;
                    break;
                case SemanticEvents.PreviewMouseRightButtonDown:
                    element.PreviewMouseRightButtonDown -= PreviewMouseRightButtonDown;
                    break;
                case SemanticEvents.PreviewMouseRightButtonUp:
                    element.PreviewMouseRightButtonUp -= PreviewMouseRightButtonUp;
                    break;
                case SemanticEvents.MouseMove:
                    element.MouseMove -= MouseMove;
                    break;
                case SemanticEvents.PreviewMouseMove:
                    element.PreviewMouseMove -= PreviewMouseMove;
                    break;
                case SemanticEvents.Drop:
                    element.Drop -= Drop;
                    break;
                // DragOver owns two handlers, the tunnelling PreviewDragOver and the bubbling
                // DragOver, so both are removed together.
                case SemanticEvents.DragOver:
                    element.DragOver -= DragOver;
                    element.PreviewDragOver -= PreviewDragOver;
                    break;
                case SemanticEvents.DragEnter:
                    element.DragEnter -= DragEnter;
                    break;
                case SemanticEvents.DragLeave:
                    element.DragLeave -= DragLeave;
                    break;
                case SemanticEvents.GotFocus:
                    element.GotFocus -= GotFocus;
                    break;
                case SemanticEvents.LostMouseCapture:
                    element.LostMouseCapture -= LostMouseCapture;
                    break;
                case SemanticEvents.KeyDown:
                    element.KeyDown -= KeyDown;
                    break;
                case SemanticEvents.PreviewKeyDown:
                    element.PreviewKeyDown -= PreviewKeyDown;
                    break;
                // Selection events are unhooked only from TreeView and ListBox, matching the types
                // they were hooked on.
                case SemanticEvents.SelectedItemChanged:
                    var treeView = element as TreeView;
                    if (treeView != null)
                        treeView.SelectedItemChanged -= SelectedItemChanged;
                    break;
                case SemanticEvents.SelectionChanged:
                    var listBox = element as ListBox;
                    if (listBox != null)
                        listBox.SelectionChanged -= SelectionChanged;
                    break;
                case SemanticEvents.QueryContinueDrag:
                    element.QueryContinueDrag -= QueryContinueDrag;
                    break;
                // The clipboard and save events are carried by key bindings rather than routed
                // events, so unregistering removes the element's binding for that command type.
                case SemanticEvents.CopyToClipboard:
                    RemoveKeyBindingFromElement<CopyToClipboardCommand>(element);
                    break;
                case SemanticEvents.CutToClipboard:
                    RemoveKeyBindingFromElement<CutToClipboardCommand>(element);
                    break;
                case SemanticEvents.PasteFromClipboard:
                    RemoveKeyBindingFromElement<PasteFromClipboardCommand>(element);
                    break;
                case SemanticEvents.Save:
                    RemoveKeyBindingFromElement<SaveCommand>(element);
                    break;
            }
        }

        /// <summary>
        /// Hooks the static handler for one semantic event on the element. Events the element's
        /// type does not offer, and semantic events not listed here, add nothing.
        /// </summary>
        private static void RegisterEvent(SemanticEvents semanticEvent, FrameworkElement element)
        {
            switch (semanticEvent)
            {
                case SemanticEvents.Click:
                    var buttonBase = element as ButtonBase;
                    if (buttonBase != null)
                    {
                        buttonBase.Click -= Click; // first remove handler in case already hooked up
                        buttonBase.Click += Click;
                    }
                    break;
                case SemanticEvents.MouseDoubleClick:
                    var control1 = element as Control;
                    if (control1 != null)
                    {
                        control1.MouseDoubleClick -= MouseDoubleClick; // first remove handler in case already hooked up
                        control1.MouseDoubleClick += MouseDoubleClick;
                    }
                    break;
                case SemanticEvents.PreviewMouseDoubleClick:
                    var control2 = element as Control;
                    if (control2 != null)
                    {
                        control2.PreviewMouseDoubleClick -= PreviewMouseDoubleClick; // first remove handler in case already hooked up
                        control2.PreviewMouseDoubleClick += PreviewMouseDoubleClick;
                    }
                    break;
                // Both semantic events hook the same tunnelling handler, which dispatches them as
                // PreviewMouseDown. A machine that declares MouseDown therefore sees presses on
                // this element before handlers on its child elements run.
                case SemanticEvents.MouseDown:
                case SemanticEvents.PreviewMouseDown:
                    element.PreviewMouseDown -= PreviewMouseDown; // first remove handler in case already hooked up
                    element.PreviewMouseDown += PreviewMouseDown;
                    break;
                case SemanticEvents.MouseEnter:
                    element.MouseEnter -= MouseEnter; // first remove handler in case already hooked up
                    element.MouseEnter += MouseEnter;
                    break;
                case SemanticEvents.MouseLeave:
                    element.MouseLeave -= MouseLeave; // first remove handler in case already hooked up
                    element.MouseLeave += MouseLeave;
                    break;
                case SemanticEvents.MouseWheel:
                    element.MouseWheel -= MouseWheel; // first remove handler in case already hooked up
                    element.MouseWheel += MouseWheel;
                    break;
                case SemanticEvents.MouseLeftButtonDown:
                    element.MouseLeftButtonDown -= MouseLeftButtonDown; // first remove handler in case already hooked up
                    element.MouseLeftButtonDown += MouseLeftButtonDown;
                    break;
                case SemanticEvents.MouseLeftButtonUp:
                    element.MouseLeftButtonUp -= MouseLeftButtonUp; // first remove handler in case already hooked up
                    element.MouseLeftButtonUp += MouseLeftButtonUp;
                    break;
                case SemanticEvents.MouseRightButtonDown:
                    element.MouseRightButtonDown -= MouseRightButtonDown; // first remove handler in case already hooked up
                    element.MouseRightButtonDown += MouseRightButtonDown;
                    break;
                case SemanticEvents.PreviewMouseLeftButtonDown:
                    element.PreviewMouseLeftButtonDown -= PreviewMouseLeftButtonDown; // first remove handler in case already hooked up
                    element.PreviewMouseLeftButtonDown += PreviewMouseLeftButtonDown;
                    break;
                case SemanticEvents.PreviewMouseLeftButtonUp:
                    element.PreviewMouseLeftButtonUp -= PreviewMouseLeftButtonUp; // first remove handler in case already hooked up
                    element.PreviewMouseLeftButtonUp += PreviewMouseLeftButtonUp;
                    break;
                case SemanticEvents.PreviewMouseRightButtonDown:
                    element.PreviewMouseRightButtonDown -= PreviewMouseRightButtonDown; // first remove handler in case already hooked up
                    element.PreviewMouseRightButtonDown += PreviewMouseRightButtonDown;
                    break;
                case SemanticEvents.PreviewMouseRightButtonUp:
                    element.PreviewMouseRightButtonUp -= PreviewMouseRightButtonUp; // first remove handler in case already hooked up
                    element.PreviewMouseRightButtonUp += PreviewMouseRightButtonUp;
                    break;
                case SemanticEvents.MouseMove:
                    element.MouseMove -= MouseMove; // first remove handler in case already hooked up
                    element.MouseMove += MouseMove;
                    break;
                case SemanticEvents.PreviewMouseMove:
                    element.PreviewMouseMove -= PreviewMouseMove; // first remove handler in case already hooked up
                    element.PreviewMouseMove += PreviewMouseMove;
                    break;
                case SemanticEvents.Drop:
                    element.Drop -= Drop; // first remove handler in case already hooked up
                    element.Drop += Drop;
                    break;
                // DragOver uses both routing phases. PreviewDragOver dispatches only when the drag
                // source is a TextBox, and DragOver dispatches for every other source, so each
                // drag move over the element is dispatched once.
                case SemanticEvents.DragOver:
                    element.PreviewDragOver -= PreviewDragOver; // first remove handler in case already hooked up
                    element.PreviewDragOver += PreviewDragOver;

                    element.DragOver -= DragOver; // first remove handler in case already hooked up
                    element.DragOver += DragOver;
                    break;
                case SemanticEvents.DragEnter:
                    element.DragEnter -= DragEnter; // first remove handler in case already hooked up
                    element.DragEnter += DragEnter;
                    break;
                case SemanticEvents.DragLeave:
                    element.DragLeave -= DragLeave; // first remove handler in case already hooked up
                    element.DragLeave += DragLeave;
                    break;
                case SemanticEvents.GotFocus:
                    element.GotFocus -= GotFocus; // first remove handler in case already hooked up
                    element.GotFocus += GotFocus;
                    break;
                case SemanticEvents.LostMouseCapture:
                    element.LostMouseCapture -= LostMouseCapture; // first remove handler in case already hooked up
                    element.LostMouseCapture += LostMouseCapture;
                    break;
                case SemanticEvents.KeyDown:
                    element.KeyDown -= KeyDown; // first remove handler in case already hooked up
                    element.KeyDown += KeyDown;
                    break;
                case SemanticEvents.PreviewKeyDown:
                    element.PreviewKeyDown -= PreviewKeyDown; // first remove handler in case already hooked up
                    element.PreviewKeyDown += PreviewKeyDown;
                    break;
                case SemanticEvents.SelectedItemChanged:
                    var treeView = element as TreeView;
                    if (treeView != null)
                    {
                        treeView.SelectedItemChanged -= SelectedItemChanged; // first remove handler in case already hooked up
                        treeView.SelectedItemChanged += SelectedItemChanged;
                    }
                    break;
                // Only ListBox selection is hooked here; other selector types such as ComboBox are
                // not.
                case SemanticEvents.SelectionChanged:
                    var listBox = element as ListBox;
                    if (listBox != null)
                    {
                        listBox.SelectionChanged -= SelectionChanged; // first remove handler in case already hooked up
                        listBox.SelectionChanged += SelectionChanged;
                    }
                    break;
                case SemanticEvents.QueryContinueDrag:
                    element.QueryContinueDrag -= QueryContinueDrag; // first remove handler in case already hooked up
                    element.QueryContinueDrag += QueryContinueDrag;
                    break;
                // Any existing copy binding is removed first, so registering twice leaves exactly
                // one Ctrl+C binding from this code on the element.
                case SemanticEvents.CopyToClipboard:
                    RemoveKeyBindingFromElement<CopyToClipboardCommand>(element);
                    var copyToClipboardKeyBinding = new KeyBinding(new CopyToClipboardCommand(), Key.C, ModifierKeys.Control);
                    // CommandParameter carries the element, so the command can find its
                    // EventManager and dispatch with the element as sender. The binding responds
                    // while keyboard focus is inside the element.
                    copyToClipboardKeyBinding.CommandParameter = element;
                    element.InputBindings.Add(copyToClipboardKeyBinding);
                    break;
                case SemanticEvents.CutToClipboard:
                    RemoveKeyBindingFromElement<CutToClipboardCommand>(element);
                    // Cut, paste and save follow the same remove-then-add pattern, using Ctrl+X,
                    // Ctrl+V and Ctrl+S.
                    var cutToClipboardKeyBinding = new KeyBinding(new CutToClipboardCommand(), Key.X, ModifierKeys.Control);
                    cutToClipboardKeyBinding.CommandParameter = element;
                    element.InputBindings.Add(cutToClipboardKeyBinding);
                    break;
                case SemanticEvents.PasteFromClipboard:
                    RemoveKeyBindingFromElement<PasteFromClipboardCommand>(element);
                    var pasteFromClipboardKeyBinding = new KeyBinding(new PasteFromClipboardCommand(), Key.V, ModifierKeys.Control);
                    pasteFromClipboardKeyBinding.CommandParameter = element;
                    element.InputBindings.Add(pasteFromClipboardKeyBinding);
                    break;
                case SemanticEvents.Save:
                    RemoveKeyBindingFromElement<SaveCommand>(element);
                    var saveKeyBinding = new KeyBinding(new SaveCommand(), Key.S, ModifierKeys.Control);
                    saveKeyBinding.CommandParameter = element;
                    element.InputBindings.Add(saveKeyBinding);
                    break;
            }
        }

        /// <summary>
        /// Command behind the Ctrl+C binding. CanExecute returns true, and Execute turns the key
        /// press into the CopyToClipboard semantic event.
        /// </summary>
        public class CopyToClipboardCommand : ICommand
        {
            public event EventHandler CanExecuteChanged;
            public bool CanExecute(object parameter) { return true; }
            public void Execute(object parameter)
            {
                // The parameter is the element placed in CommandParameter by RegisterEvent. If no
                // manager is found above that element, the key press is dropped.
                var eventManager = GetContainerEventManager(parameter as DependencyObject);

                if (eventManager != null)
                {
                    // Uses the overload without RoutedEventArgs, so capture responses are ignored
                    // and no event is marked handled.
                    eventManager.InvokeEventHandlers(parameter as FrameworkElement, SemanticEvents.CopyToClipboard, CopyToClipboardInvoker);
                }
            }
        }

        /// <summary>
        /// Ctrl+X command, with the same manager lookup and dispatch as CopyToClipboardCommand but
        /// for the CutToClipboard event.
        /// </summary>
        public class CutToClipboardCommand : ICommand
        {
            public event EventHandler CanExecuteChanged;
            public bool CanExecute(object parameter) { return true; }
            public void Execute(object parameter)
            {
                var eventManager = GetContainerEventManager(parameter as DependencyObject);

                if (eventManager != null)
                {
                    eventManager.InvokeEventHandlers(parameter as FrameworkElement, SemanticEvents.CutToClipboard, CutToClipboardInvoker);
                }
            }
        }

        /// <summary>
        /// Ctrl+V command, dispatching the PasteFromClipboard event through the same path.
        /// </summary>
        public class PasteFromClipboardCommand : ICommand
        {
            public event EventHandler CanExecuteChanged;
            public bool CanExecute(object parameter) { return true; }
            public void Execute(object parameter)
            {
                var eventManager = GetContainerEventManager(parameter as DependencyObject);

                if (eventManager != null)
                {
                    eventManager.InvokeEventHandlers(parameter as FrameworkElement, SemanticEvents.PasteFromClipboard, PasteFromClipboardInvoker);
                }
            }
        }
		
		/// <summary>
		/// Removes the first KeyBinding whose command is of type T and returns at once, which also
		/// avoids changing InputBindings while it is being enumerated. Other input bindings and
		/// other command types are left in place.
		/// </summary>
		private static void RemoveKeyBindingFromElement<T>(FrameworkElement element) where T : ICommand
        {
            foreach (var o in element.InputBindings)
            {
                var keyBinding = o as KeyBinding;
                if (keyBinding != null && keyBinding.Command is T)
                {
                    element.InputBindings.Remove(keyBinding);
                    return;
                }
            }
        }

        /// <summary>
        /// Ctrl+S command, dispatching the Save semantic event through the same path as the
        /// clipboard commands.
        /// </summary>
        public class SaveCommand : ICommand
        {
            public event EventHandler CanExecuteChanged;
            public bool CanExecute(object parameter) { return true; }
            public void Execute(object parameter)
            {
                var eventManager = GetContainerEventManager(parameter as DependencyObject);

                if (eventManager != null)
                {
                    eventManager.InvokeEventHandlers(parameter as FrameworkElement, SemanticEvents.Save, SaveInvoker);
                }
            }
        }

        /// <summary>
        /// Turns dispatch back on for this manager. No events that arrived while it was disabled
        /// are replayed.
        /// </summary>
        public void Enable()
        {
            _haltProcessingOfEvents = false;
        }

        /// <summary>
        /// Stops dispatch for this manager without releasing any capture it currently holds.
        /// </summary>
        public void Disable()
        {
            _haltProcessingOfEvents = true;
        }

        /// <summary>
        /// Releases the mouse capture this manager took, if any, and forgets the element. It runs
        /// on every master change and on a Cancel response, and callers can use it to abort an
        /// action in progress.
        /// </summary>
        public void CancelCurrentAction()
        {
            if (_capturedElement != null)
            {
                _capturedElement.ReleaseMouseCapture();
                _capturedElement = null;
            }
        }

        /// <summary>
        /// Invokes the registered Event Handlers
        /// </summary>
        private void InvokeEventHandlers(FrameworkElement sender, RoutedEventArgs e, SemanticEvents semanticEvent, EventHandlerInvoker invoker)
        {
            // Both overloads check this first, so a disabled manager leaves the routed event
            // exactly as it arrived.
            if (_haltProcessingOfEvents)
                return;

            // Starts as Unhandled, so that when there is no master the sender's collection is
            // consulted.
            HandlerResponse handlerResult = HandlerResponse.Unhandled;

            try
            {
                _eventIsBeingProcessed = true;

                // first process MasterStateMachine (if defined), then the StateMachineCollection in order to avoid arbitray preference of some state machine
                if (MasterStateMachine != null)
                {
                    handlerResult = AdaptParametersAndInvoke(sender, e, MasterStateMachine, semanticEvent, invoker);
                }

                // A Cancel from the master drops the master entirely. Capture is released,
                // MasterStateMachine is cleared (which also resets a diagram add-node or add-edge
                // master), and the event is marked handled.
                if (handlerResult == HandlerResponse.Cancel)
                {
                    CancelCurrentAction();
                    MasterStateMachine = null;
                    e.Handled = true;
                }
                else if (handlerResult == HandlerResponse.Unhandled)
                {
                    // Only machines attached to the sender itself are consulted, not those of its
                    // ancestors. If the master returned any handled variant, this block is skipped
                    // and the collection never sees the event.
                    var stateMachine = sender.GetValue(StateMachineCollectionProperty) as ArrayList;
                    if (stateMachine != null)
                    {
                        // we have to invoke the sm ordered by priority, if a handler returns a value!=NONE, then we stop processing the other handlers
                        foreach (var sm in stateMachine.OfType<BaseSemanticStateMachine>().OrderByDescending(sm => sm.Priority))
                        {
                            // Trace with priorities 5 and 1: the machine with priority 5 runs
                            // first. If it returns HandledSetCaptureAndProcessEvents, the loop
                            // goes on to the machine with priority 1, and if that one returns
                            // Unhandled the earlier response is kept.
                            var result = AdaptParametersAndInvoke(sender, e, sm, semanticEvent, invoker);
                            if (result != HandlerResponse.Unhandled)
                                handlerResult = result; // transfer result, and stop invocation

                            // The two AndProcessEvents responses do not stop the loop, so
                            // lower-priority machines still run, and a later response other than
                            // Unhandled replaces the earlier one.
                            if ((handlerResult == HandlerResponse.Handled) || (handlerResult == HandlerResponse.Cancel) ||
                                (handlerResult == HandlerResponse.HandledReleaseCapture) || (handlerResult == HandlerResponse.HandledSetCapture))
                                break;
                        }                             
                    }
                }

                // Turns the final response into effects on the routed event and on capture.
                // Unhandled, a Cancel from the collection, and any value not listed change
                // neither.
                switch (handlerResult)
                {
                    case HandlerResponse.Handled:
                        e.Handled = true;
                        break;
                    // Capture goes to the sender only if the manager holds none. While one element
                    // is captured, a second set-capture response only marks the event handled.
                    case HandlerResponse.HandledSetCapture:
                        e.Handled = true;
                        if (_capturedElement == null)
                        {
                            _capturedElement = sender;
                            _capturedElement.CaptureMouse();
                        }
						break;
					// The AndProcessEvents variants take or release capture like their plain
					// counterparts but leave e.Handled untouched, so the event keeps routing to
					// other handlers.
					case HandlerResponse.HandledSetCaptureAndProcessEvents:
                        if (_capturedElement == null)
                        {
                            _capturedElement = sender;
                            _capturedElement.CaptureMouse();
                        }
						break;
					// Release acts only on the element this manager captured, whichever element
					// sent the event.
					case HandlerResponse.HandledReleaseCapture:
                        e.Handled = true;
                        if (_capturedElement != null)
                        {
                            _capturedElement.ReleaseMouseCapture();
                            _capturedElement = null;
                        }
						break;
                    case HandlerResponse.HandledReleaseCaptureAndProcessEvents:
                        if (_capturedElement != null)
                        {
                            _capturedElement.ReleaseMouseCapture();
                            _capturedElement = null;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
				// Exceptions thrown outside the invokers are reported to ErrorProvider instead of
				// reaching WPF's event routing; an example is the missing-adapter
				// ArgumentException from AdaptParametersAndInvoke. Changes already made to
				// e.Handled before the throw remain.
				ErrorProvider.Instance.AddError(ex);
            }
            finally
            {
                _eventIsBeingProcessed = false;
            }
        }

        /// <summary>
        /// Command-path variant with no routed event. Adapters receive null event arguments, and
        /// the response only decides which machines run, since there is no event to mark and no
        /// capture handling.
        /// </summary>
        private void InvokeEventHandlers(FrameworkElement sender, SemanticEvents semanticEvent, EventHandlerInvoker invoker)
        {
            if (_haltProcessingOfEvents)
                return;

            HandlerResponse handlerResult = HandlerResponse.Unhandled;

            try
            {
                _eventIsBeingProcessed = true;

                // first process MasterStateMachine (if defined), then the StateMachineCollection in order to avoid arbitray preference of some state machine
                if (MasterStateMachine != null)
                {
                    handlerResult = AdaptParametersAndInvoke(sender, null, MasterStateMachine, semanticEvent, invoker);
                }

                // A Cancel from the master still releases capture and clears the master, as it
                // does for routed events.
                if (handlerResult == HandlerResponse.Cancel)
                {
                    CancelCurrentAction();
                    MasterStateMachine = null;
                }
                else if (handlerResult == HandlerResponse.Unhandled)
                {
                    var stateMachines = sender.GetValue(StateMachineCollectionProperty) as ArrayList;
                    if (stateMachines != null)
                    {
                        // we have to invoke the sm ordered by priority, if a handler returns a value!=NONE, then we stop processing the other handlers
                        foreach (var sm in stateMachines.OfType<BaseSemanticStateMachine>().OrderByDescending(stateMachine => stateMachine.Priority))
                        {
                            var result = AdaptParametersAndInvoke(sender, null, sm, semanticEvent, invoker);
                            if (result != HandlerResponse.Unhandled)
                                handlerResult = result; // transfer result, and stop invocation

                            if ((handlerResult == HandlerResponse.Handled) || (handlerResult == HandlerResponse.Cancel) ||
                                (handlerResult == HandlerResponse.HandledReleaseCapture) || (handlerResult == HandlerResponse.HandledSetCapture))
                                break;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
            finally
            {
                _eventIsBeingProcessed = false;
            }

            // we ignore IsCapture and IsUncaptured for methods where e == null
        }

        /// <summary>
        /// maps any Routed Events, CommandEvents, and Drag&Drop to semantic events, the WPF framework has Routed Events, accordingly our semantic events: some events are highlighted clicks
        /// key up/down a double click, etc. with respect to the correspondng visual states triggers and state changes to visual states are also taken place here
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <param name="sm"></param>
        private HandlerResponse AdaptParametersAndInvoke(FrameworkElement sender, RoutedEventArgs e, BaseSemanticStateMachine sm, SemanticEvents semanticEvent, EventHandlerInvoker invoker)
        {
            // A machine is skipped with Unhandled only when the sender's DataContext is a
            // ViewModel whose EntityId is set and the machine declines it through
            // CanInvokeForContextViewModel. Senders with no ViewModel, or with a null EntityId,
            // reach every machine.
            var viewModel = sender.DataContext as ViewModel;
            if ((viewModel != null && viewModel.EntityId != null && !sm.CanInvokeForContextViewModel(viewModel)))
            {
                return HandlerResponse.Unhandled;
            }

            // A missing adapter throws ArgumentException. The calling InvokeEventHandlers catches
            // and reports it, which ends dispatch of that event.
            var adapter = GetAdapter(sm);
            if (adapter == null)
                throw new ArgumentException("no Adapter found for State Machine");

            // The adapter turns the semantic event, the sender and the WPF arguments (null on the
            // command path) into the parameter object that the machine method receives.
            var parms = adapter.CreateEventParams(semanticEvent, sender, e);
            // The invoker selects which machine method runs, and it has already turned any
            // exception in that method into a Cancel response.
            var response = invoker(sm, parms);
            // UnhandledSafe leaves the event to the other machines, as Unhandled does.
            return response == HandlerResponse.UnhandledSafe ? HandlerResponse.Unhandled : response;
        }

        /// <summary>
        /// Looks up a BaseAdapter in the application resources keyed by the machine's Type, then by
        /// each base type in turn. Example: for Derived deriving from Mid, which derives from
        /// BaseSemanticStateMachine, with an adapter keyed only by typeof(Mid), it tries Derived,
        /// then finds and returns the Mid adapter.
        /// </summary>
        private BaseAdapter GetAdapter(BaseSemanticStateMachine sm)
        {
            var t = sm.GetType();
            var adapter = _application.TryFindResource(t) as BaseAdapter;
            while (adapter == null)
            {
                t = t.BaseType;
                adapter = _application.TryFindResource(t) as BaseAdapter;

                // The check follows the lookup, so an adapter keyed by BaseSemanticStateMachine
                // itself is still tried as the last fallback before returning null.
                if (t == typeof(BaseSemanticStateMachine))
                    break;
            }
            return adapter;
        }

        // one event handler for each Semantic Event, they look up in the corresponding layer, and call the respective event handler with the necessary and properly adapted event parameter

        private delegate HandlerResponse EventHandlerInvoker(BaseSemanticStateMachine stateMachine, BaseSemanticStateMachine.BaseSemanticEventParams parameters);

        #region contains handlers for semantic events

        //************************************************************************************************************
        // prep and SM invocation for routed events 

        private static void GotFocus(object sender, RoutedEventArgs e)
        {
            // Each static routed handler has this shape: find the manager above the sender, which
            // can differ per root such as a separate dialog, then pass on the sender, args,
            // semantic event and invoker. GotFocus bubbles, so a container's machines also see
            // focus entering its children.
            var manager = GetContainerEventManager(sender as DependencyObject);
            if (manager != null)
            {
                manager.InvokeEventHandlers(sender as FrameworkElement, e, SemanticEvents.GotFocus, GotFocusInvoker);
            }
        }
        /// <summary>
        /// Each invoker calls one machine method. Any exception becomes a report to ErrorProvider
        /// plus a Cancel response, so a failing master is dropped and a failing collection machine
        /// ends the priority loop.
        /// </summary>
        private static HandlerResponse GotFocusInvoker(BaseSemanticStateMachine handler, BaseSemanticStateMachine.BaseSemanticEventParams parameters)
        {
            try
            { return handler.GotFocus(parameters); }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return HandlerResponse.Cancel;
            }
        }

        /// <summary>
        /// Raised by Control on a double press, and dispatched to the machine's DoubleClick method.
        /// </summary>
        private static void MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var manager = GetContainerEventManager(sender as DependencyObject);
            if (manager != null)
            {
                manager.InvokeEventHandlers(sender as FrameworkElement, e, SemanticEvents.MouseDoubleClick, MouseDoubleClickInvoker);
            }
        }
        private static HandlerResponse MouseDoubleClickInvoker(BaseSemanticStateMachine handler, BaseSemanticStateMachine.BaseSemanticEventParams parameters)
        {
            try
            { return handler.DoubleClick(parameters); }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return HandlerResponse.Cancel;
            }
        }

        private static void PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var manager = GetContainerEventManager(sender as DependencyObject);
            if (manager != null)
            {
                manager.InvokeEventHandlers(sender as FrameworkElement, e, SemanticEvents.PreviewMouseDoubleClick, PreviewMouseDoubleClickInvoker);
            }
        }
        private static HandlerResponse PreviewMouseDoubleClickInvoker(BaseSemanticStateMachine handler, BaseSemanticStateMachine.BaseSemanticEventParams parameters)
        {
            try
            { return handler.PreviewDoubleClick(parameters); }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return HandlerResponse.Cancel;
            }
        }

        /// <summary>
        /// Click comes from ButtonBase after a completed press and release, and it is dispatched
        /// with the button as sender.
        /// </summary>
        private static void Click(object sender, RoutedEventArgs e)
        {
            var manager = GetContainerEventManager(sender as DependencyObject);
            if (manager != null)
            {
                manager.InvokeEventHandlers(sender as FrameworkElement, e, SemanticEvents.Click, ClickInvoker);
            }
        }
        private static HandlerResponse ClickInvoker(BaseSemanticStateMachine handler, BaseSemanticStateMachine.BaseSemanticEventParams parameters)
        {
            try
            { return handler.Click(parameters); }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return HandlerResponse.Cancel;
            }
        }

        /// <summary>
        /// Only drags whose source is a TextBox are dispatched here, in the tunnelling phase. When
        /// a manager is found, the event is marked handled afterwards whatever the machines
        /// answered, so handlers later on its route do not receive it.
        /// </summary>
        private static void PreviewDragOver(object sender, DragEventArgs e)
        {
            if (e.Source is TextBox)
            {
                var manager = GetContainerEventManager(sender as DependencyObject);
                if (manager != null)
                {
                    manager.InvokeEventHandlers(sender as FrameworkElement, e, SemanticEvents.DragOver, DragOverInvoker);
                    e.Handled = true;
                }
            }
        }
        private static void DragOver(object sender, DragEventArgs e)
        {
            // TextBox sources were already dispatched by PreviewDragOver; returning here keeps the
            // same drag move from being dispatched twice.
            if (e.Source is TextBox)
                return;

            {
                var manager = GetContainerEventManager(sender as DependencyObject);
                if (manager != null)
                {
                    manager.InvokeEventHandlers(sender as FrameworkElement, e, SemanticEvents.DragOver, DragOverInvoker);
                }
            }
        }
        private static HandlerResponse DragOverInvoker(BaseSemanticStateMachine handler, BaseSemanticStateMachine.BaseSemanticEventParams parameters)
        {
            try
            { return handler.DragOver(parameters); }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return HandlerResponse.Cancel;
            }
        }

        /// <summary>
        /// DragEnter and DragLeave bubble, so a container's machines also see drags entering and
        /// leaving its children.
        /// </summary>
        private static void DragEnter(object sender, DragEventArgs e)
        {
            var manager = GetContainerEventManager(sender as DependencyObject);
            if (manager != null)
            {
                manager.InvokeEventHandlers(sender as FrameworkElement, e, SemanticEvents.DragEnter, DragEnterInvoker);
            }
        }
        private static HandlerResponse DragEnterInvoker(BaseSemanticStateMachine handler, BaseSemanticStateMachine.BaseSemanticEventParams parameters)
        {
            try
            { return handler.DragEnter(parameters); }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return HandlerResponse.Cancel;
            }
        }

        private static void DragLeave(object sender, DragEventArgs e)
        {
            var manager = GetContainerEventManager(sender as DependencyObject);
            if (manager != null)
            {
                manager.InvokeEventHandlers(sender as FrameworkElement, e, SemanticEvents.DragLeave, DragLeaveInvoker);
            }
        }
        private static HandlerResponse DragLeaveInvoker(BaseSemanticStateMachine handler, BaseSemanticStateMachine.BaseSemanticEventParams parameters)
        {
            try
            { return handler.DragLeave(parameters); }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return HandlerResponse.Cancel;
            }
        }

        /// <summary>
        /// Drop is dispatched only from the bubbling event, without the TextBox split that DragOver
        /// uses.
        /// </summary>
        private static void Drop(object sender, DragEventArgs e)
        {
            var manager = GetContainerEventManager(sender as DependencyObject);
            if (manager != null)
            {
                manager.InvokeEventHandlers(sender as FrameworkElement, e, SemanticEvents.Drop, DropInvoker);
            }
        }
        private static HandlerResponse DropInvoker(BaseSemanticStateMachine handler, BaseSemanticStateMachine.BaseSemanticEventParams parameters)
        {
            try
            { return handler.Drop(parameters); }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return HandlerResponse.Cancel;
            }
        }

        /// <summary>
        /// PreviewMouseMove tunnels from the root, so an outer element's machines see a move before
        /// inner elements' handlers do. The invoker calls the machine's PreviewMove.
        /// </summary>
        private static void PreviewMouseMove(object sender, MouseEventArgs e)
        {
            var manager = GetContainerEventManager(sender as DependencyObject);
            if (manager != null)
            {
                manager.InvokeEventHandlers(sender as FrameworkElement, e, SemanticEvents.PreviewMouseMove, PreviewMouseMoveInvoker);
            }
        }
        private static HandlerResponse PreviewMouseMoveInvoker(BaseSemanticStateMachine handler, BaseSemanticStateMachine.BaseSemanticEventParams parameters)
        {
            try
            { return handler.PreviewMove(parameters); }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return HandlerResponse.Cancel;
            }
        }

        /// <summary>
        /// MouseMove bubbles and is dispatched to the machine's Move. While this manager holds
        /// capture, moves go to the captured element even outside its bounds.
        /// </summary>
        private static void MouseMove(object sender, MouseEventArgs e)
        {
            var manager = GetContainerEventManager(sender as DependencyObject);
            if (manager != null)
            {
                manager.InvokeEventHandlers(sender as FrameworkElement, e, SemanticEvents.MouseMove, MouseMoveInvoker);
            }
        }
        private static HandlerResponse MouseMoveInvoker(BaseSemanticStateMachine handler, BaseSemanticStateMachine.BaseSemanticEventParams parameters)
        {
            try
            { return handler.Move(parameters); }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return HandlerResponse.Cancel;
            }
        }

        /// <summary>
        /// Tunnelling left-button release, dispatched to the machine's PreviewLeftButtonUp.
        /// </summary>
        private static void PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var manager = GetContainerEventManager(sender as DependencyObject);
            if (manager != null)
            {
                manager.InvokeEventHandlers(sender as FrameworkElement, e, SemanticEvents.PreviewMouseLeftButtonUp, PreviewMouseLeftButtonUpInvoker);
            }
        }
        private static HandlerResponse PreviewMouseLeftButtonUpInvoker(BaseSemanticStateMachine handler, BaseSemanticStateMachine.BaseSemanticEventParams parameters)
        {
            try
            { return handler.PreviewLeftButtonUp(parameters); }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return HandlerResponse.Cancel;
            }
        }

        /// <summary>
        /// Tunnelling left-button press, dispatched to PreviewLeftButtonDown. Answering
        /// HandledSetCapture here sends all later mouse input to the sender until a release
        /// response or CancelCurrentAction.
        /// </summary>
        private static void PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var manager = GetContainerEventManager(sender as DependencyObject);
            if (manager != null)
            {
                manager.InvokeEventHandlers(sender as FrameworkElement, e, SemanticEvents.PreviewMouseLeftButtonDown, PreviewMouseLeftButtonDownInvoker);
            }
        }
        private static HandlerResponse PreviewMouseLeftButtonDownInvoker(BaseSemanticStateMachine handler, BaseSemanticStateMachine.BaseSemanticEventParams parameters)
        {
            try
            { return handler.PreviewLeftButtonDown(parameters); }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return HandlerResponse.Cancel;
            }
        }

        private static void PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            var manager = GetContainerEventManager(sender as DependencyObject);
            if (manager != null)
            {
                manager.InvokeEventHandlers(sender as FrameworkElement, e, SemanticEvents.PreviewMouseRightButtonDown, PreviewMouseRightButtonDownInvoker);
            }
        }
        private static HandlerResponse PreviewMouseRightButtonDownInvoker(BaseSemanticStateMachine handler, BaseSemanticStateMachine.BaseSemanticEventParams parameters)
        {
            try
            { return handler.PreviewRightButtonDown(parameters); }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return HandlerResponse.Cancel;
            }
        }

        private static void PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            var manager = GetContainerEventManager(sender as DependencyObject);
            if (manager != null)
            {
                manager.InvokeEventHandlers(sender as FrameworkElement, e, SemanticEvents.PreviewMouseRightButtonUp, PreviewMouseRightButtonUpInvoker);
            }
        }
        private static HandlerResponse PreviewMouseRightButtonUpInvoker(BaseSemanticStateMachine handler, BaseSemanticStateMachine.BaseSemanticEventParams parameters)
        {
            try
            { return handler.PreviewRightButtonUp(parameters); }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return HandlerResponse.Cancel;
            }
        }

        private static void MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var manager = GetContainerEventManager(sender as DependencyObject);
            if (manager != null)
            {
                manager.InvokeEventHandlers(sender as FrameworkElement, e, SemanticEvents.MouseLeftButtonUp, MouseLeftButtonUpInvoker);
            }
        }
        private static HandlerResponse MouseLeftButtonUpInvoker(BaseSemanticStateMachine handler, BaseSemanticStateMachine.BaseSemanticEventParams parameters)
        {
            try
            { return handler.LeftButtonUp(parameters); }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return HandlerResponse.Cancel;
            }
        }

        /// <summary>
        /// Bubbling left-button press, dispatched to LeftButtonDown. If a child such as a Button
        /// has already marked the event handled, this handler is not reached.
        /// </summary>
        private static void MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var manager = GetContainerEventManager(sender as DependencyObject);
            if (manager != null)
            {
                manager.InvokeEventHandlers(sender as FrameworkElement, e, SemanticEvents.MouseLeftButtonDown, MouseLeftButtonDownInvoker);
            }
        }
        private static HandlerResponse MouseLeftButtonDownInvoker(BaseSemanticStateMachine handler, BaseSemanticStateMachine.BaseSemanticEventParams parameters)
        {
            try
            { return handler.LeftButtonDown(parameters); }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return HandlerResponse.Cancel;
            }
        }

        private static void MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            var manager = GetContainerEventManager(sender as DependencyObject);
            if (manager != null)
            {
                manager.InvokeEventHandlers(sender as FrameworkElement, e, SemanticEvents.MouseRightButtonDown, MouseRightButtonDownInvoker);
            }
        }
        private static HandlerResponse MouseRightButtonDownInvoker(BaseSemanticStateMachine handler, BaseSemanticStateMachine.BaseSemanticEventParams parameters)
        {
            try
            { return handler.RightButtonDown(parameters); }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return HandlerResponse.Cancel;
            }
        }

        /// <summary>
        /// MouseWheel bubbles, and the machine's Wheel receives adapter parameters built from the
        /// MouseWheelEventArgs.
        /// </summary>
        private static void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var manager = GetContainerEventManager(sender as DependencyObject);
            if (manager != null)
            {
                manager.InvokeEventHandlers(sender as FrameworkElement, e, SemanticEvents.MouseWheel, MouseWheelInvoker);
            }
        }
        private static HandlerResponse MouseWheelInvoker(BaseSemanticStateMachine handler, BaseSemanticStateMachine.BaseSemanticEventParams parameters)
        {
            try
            { return handler.Wheel(parameters); }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return HandlerResponse.Cancel;
            }
        }

        private static void MouseLeave(object sender, MouseEventArgs e)
        {
            var manager = GetContainerEventManager(sender as DependencyObject);
            if (manager != null)
            {
                manager.InvokeEventHandlers(sender as FrameworkElement, e, SemanticEvents.MouseLeave, MouseLeaveInvoker);
            }
        }
        private static HandlerResponse MouseLeaveInvoker(BaseSemanticStateMachine handler, BaseSemanticStateMachine.BaseSemanticEventParams parameters)
        {
            try
            { return handler.Leave(parameters); }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return HandlerResponse.Cancel;
            }
        }

        /// <summary>
        /// MouseEnter, like MouseLeave, is a direct event raised only on the element itself, and it
        /// is dispatched to the machine's Enter.
        /// </summary>
        private static void MouseEnter(object sender, MouseEventArgs e)
        {
            var manager = GetContainerEventManager(sender as DependencyObject);
            if (manager != null)
            {
                manager.InvokeEventHandlers(sender as FrameworkElement, e, SemanticEvents.MouseEnter, MouseEnterInvoker);
            }
        }
        private static HandlerResponse MouseEnterInvoker(BaseSemanticStateMachine handler, BaseSemanticStateMachine.BaseSemanticEventParams parameters)
        {
            try
            { return handler.Enter(parameters); }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return HandlerResponse.Cancel;
            }
        }

        /// <summary>
        /// Attached to PreviewMouseDown, a mouse-button event, through delegate contravariance, so
        /// the parameter is the broader MouseEventArgs. It serves both the MouseDown and
        /// PreviewMouseDown semantic events.
        /// </summary>
        private static void PreviewMouseDown(object sender, MouseEventArgs e)
        {
            var manager = GetContainerEventManager(sender as DependencyObject);
            if (manager != null)
            {
                manager.InvokeEventHandlers(sender as FrameworkElement, e, SemanticEvents.PreviewMouseDown, PreviewMouseDownInvoker);
            }
        }
        private static HandlerResponse PreviewMouseDownInvoker(BaseSemanticStateMachine handler, BaseSemanticStateMachine.BaseSemanticEventParams parameters)
        {
            try
            { return handler.PreviewMouseDown(parameters); }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return HandlerResponse.Cancel;
            }
        }

        /// <summary>
        /// Hooked only on TreeView. The args carry the old and new selected items as plain objects.
        /// </summary>
        private static void SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var manager = GetContainerEventManager(sender as DependencyObject);
            if (manager != null)
            {
                manager.InvokeEventHandlers(sender as FrameworkElement, e, SemanticEvents.SelectedItemChanged, SelectedItemChangedInvoker);
            }
        }
        private static HandlerResponse SelectedItemChangedInvoker(BaseSemanticStateMachine handler, BaseSemanticStateMachine.BaseSemanticEventParams parameters)
        {
            try
            { return handler.SelectedItemChanged(parameters); }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return HandlerResponse.Cancel;
            }
        }


        /// <summary>
        /// Hooked only on ListBox. SelectionChanged bubbles, so changes in selectors nested inside
        /// the ListBox arrive here too, with the ListBox as sender.
        /// </summary>
        private static void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var manager = GetContainerEventManager(sender as DependencyObject);
            if (manager != null)
            {
                manager.InvokeEventHandlers(sender as FrameworkElement, e, SemanticEvents.SelectionChanged, SelectionChangedInvoker);
            }
        }
        private static HandlerResponse SelectionChangedInvoker(BaseSemanticStateMachine handler, BaseSemanticStateMachine.BaseSemanticEventParams parameters)
        {
            try
            { return handler.SelectionChanged(parameters); }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return HandlerResponse.Cancel;
            }
        }

        /// <summary>
        /// Raised when the element loses mouse capture, including when this manager releases it;
        /// the invoker calls the machine's LostMouseCapture.
        /// </summary>
        private static void LostMouseCapture(object sender, MouseEventArgs e)
        {
            var manager = GetContainerEventManager(sender as DependencyObject);
            if (manager != null)
            {
                manager.InvokeEventHandlers(sender as FrameworkElement, e, SemanticEvents.MouseEnter, LostMouseCaptureInvoker);
            }
        }
        private static HandlerResponse LostMouseCaptureInvoker(BaseSemanticStateMachine handler, BaseSemanticStateMachine.BaseSemanticEventParams parameters)
        {
            try
            { return handler.LostMouseCapture(parameters); }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return HandlerResponse.Cancel;
            }
        }

        /// <summary>
        /// KeyDown bubbles from the focused element, so a container's machines see keys pressed in
        /// its children unless a child marks them handled.
        /// </summary>
        private static void KeyDown(object sender, KeyEventArgs e)
        {
            var manager = GetContainerEventManager(sender as DependencyObject);
            if (manager != null)
            {
                manager.InvokeEventHandlers(sender as FrameworkElement, e, SemanticEvents.KeyDown, KeyDownInvoker);
            }
        }
        private static HandlerResponse KeyDownInvoker(BaseSemanticStateMachine handler, BaseSemanticStateMachine.BaseSemanticEventParams parameters)
        {
            try
            { return handler.KeyDown(parameters); }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return HandlerResponse.Cancel;
            }
        }

        /// <summary>
        /// PreviewKeyDown tunnels, so machines on this element see a key before the focused child,
        /// for example before a TextBox consumes it.
        /// </summary>
        private static void PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var manager = GetContainerEventManager(sender as DependencyObject);
            if (manager != null)
            {
                manager.InvokeEventHandlers(sender as FrameworkElement, e, SemanticEvents.PreviewKeyDown, PreviewKeyDownInvoker);
            }
        }
        private static HandlerResponse PreviewKeyDownInvoker(BaseSemanticStateMachine handler, BaseSemanticStateMachine.BaseSemanticEventParams parameters)
        {
            try
            { return handler.PreviewKeyDown(parameters); }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return HandlerResponse.Cancel;
            }
        }

        /// <summary>
        /// Raised on the drag source while a DoDragDrop runs; its args let the drag be continued,
        /// dropped or cancelled, and the invoker calls the machine's QueryContinueDrag.
        /// </summary>
        private static void QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            var manager = GetContainerEventManager(sender as DependencyObject);
            if (manager != null)
            {
                manager.InvokeEventHandlers(sender as FrameworkElement, e, SemanticEvents.QueryContinueDrag, QueryContinueDragInvoker);
            }
        }
        private static HandlerResponse QueryContinueDragInvoker(BaseSemanticStateMachine handler, BaseSemanticStateMachine.BaseSemanticEventParams parameters)
        {
            try
            { return handler.QueryContinueDrag(parameters); }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return HandlerResponse.Cancel;
            }
        }

        //*******************************************************************************************************/

        private static HandlerResponse CopyToClipboardInvoker(BaseSemanticStateMachine handler, BaseSemanticStateMachine.BaseSemanticEventParams parameters)
        {
            // The clipboard and save invokers have no routed handler. They are reached only
            // through the key-binding commands and the InvokeEventHandlers overload without event
            // args.
            try
            { return handler.CopyToClipboard(parameters); }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return HandlerResponse.Cancel;
            }
        }

        /// <summary>
        /// Ctrl+X path, calling the machine's CutToClipboard under the same exception-to-Cancel
        /// rule.
        /// </summary>
        private static HandlerResponse CutToClipboardInvoker(BaseSemanticStateMachine handler, BaseSemanticStateMachine.BaseSemanticEventParams parameters)
        {
            try
            { return handler.CutToClipboard(parameters); }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return HandlerResponse.Cancel;
            }
        }

        /// <summary>
        /// Ctrl+V path, calling the machine's PasteFromClipboard.
        /// </summary>
        private static HandlerResponse PasteFromClipboardInvoker(BaseSemanticStateMachine handler, BaseSemanticStateMachine.BaseSemanticEventParams parameters)
        {
            try
            { return handler.PasteFromClipboard(parameters); }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return HandlerResponse.Cancel;
            }
        }

        /// <summary>
        /// Ctrl+S path, calling the machine's Save. A throw here clears the master, because the
        /// command path also treats Cancel as a master reset.
        /// </summary>
        private static HandlerResponse SaveInvoker(BaseSemanticStateMachine handler, BaseSemanticStateMachine.BaseSemanticEventParams parameters)
        {
            try
            { return handler.Save(parameters); }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return HandlerResponse.Cancel;
            }
        }

        /// <summary>
        /// Holds the Ctrl+C binding built in the static constructor.
        /// </summary>
        private static KeyBinding _copyToClipboardKeyBinding;

        #endregion
    } //EventManager

} //namespace
