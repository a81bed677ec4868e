using System.Collections.Generic;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	/// <summary>
	/// Automatically generated view model for <see cref="DatabaseUserViewData"/>.
	/// </summary>
	[ViewModel(typeof(DatabaseUserViewData))]
	public class DatabaseUserViewModel : ValidatingViewModel
	{
		/// <summary>
		/// Automatically generated. Do not edit!
		/// </summary>
		public DatabaseUserViewModel()
		{
		}

        #region Automatically generated methods. Do not modify!

		private string _fullName; 
		/// <summary>
		/// Gets or sets the FullName property of this DatabaseUserViewModel associated
		/// with the DatabaseUserViewData.FullName property of the view data. 
        /// </summary>
		public string FullName
        {
            get { return _fullName; }
            set
            {
                if (_fullName != value)
                {
                    var oldValue = _fullName;
                    _fullName = value;
                    Validate();
                    FirePropertyChanged("FullName");
                }
            }
        }

		/// <summary>
		/// Automatically generated. Do not edit!
		/// </summary>
		protected override void Validate()
		{
			ValidateFullName();
		}

		private void ValidateFullName()
		{
			string content = null;

			SetValidationError("FullName", content);
		}
		protected override void CopyFromViewData(ViewData viewData)
		{
			var viewDataTyped = (DatabaseUserViewData) viewData;

			this.FullName = viewDataTyped.FullName;
        }

		protected override void CopyToViewData(ViewData viewData)
		{
			var viewDataTyped = (DatabaseUserViewData) viewData;
			// Objects/references are not copied

			viewDataTyped.FullName = this.FullName;
		}
		#endregion Automatically generated methods. Do not modify!

		protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if(this.EntityId != null) 
            {
                yield return this.EntityId;
            }
        }
	}
}
