using UiData = Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;
using _HOST_ = Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using _BASE_ = Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel;
using _VIEW_MODEL_DATA_ = Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.FormDesignerSettingsViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	// generated preliminaries
	[ViewModel(typeof(_VIEW_MODEL_DATA_))]
	public class FormDesignerSettingsViewModel : _BASE_
	{
		#region generated members
  	// [[ mutable members
  	// <-- place your mutable members here

		private bool _showTechnicalPropertyNames;

  	// mutable members ]]
  	// generated members [.NET] ...
		public bool ShowTechnicalPropertyNames
		{
			// Defaults to false until view data is copied in.
			get
			{
				return _showTechnicalPropertyNames;
			}
			set
			{
				// An unchanged value raises no event and skips validation.
				if(_showTechnicalPropertyNames != value)
				{
					bool previousValue = _showTechnicalPropertyNames;
					_showTechnicalPropertyNames = value;
					Validate ();
					FirePropertyChanged("ShowTechnicalPropertyNames");
				}
			}
		}
		// ... [.NET] generated members
		#endregion

		// <-- place your nonpersistent members here
		#region generated validators
		// [[ mutable methods
		// <-- place your mutable methods here

		/// <summary>
		///	Validates this model.
		/// </summary>
		protected override void Validate ()
		{
			ValidateShowTechnicalPropertyNames ();
		}

		/// <summary>
		///	Validates <see cref="ShowTechnicalPropertyNames">ShowTechnicalPropertyNames</see> property.
		/// </summary>
		private void ValidateShowTechnicalPropertyNames ()
		{
			// Default-Implementation	
			string error = null;
			// Any value is accepted. The error is always cleared.
			SetValidationError ("ShowTechnicalPropertyNames", error);
		}
		// mutable methods ]]
		// generated validators ...
		#endregion

		#region generated copy methods
		/// <summary>
		///	Copies from view data. Automatically called at InitFrom().
		/// </summary>
		/// <param name="viewData">The ViewData to copy from.</param>
		protected override void CopyFromViewData (ViewData viewData)
		{
			// The cast throws if view data of another type is passed. The setter raises a change
			// only when the value differs.
			_VIEW_MODEL_DATA_ sourceViewData = (_VIEW_MODEL_DATA_)viewData;
			// [[ mutable CopyFrom
			// <-- place your copy calls from here

			ShowTechnicalPropertyNames = sourceViewData.ShowTechnicalPropertyNames;

			// mutable CopyFrom ]]
			// [.NET] generated data...
		}

		/// <summary>
		///	Copies to view data. Automatically called at ToViewData().
		/// </summary>
		/// <param name="viewData">The ViewData to copy into.</param>
		protected override void CopyToViewData (ViewData viewData)
		{
			_VIEW_MODEL_DATA_ targetViewData = (_VIEW_MODEL_DATA_)viewData;
			// [[ mutable CopyTo
			// <-- place your copy calls from here

			targetViewData.ShowTechnicalPropertyNames = ShowTechnicalPropertyNames;

			// mutable CopyTo ]]
			// [.NET] generated data...
		}

		/// <summary>
		/// Only the model's own id is observed. The sequence is empty while it is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds ()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			// [.NET] generated entities...
		}

		// generated copy methods ...
		#endregion
	}
}
