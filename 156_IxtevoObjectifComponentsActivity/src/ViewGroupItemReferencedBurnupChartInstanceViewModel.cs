/*
 * Holds the display data of a burnup chart instance that a view group item references, filled from
 * its view data. CopyFromViewData assigns the four properties through their setters. Each setter
 * raises a property-changed notification only when the value really differs. GetObservedEntityIds
 * reports the item's own entity and its stereotype entity, so that changes to either can update
 * this view model.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	/// <summary>
	/// View Model for ViewGroupItemReferencedBurnupChartInstanceViewData.
	/// </summary>
	[ViewModel(typeof(ViewGroupItemReferencedBurnupChartInstanceViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
	public class ViewGroupItemReferencedBurnupChartInstanceViewModel : ViewModel
	{
		#region Properties

        private String _name;
        public String Name
        {
            get { return _name; }
            // The setter is internal, so only code in this assembly, such as CopyFromViewData,
            // changes the value.
            internal set
            {
                // Strings compare by value here, so assigning equal text again raises no
                // notification.
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        private String _stereoTypeName;
        public String StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        private EntityId _stereoTypeId;
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                // The old value is kept because the field is overwritten before deciding whether
                // to notify.
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // The check uses EqualsIgnoreVersion, so a new version of the same stereotype
                // entity raises no notification; a change from null to a set id does.
                if ((oldValue == null && _stereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        private String _stereoTypeHierarchy;
        public String StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

		#endregion

		/// <summary>
		/// Default Constructor.
		/// </summary>
		public ViewGroupItemReferencedBurnupChartInstanceViewModel()
		{
		}

		/// <summary>
		/// Copies properties from passed data into this view model.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws InvalidCastException if a different view data type is passed in.
			ViewGroupItemReferencedBurnupChartInstanceViewData viewGroupItemReferencedBurnupChartInstanceViewData = (ViewGroupItemReferencedBurnupChartInstanceViewData)viewData;
            this.Name = viewGroupItemReferencedBurnupChartInstanceViewData.Name;
            this.StereoTypeName = viewGroupItemReferencedBurnupChartInstanceViewData.StereoTypeName;
            this.StereoTypeId = viewGroupItemReferencedBurnupChartInstanceViewData.StereoTypeId;
            this.StereoTypeHierarchy = viewGroupItemReferencedBurnupChartInstanceViewData.StereoTypeHierarchy;
		}
		 /// <summary>
		/// To update external observed entities
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{	
			// This yields zero, one or two ids, skipping whichever is null, with the item's own id
			// first.
			if (this.EntityId != null)
				yield return this.EntityId;
            if (this.StereoTypeId != null)
                yield return this.StereoTypeId;
		}  
    }
}
