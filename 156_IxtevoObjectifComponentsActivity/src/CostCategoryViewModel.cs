/*
 * Holds a cost category's name and description for binding, filled from CostCategoryViewData
 * through CopyFromViewData and observed through its own entity id. Both properties raise a change
 * notification only when the value differs, and their setters are internal, so outside this
 * assembly the properties are read-only.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	[ViewModel(typeof(CostCategoryViewData))]
	public class CostCategoryViewModel : RiaFramework.RiaViewModel.ViewModel
	{
		public CostCategoryViewModel() { }

        #region Name
        private string _name;
        public string Name
        {
            get { return _name; }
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

        #region Description
        private string _description;
        public string Description
        {
            get { return _description; }
            internal set
            {
                if (_description != value)
                {
                    _description = value;
                    FirePropertyChanged("Description");
                }
            }
        }
        #endregion


        /// <summary>
        /// The cast is unchecked, so any other ViewData type throws InvalidCastException. Because
        /// the values go through the setters, notifications fire only for fields that actually
        /// changed.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (CostCategoryViewData)viewData;
			Name = data.Name;
			Description = data.Description;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null) yield return EntityId;
		}
	}
}
