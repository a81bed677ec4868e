using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// ViewGroupItemReferencedOrganizationResourceChartInstance - View Model implementation. Read-only-Transient reference to read-only master data.
    /// </summary>
    [ViewModel(typeof(ViewGroupItemReferencedOrganizationResourceChartInstanceViewData)), 
     ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class ViewGroupItemReferencedOrganizationResourceChartInstanceViewModel : ViewModel
    {
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;


        /// <summary>
        /// Gets the organization resource chart instance name.
        /// </summary>
        public string Name
        {
            get => _name;
            internal set
            {
                // Strings are compared by value, so equal text, including two nulls, raises no
                // event.
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }


        /// <summary>
        /// Gets the contextual stereotype name of the meta data stereotype used to classify the organization resource chart instance.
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
        /// Gets the contextual stereotype id of the meta data stereotype used to classify the organization resource chart instance.
        /// </summary>
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            internal set
            {
                // The previous id is held because the field changes before it is compared.
                var oldValue = _stereoTypeId;
                // The field is always overwritten, so a newer version of the same id is stored
                // without any event.
                _stereoTypeId = value;
                // The comparison ignores version. Null to an id, or a different entity, notifies;
                // the same entity at another version does not.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }


        /// <summary>
        /// Gets the complete path name of the meta data stereotype used to classify the organization resource chart instance.\n<br>Format: RootNodeStereotype.Node.Node.Leaf</br>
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
        /// Copies the transferred data into the properties. Each setter raises a notification only
        /// for a changed value, so copying identical data again is silent.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for any other view data type. The ViewModel
            // attribute on this class names the expected type.
            var my = (ViewGroupItemReferencedOrganizationResourceChartInstanceViewData)viewData;
            Name = my.Name;
            StereoTypeName = my.StereoTypeName;
            // The stereotype id copied here feeds GetObservedEntityIds, so the observed records
            // reflect the latest data.
            StereoTypeId = my.StereoTypeId;
            StereoTypeHierarchy = my.StereoTypeHierarchy;
        }


        /// <summary>
        /// Supplies the entityIds of entities, the content of this view model depends on.\n<br>The result is used to update this instance, when any entity of the returned entities is changed meanwhile.</br>\n<br>By default only the entityId of the main data is returned.</br>
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // The own id is yielded only if set, so an instance without an id observes nothing for
            // itself.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            // The stereotype record is observed too, so a change to the classification also
            // updates this view model.
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }


    }
}
