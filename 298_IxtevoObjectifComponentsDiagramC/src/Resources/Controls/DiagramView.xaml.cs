using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using AdapterEventManager = Ixtevo.RiaFramework.RiaXamlView.Adapter.EventManager;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Resources.Controls
{
    /// <summary>
    /// Shows a diagram window model as a document and edits it: the diagram's nodes, regions and edges
    /// at their places, scaled by its zoom and shifted by its viewport, and a toolbox of the add
    /// handlers the diagram offers. The event manager hands the input to the tool chosen (its master
    /// state machine) and to the machines the nodes carry. The diagram components' dictionaries
    /// register it for their diagram windows.
    /// </summary>
    public partial class DiagramView
    {
        private static readonly DependencyPropertyDescriptor MasterStateMachineDescriptor =
            DependencyPropertyDescriptor.FromProperty(AdapterEventManager.MasterStateMachineProperty, typeof(AdapterEventManager));

        private AdapterEventManager _eventManager;

        public DiagramView()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private DiagramViewModel Diagram => DataContext as DiagramViewModel;

        /// <summary>
        /// The event manager is attached once the diagram is the view's DataContext, so it takes the
        /// diagram as the view model its add-node and add-edge machines are initialised against.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            OnUnloaded(this, null);
            _eventManager = new AdapterEventManager();
            AdapterEventManager.SetEventManager(this, _eventManager);
            MasterStateMachineDescriptor.AddValueChanged(_eventManager, OnMasterStateMachineChanged);
            SelectTool(null);
        }

        /// <summary>
        /// A view shown again (a document pane brought back) follows its event manager's master again.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (_eventManager != null)
            {
                MasterStateMachineDescriptor.RemoveValueChanged(_eventManager, OnMasterStateMachineChanged);
                MasterStateMachineDescriptor.AddValueChanged(_eventManager, OnMasterStateMachineChanged);
            }
        }

        /// <summary>
        /// The descriptor's tracker holds the handler, and with it this view and its diagram, until the
        /// handler is removed: a closed view removes it.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (_eventManager != null)
            {
                MasterStateMachineDescriptor.RemoveValueChanged(_eventManager, OnMasterStateMachineChanged);
            }
        }

        private void OnToolSelected(object sender, SelectionChangedEventArgs e)
        {
            SelectTool(Toolbox.SelectedItem as BaseSemanticStateMachine);
        }

        private void OnDefaultToolClick(object sender, RoutedEventArgs e)
        {
            if (Toolbox.SelectedItem != null)
                Toolbox.SelectedItem = null;
            else
                SelectTool(null);
        }

        /// <summary>
        /// The chosen tool (the diagram's default toolbar machine when none is chosen) becomes the
        /// event manager's master state machine, which inits an add-edge or add-sub-node machine with
        /// the diagram and marks its click targets, and the diagram's active state machine.
        /// </summary>
        private void SelectTool(BaseSemanticStateMachine tool)
        {
            var diagram = Diagram;
            if (diagram == null || _eventManager == null)
                return;

            tool = tool ?? diagram.AvailableMasterSMs.OfType<DefaultToolbarStateMachine>().FirstOrDefault();
            _eventManager.MasterStateMachine = tool;
            diagram.ActiveStateMachine = tool;
        }

        /// <summary>
        /// A machine that cancels is dropped by the event manager (no master): the default tool comes
        /// back once that event is done.
        /// </summary>
        private void OnMasterStateMachineChanged(object sender, EventArgs e)
        {
            if (sender != _eventManager || _eventManager.MasterStateMachine != null)
                return;

            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (sender == _eventManager && _eventManager.MasterStateMachine == null)
                    OnDefaultToolClick(this, null);
            }));
        }
    }
}
