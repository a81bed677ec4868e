/*
 * Holds the name, stereotype name, stereotype id and stereotype hierarchy of a view-group item.
 * The values are filled from its view data by CopyFromViewData. Outside the assembly the setters
 * are read-only. They run no validation, because the class derives from ViewModel and not
 * ValidatingViewModel, so each setter only raises a change notification. GetObservedEntityIds
 * reports the item's own id together with its stereotype id.
 */
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using EntityId = Ixtevo.RiaFramework.RiaViewData.EntityId;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// Coherent view values and operations for entity type ViewGroupItemReferencedOrganizationPerformanceChartInstanceViewData. 
    /// </summary>
    [ViewModel(typeof(ViewGroupItemReferencedOrganizationPerformanceChartInstanceViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class ViewGroupItemReferencedOrganizationPerformanceChartInstanceViewModel : ViewModel 
    {
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;

        /// <summary>
        /// See <see cref="ViewGroupItemViewData.Name"/>
        /// </summary>
        public string Name
        {
            get { return _name; }
            internal set
            {
                // Strings are compared by value, so an equal string copied from fresh view data
                // raises no notification.
                if (_name != value)
                {
                    var oldName = _name;
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }
        
        /// <summary>
        /// See <see cref="ViewGroupItemViewData.StereoTypeName"/>
        /// </summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    var oldStereoTypeName = _stereoTypeName;
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }
        
        /// <summary>
        /// See <see cref="ViewGroupItemViewData.StereoTypeId"/>
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                // Unlike the string setters, this one stores the id on every assignment. It
                // notifies only for null to non-null, or when a non-null old id fails
                // EqualsIgnoreVersion against the new one.
                var oldStereoTypeId = _stereoTypeId;
                _stereoTypeId = value;
                if (oldStereoTypeId == null && _stereoTypeId != null || oldStereoTypeId != null && !oldStereoTypeId.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
        
        /// <summary>
        /// See <see cref="ViewGroupItemViewData.StereoTypeHierarchy"/>
        /// </summary>
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    var oldStereoTypeHierarchy = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }
        

        /// Constructor for the <see cref="ViewGroupItemReferencedOrganizationPerformanceChartInstanceViewData"/> entity type.
        public ViewGroupItemReferencedOrganizationPerformanceChartInstanceViewModel() 
        {
        }

        /// <summary>
        /// Copies the properties of the specified view data to this ViewModel.
        /// </summary>
        /// <param name="viewData"></param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws if the view data is of another type. The values are copied through
            // the internal setters, so only values that differ raise notifications. For example,
            // reloading data with the same name and hierarchy raises no events for those two
            // strings.
            var castViewData = (ViewGroupItemReferencedOrganizationPerformanceChartInstanceViewData)viewData;
            Name = castViewData.Name;
            StereoTypeName = castViewData.StereoTypeName;
            StereoTypeId = castViewData.StereoTypeId;
            StereoTypeHierarchy = castViewData.StereoTypeHierarchy;

        }

        /// <summary>
        /// Returns the EntityIds of all entities that are observed by this ViewModel.
        /// </summary>
        /// <returns>The EntityIds of all entities that are observed by this ViewModel.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields the item's own id first and then the stereotype id, skipping nulls, so
            // setting or clearing StereoTypeId changes this sequence.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }
    }
}
