using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// ViewGroupItemReferencedProjectResourceWorkloadChartInstance - View Model implementation. Read-only-Transient reference to read-only master data.
    /// </summary>
    [ViewModel(typeof(ViewGroupItemReferencedProjectResourceWorkloadChartInstanceViewData)), 
     ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class ViewGroupItemReferencedProjectResourceWorkloadChartInstanceViewModel : ViewModel
    {
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;


        /// <summary>
        /// Gets the project resource workload chart instance name.
        /// </summary>
        public string Name
        {
            get => _name;
            internal set
            {
                // Strings are compared by value, so identical text, or null replaced by null,
                // raises no notification.
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }


        /// <summary>
        /// Gets the contextual stereotype name of the meta data stereotype used to classify the project resource workload chart instance.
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
        /// Gets the contextual stereotype id of the meta data stereotype used to classify the project resource workload chart instance.
        /// </summary>
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            internal set
            {
                // The old id is remembered because the field is replaced before the comparison
                // below runs.
                var oldValue = _stereoTypeId;
                // The field is always assigned, so a newer version of the same id is kept even
                // when no event follows.
                _stereoTypeId = value;
                // Comparison ignores the version. Null to an id, or a different entity, raises the
                // event; the same entity with a new version does not.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }


        /// <summary>
        /// Gets the complete path name of the meta data stereotype used to classify the project resource workload chart instance.\n<br>Format: RootNodeStereotype.Node.Node.Leaf</br>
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
        /// Copies transferred data into the properties. Each setter raises a change notification
        /// only for a differing value, so repeating an unchanged copy notifies nothing.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException when handed view data of another type. The
            // ViewModel attribute on this class binds it to this view data type.
            var my = (ViewGroupItemReferencedProjectResourceWorkloadChartInstanceViewData)viewData;
            Name = my.Name;
            StereoTypeName = my.StereoTypeName;
            // The stereotype id set here is what GetObservedEntityIds later yields, so the
            // observed records track the most recent copy.
            StereoTypeId = my.StereoTypeId;
            StereoTypeHierarchy = my.StereoTypeHierarchy;
        }


        /// <summary>
        /// Supplies the entityIds of entities, the content of this view model depends on.\n<br>The result is used to update this instance, when any entity of the returned entities is changed meanwhile.</br>\n<br>By default only the entityId of the main data is returned.</br>
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // The own id is returned only when set, so an instance without an id observes nothing
            // for itself.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            // The stereotype record is watched as well, so a change to the classification also
            // updates this view model.
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }


    }
}
