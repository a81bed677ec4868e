using _HOST_ = Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using _BASE_ = Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;
using _VIEW_MODEL_DATA_ = Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.QueryFormDialogInfoData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	// generated preliminaries
	[ViewModel(typeof(_VIEW_MODEL_DATA_))]
	public class QueryFormDialogInfoModel : _BASE_
	{
		#region generated members
  	// [[ mutable members
  	// <-- place your mutable members here

		private EntityId _formEntityId;

		private EntityId _contextStereoTypeId;

  	// mutable members ]]
  	// generated members [.NET] ...
		/// <summary>
		///	Represents an identifer of entity.
		/// </summary>
		public EntityId FormEntityId
		{
			get
			{
				return _formEntityId;
			}
			set
			{
				EntityId before = _formEntityId;
				_formEntityId = value;
				Validate();
				// Raises the change only for a move from null to an id, or for an id that differs
				// when versions are ignored. An id that differs only in version is stored
				// silently. Validate runs either way.
				if((before == null && _formEntityId != null) || (before != null && !before.EqualsIgnoreVersion (_formEntityId)))
				{
					FirePropertyChanged("FormEntityId");
				}
			}
		}
		/// <summary>
		///	Represents an identifer of entity.
		/// </summary>
		public EntityId ContextStereoTypeId
		{
			get
			{
				return _contextStereoTypeId;
			}
			set
			{
				EntityId before = _contextStereoTypeId;
				_contextStereoTypeId = value;
				Validate();
				if((before == null && _contextStereoTypeId != null) || (before != null && !before.EqualsIgnoreVersion (_contextStereoTypeId)))
				{
					FirePropertyChanged("ContextStereoTypeId");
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
			// Both validators run on every setter call, so each property's validation error is
			// refreshed whichever one changed.
			ValidateFormEntityId ();
			ValidateContextStereoTypeId ();
		}

		/// <summary>
		///	Validates <see cref="FormEntityId">FormEntityId</see> property.
		/// </summary>
		private void ValidateFormEntityId ()
		{
			// Default-Implementation	
			string error = null;
			SetValidationError ("FormEntityId", error);
		}

		/// <summary>
		///	Validates <see cref="ContextStereoTypeId">ContextStereoTypeId</see> property.
		/// </summary>
		private void ValidateContextStereoTypeId ()
		{
			// Default-Implementation	
			string error = null;
			SetValidationError ("ContextStereoTypeId", error);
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
			// The cast assumes the framework passes the data type named in the ViewModel
			// attribute. Any other type throws InvalidCastException.
			_VIEW_MODEL_DATA_ sourceViewData = (_VIEW_MODEL_DATA_)viewData;
			// [[ mutable CopyFrom
			// <-- place your copy calls from here

			FormEntityId = sourceViewData.FormEntityId;

			// Assigning through the properties runs Validate and may raise change notifications
			// during initialisation.
			ContextStereoTypeId = sourceViewData.ContextStereoTypeId;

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

			targetViewData.FormEntityId = FormEntityId;

			targetViewData.ContextStereoTypeId = ContextStereoTypeId;

			// mutable CopyTo ]]
			// [.NET] generated data...
		}

		/// <summary>
		/// Yields the model's own id first, then the form and context ids. Null ids are skipped, so
		/// the sequence may be empty.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds ()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (FormEntityId != null)
			{
				yield return FormEntityId;
			}
			// [[ mutable Entities
			if (ContextStereoTypeId != null)
			{
				// The context stereotype is observed too, so changes to that entity concern this
				// dialog as well.
				yield return ContextStereoTypeId;
			}

			// mutable Entities ]]
		}

		// generated copy methods ...
		#endregion
	}
}
