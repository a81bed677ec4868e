/*
 * Holds an activity that has ports. It exposes an identifier and a name that notify only on real
 * changes, a context view model reference, and the port view models. Ports are created through
 * CreateItemInActivityPorts, either initialized locally or through ViewModelService, and stored in
 * a private collection that callers see as read-only.
 */
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    public partial class ActivityWithPortsViewModel : ValidatingViewModel
    {
        #region IModelElementViewModel Members
        public string Identifier
        {
            get
            {
                return _identifier;
            }
            internal set
            {
                // String inequality compares values ordinally, so assigning the same text raises
                // nothing.
                if (value != _identifier)
                {
                    _identifier = value;
                    FirePropertyChanged("Identifier");
                }
            }
        }

        #endregion

        #region ActivityPorts

        private readonly ViewModelCollection<ActivityWithPortsActivityPortViewModel> _activityPorts = new ViewModelCollection<ActivityWithPortsActivityPortViewModel>();
        public ReadOnlyObservableCollection<ActivityWithPortsActivityPortViewModel> ActivityPorts { get; private set; }

        /// <summary>
        /// Creates a new ActivityPorts item with localInitialization.
        /// </summary>
        public ActivityWithPortsActivityPortViewModel CreateItemInActivityPorts(bool localInitialization)
        {
            ActivityWithPortsActivityPortViewModel item;

            // On the local path the port is constructed and InitNew gets this activity's EntityId
            // and the activity itself. On the other path ViewModelService creates the port from
            // this activity. Either way it is added to _activityPorts before it is returned.
            if (localInitialization == true)
            {
                item = new ActivityWithPortsActivityPortViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ActivityWithPortsActivityPortViewModel>(this);
            }

            _activityPorts.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes an ActivityPorts item.
        /// </summary>
        public void RemoveItemFromActivityPorts(ActivityWithPortsActivityPortViewModel item)
        {
            _activityPorts.Remove(item);
        }
        #endregion

        #region ContextViewModel

        /// <summary>
        /// A plain field with no change notification, so bindings are not told when the context
        /// view model is replaced.
        /// </summary>
        private ViewModel _contextViewModel;
        public ViewModel ContextViewModel
        {
            get { return _contextViewModel; }
            set { _contextViewModel = value; }
        }
        #endregion

        #region Name

        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }
        #endregion
    }
}
