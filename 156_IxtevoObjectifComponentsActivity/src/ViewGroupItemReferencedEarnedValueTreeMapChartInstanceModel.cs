using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// ViewGroupItemReferencedEarnedValueTreeMapChartInstance - View Model implementation. Read-only-Transient reference to read-only master data.
    /// </summary>
    [ViewModel(typeof(ViewGroupItemReferencedEarnedValueTreeMapChartInstanceData)), 
     ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class ViewGroupItemReferencedEarnedValueTreeMapChartInstanceModel : ViewModel
    {
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;


        /// <summary>
        /// Gets the earned value tree map chart name.
        /// </summary>
        public string Name
        {
            get => _name;
            internal set
            {
                // Strings are compared by value, so unchanged text, including null to null, raises
                // nothing.
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }


        /// <summary>
        /// Gets the contextual stereotype name of the meta data stereotype used to classify the earned value tree map chart.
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
        /// Gets the contextual stereotype id of the meta data stereotype used to classify the earned value tree map chart.
        /// </summary>
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            internal set
            {
                // The old id is captured because the field is replaced before the comparison
                // below.
                var oldValue = _stereoTypeId;
                // The field is always assigned, so a newer version of the same id is kept even
                // when no event is raised.
                _stereoTypeId = value;
                // The comparison ignores version. Null to an id, or a different entity, raises the
                // event; the same entity at a new version stays silent.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }


        /// <summary>
        /// Gets the complete path name of the meta data stereotype used to classify the earned value tree map chart.\n<br>Format: RootNodeStereotype.Node.Node.Leaf</br>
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
        /// value changes, so copying the same data again raises no notification.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException when passed view data of another type. The
            // ViewModel attribute on this class names this view data type.
            var my = (ViewGroupItemReferencedEarnedValueTreeMapChartInstanceData)viewData;
            Name = my.Name;
            StereoTypeName = my.StereoTypeName;
            // GetObservedEntityIds yields the stereotype id set here, so the observed records
            // follow the newest copy.
            StereoTypeId = my.StereoTypeId;
            StereoTypeHierarchy = my.StereoTypeHierarchy;
        }


        /// <summary>
        /// Supplies the entityIds of entities, the content of this view model depends on.\n<br>The result is used to update this instance, when any entity of the returned entities is changed meanwhile.</br>\n<br>By default only the entityId of the main data is returned.</br>
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // The item's own id is returned only when set, so an instance without an id watches
            // nothing for itself.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            // Observing the stereotype record means a change to the classification also updates
            // this view model.
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }


    }
}
