/*
 * Lists process events as child view models and lets one be chosen as SelectedEvent. As a
 * configuration dialog it saves that choice to XML and restores it by entity id. The events list
 * is copied both ways with view data, but SelectedEvent belongs to neither copy method, so the
 * choice persists only through SaveAsXml and LoadFromXml. LoadFromXml can find an event only when
 * Events is already filled, so view data must be loaded first.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon;
    using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModel(typeof(SelectProcessEventDialogData))]
    public class SelectProcessEventDialogModel : ValidatingViewModel, IConfigurationDialog
    {
        /// <summary>
        /// Backing list for Events; callers see only the read-only wrapper created in the
        /// constructor.
        /// </summary>
        private readonly ViewModelCollection<ProcessEventViewModel> _events = new ViewModelCollection<ProcessEventViewModel>();

        public SelectProcessEventDialogModel()
        {
            this.Events = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ProcessEventViewModel>(this._events);
        }

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<ProcessEventViewModel> Events
        {
            get;
            private set;
        }

        /// <summary>
        /// true builds and initialises the event here with this model's EntityId and this as
        /// parent; false lets the view model service create it. Either way it is added with this as
        /// owner and returned.
        /// </summary>
        public ProcessEventViewModel CreateItemInEvents(bool localInitialization)
        {
            ProcessEventViewModel viewModel;

            if (localInitialization)
            {
                viewModel = new ProcessEventViewModel();
                viewModel.InitNew(this.EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<ProcessEventViewModel>(this);
            }
            this._events.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromEvents(ProcessEventViewModel item)
        {
            this._events.Remove(item);
        }

        private void ValidateEvents()
        {
            string error = null;
            this.SetValidationError("Events", error);
        }

        protected override void Validate()
        {
            this.ValidateEvents();
            this.ValidateSelectedEvent();
        }

        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.AddRange(this._events.Cast<ViewModel>());
            return result;
        }

        /// <summary>
        /// Only the exact name "Events" routes a child into the events list; every child is then
        /// parented to this model.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Events")
            {
                this._events.Add((ProcessEventViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (SelectProcessEventDialogData)viewData;
            this._events.CopyFromViewDataCollection<ProcessEventViewData>(this, data.Events);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (SelectProcessEventDialogData)viewData;
            // Replaces the view data's events with a collection built from the current items.
            data.Events = this._events.GetViewDataCollection<ProcessEventViewData>();
        }

        private void ValidateSelectedEvent()
        {
            string error = null;
            this.SetValidationError("SelectedEvent", error);
        }

        /// <summary>
        /// A plain auto-property with no notification or validation; it is set by the caller or by
        /// LoadFromXml.
        /// </summary>
        public ProcessEventViewModel SelectedEvent { get; set; }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }

        /// <summary>
        /// SelectedEvent must be set before this call, since its Name and EntityId are read
        /// directly. The result has the shape DialogConfiguration &gt; SelectedEvent (Name
        /// attribute) &gt; EntityID.
        /// </summary>
        public XElement SaveAsXml()
        {
            var element = new XElement("DialogConfiguration");
            var selectedEventElement = new XElement("SelectedEvent", new XAttribute("Name", this.SelectedEvent.Name));
            selectedEventElement.Add(this.SelectedEvent.EntityId.ToXmlElement("EntityID"));
            element.Add(selectedEventElement);
            return element;
        }

        public void LoadFromXml(XElement xmlConfig)
        {
            // Searches at any depth and takes the first match. Without a SelectedEvent element the
            // current selection is left untouched.
            var selectedEventElement = xmlConfig.Descendants("SelectedEvent").FirstOrDefault();
            if (selectedEventElement != null)
            {
                var entityIdElement = selectedEventElement.Element("EntityID");

                var eventId = EntityId.FromXElement(entityIdElement);
                // Matches ignoring version, so an id saved under an older version still finds its
                // event. With no match, SelectedEvent becomes null.
                this.SelectedEvent = this.Events.FirstOrDefault(e => e.EntityId.EqualsIgnoreVersion(eventId));
            }
        }

        /// <summary>
        /// Reads the selected event's name directly, so it needs a selection to be set.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return this.SelectedEvent.Name;
            }
        }
    }
}
