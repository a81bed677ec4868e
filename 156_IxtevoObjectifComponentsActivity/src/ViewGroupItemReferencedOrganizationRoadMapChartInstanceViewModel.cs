using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// ViewGroupItemReferencedOrganizationRoadMapChartInstance - View Model implementation. Read-only-Transient reference to read-only master data.
    /// </summary>
    [ViewModel(typeof(ViewGroupItemReferencedOrganizationRoadMapChartInstanceViewData)), 
     ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class ViewGroupItemReferencedOrganizationRoadMapChartInstanceViewModel : ViewModel
    {
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;


        /// <summary>
        /// Gets the organization road map chart instance name.
        /// </summary>
        public string Name
        {
            get => _name;
            internal set
            {
                // Strings are compared by value, so unchanged text, or null to null, fires
                // nothing.
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }


        /// <summary>
        /// Gets the contextual stereotype name of the meta data stereotype used to classify the organization road map chart instance.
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
        /// Gets the contextual stereotype id of the meta data stereotype used to classify the organization road map chart instance.
        /// </summary>
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            internal set
            {
                // The prior id is saved because the field is overwritten before the comparison
                // runs.
                var oldValue = _stereoTypeId;
                // The assignment happens unconditionally, so a newer version of the same id
                // replaces the stored one silently.
                _stereoTypeId = value;
                // Version is ignored in the comparison. Null to an id, or a switch to another
                // entity, fires the event; a version-only difference does not.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }


        /// <summary>
        /// Gets the complete path name of the meta data stereotype used to classify the organization road map chart instance.\n<br>Format: RootNodeStereotype.Node.Node.Leaf</br>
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
        /// Copies the transferred data into the properties. Each setter notifies only when its
        /// value actually differs, so re-copying equal data raises no event.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException when given view data of another type. The
            // ViewModel attribute on this class associates it with this view data type.
            var my = (ViewGroupItemReferencedOrganizationRoadMapChartInstanceViewData)viewData;
            Name = my.Name;
            StereoTypeName = my.StereoTypeName;
            // GetObservedEntityIds later yields the stereotype id set here, so the watched records
            // match the latest copy.
            StereoTypeId = my.StereoTypeId;
            StereoTypeHierarchy = my.StereoTypeHierarchy;
        }


        /// <summary>
        /// Supplies the entityIds of entities, the content of this view model depends on.\n<br>The result is used to update this instance, when any entity of the returned entities is changed meanwhile.</br>\n<br>By default only the entityId of the main data is returned.</br>
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // The item's own id is yielded only when present, so an instance without an id watches
            // nothing for itself.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            // Watching the stereotype record means a change to the classification also updates
            // this instance.
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }


    }
}
