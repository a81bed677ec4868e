using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// ViewGroupItemReferencedEarnedValueAnalysis - View Model implementation. Read-only-Transient reference to read-only master data.
    /// </summary>
    [ViewModel(typeof(ViewGroupItemReferencedEarnedValueAnalysisViewData)), 
     ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class ViewGroupItemReferencedEarnedValueAnalysisViewModel : ViewModel
    {
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;


        /// <summary>
        /// Gets the earned value analysis name.
        /// </summary>
        public string Name
        {
            get => _name;
            internal set
            {
                // Strings are compared by value, so equal text, or two nulls, fires no event.
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }


        /// <summary>
        /// Gets the contextual stereotype name of the meta data stereotype used to classify the earned value analysis.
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
        /// Gets the contextual stereotype id of the meta data stereotype used to classify the earned value analysis.
        /// </summary>
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            internal set
            {
                // The previous id is kept because the field is overwritten before the comparison.
                var oldValue = _stereoTypeId;
                // The assignment is unconditional, so a newer version of the same id is stored
                // silently.
                _stereoTypeId = value;
                // Version is ignored in the comparison. Null to an id, or a different entity,
                // notifies; a version-only change does not.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }


        /// <summary>
        /// Gets the complete path name of the meta data stereotype used to classify the earned value analysis.\n<br>Format: RootNodeStereotype.Node.Node.Leaf</br>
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
        /// Copies the transferred data into the properties. Each setter notifies only for a
        /// differing value, so an unchanged refresh raises no event.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for view data of any other type. The ViewModel
            // attribute on this class binds it to this view data type.
            var my = (ViewGroupItemReferencedEarnedValueAnalysisViewData)viewData;
            Name = my.Name;
            StereoTypeName = my.StereoTypeName;
            // GetObservedEntityIds reads the stereotype id set here, so the watched records track
            // the latest copy.
            StereoTypeId = my.StereoTypeId;
            StereoTypeHierarchy = my.StereoTypeHierarchy;
        }


        /// <summary>
        /// Supplies the entityIds of entities, the content of this view model depends on.\n<br>The result is used to update this instance, when any entity of the returned entities is changed meanwhile.</br>\n<br>By default only the entityId of the main data is returned.</br>
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // The own id is yielded only when set, so an instance without an id observes nothing
            // for itself.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            // The stereotype record is observed as well, so a change to the classification also
            // updates this instance.
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }


    }
}
