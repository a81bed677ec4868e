using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// ViewGroupItemReferencedProjectRoadMapChartInstance - View Model implementation. Read-only-Transient reference to read-only master data.
    /// </summary>
    [ViewModel(typeof(ViewGroupItemReferencedProjectRoadMapChartInstanceViewData)), 
     ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class ViewGroupItemReferencedProjectRoadMapChartInstanceViewModel : ViewModel
    {
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;


        /// <summary>
        /// Gets the project road map chart instance name.
        /// </summary>
        public string Name
        {
            get => _name;
            internal set
            {
                // Value comparison of strings: identical text, including null to null, raises no
                // event.
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }


        /// <summary>
        /// Gets the contextual stereotype name of the meta data stereotype used to classify the project road map chart instance.
        /// </summary>
        public string StereoTypeName
        {
            get => _stereoTypeName;
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }


        /// <summary>
        /// Gets the contextual stereotype id of the meta data stereotype used to classify the project road map chart instance.
        /// </summary>
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            internal set
            {
                // The old id is captured first because the field is replaced before the comparison
                // runs.
                var oldValue = _stereoTypeId;
                // The assignment is unconditional, so a newer version of the same id is stored
                // even though no event is raised for it.
                _stereoTypeId = value;
                // The comparison ignores version. Null to an id, or one entity to another,
                // notifies; the same entity at a new version does not.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }


        /// <summary>
        /// Gets the complete path name of the meta data stereotype used to classify the project road map chart instance.\n<br>Format: RootNodeStereotype.Node.Node.Leaf</br>
        /// </summary>
        public string StereoTypeHierarchy
        {
            get => _stereoTypeHierarchy;
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }
        /// <summary>
        /// Copies the transferred data into the properties. Each setter notifies only on a real
        /// change, so copying identical data again raises no change notification.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for view data of any other type. The ViewModel
            // attribute on this class ties it to this view data type.
            var my = (ViewGroupItemReferencedProjectRoadMapChartInstanceViewData)viewData;
            Name = my.Name;
            StereoTypeName = my.StereoTypeName;
            // GetObservedEntityIds reads the stereotype id set here, so the watched records follow
            // the latest copied data.
            StereoTypeId = my.StereoTypeId;
            StereoTypeHierarchy = my.StereoTypeHierarchy;
        }


        /// <summary>
        /// Supplies the entityIds of entities, the content of this view model depends on.\n<br>The result is used to update this instance, when any entity of the returned entities is changed meanwhile.</br>\n<br>By default only the entityId of the main data is returned.</br>
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // The item's own id is yielded only when it is set, so an unsaved or empty instance
            // watches nothing for itself.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            // The classifying stereotype is also watched, so a change to that record updates this
            // instance as well.
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }


    }
}
