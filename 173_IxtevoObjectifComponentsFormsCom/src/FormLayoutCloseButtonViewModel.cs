using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;
using _HOST_ = Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using _BASE_ = Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormLayoutButtonViewModel;
using _VIEW_MODEL_DATA_ = Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.FormLayoutCloseButtonViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	// generated preliminaries
	[ViewModel(typeof(_VIEW_MODEL_DATA_))]
	public class FormLayoutCloseButtonViewModel : _BASE_
	{
		#region generated members
  	// [[ mutable members
  	// <-- place your mutable members here

		private string _cancelCaption;

		private string _closeCaption;

  	// mutable members ]]
  	// generated members [.NET] ...
		public string CancelCaption
		{
			get
			{
				return _cancelCaption;
			}
			set
			{
				if(_cancelCaption != value)
				{
					string previousValue = _cancelCaption;
					_cancelCaption = value;
					Validate ();
					FirePropertyChanged("CancelCaption");
				}
			}
		}
		public string CloseCaption
		{
			get
			{
				return _closeCaption;
			}
			set
			{
				if(_closeCaption != value)
				{
					string previousValue = _closeCaption;
					_closeCaption = value;
					Validate ();
					FirePropertyChanged("CloseCaption");
				}
			}
		}
		// ... [.NET] generated members
		#endregion

		public FormLayoutCloseButtonViewModel()
		{
			// Both captions start as null. Since the backing fields are already null, these
			// setters raise no change.
			CancelCaption = null;
			CloseCaption = null;
		}

		#region generated customizing methods
		/// <summary>
		/// Gets the hidden properties.
		/// </summary>
		/// <value>
		/// The names of all hidden properties.
		/// </value>
		internal override List<string> HiddenProperties
		{
			get
			{
				// The inherited Caption is hidden because this button carries its own cancel and
				// close captions.
				return base.HiddenProperties.Concat(new List<string>{"Caption"}).ToList();
			}
		}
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
			// Base validation runs first, so its errors are set before the caption checks.
			base.Validate();
			ValidateCancelCaption ();
			ValidateCloseCaption ();
		}

		/// <summary>
		///	Validates <see cref="CancelCaption">CancelCaption</see> property.
		/// </summary>
		private void ValidateCancelCaption ()
		{
			// Default-Implementation	
			string error = null;
			// No rule is applied, so a null or empty caption is accepted.
			SetValidationError ("CancelCaption", error);
		}

		/// <summary>
		///	Validates <see cref="CloseCaption">CloseCaption</see> property.
		/// </summary>
		private void ValidateCloseCaption ()
		{
			// Default-Implementation	
			string error = null;
			SetValidationError ("CloseCaption", error);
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
			// The base copy runs first so inherited button state is set before the captions. The
			// cast expects close-button view data.
			base.CopyFromViewData (viewData);
			_VIEW_MODEL_DATA_ sourceViewData = (_VIEW_MODEL_DATA_)viewData;
			CancelCaption = sourceViewData.CancelCaption;
			CloseCaption = sourceViewData.CloseCaption;
		}

		/// <summary>
		///	Copies to view data. Automatically called at ToViewData().
		/// </summary>
		/// <param name="viewData">The ViewData to copy into.</param>
		protected override void CopyToViewData (ViewData viewData)
		{
			// The base fields are written first, then the two captions on the same target.
			base.CopyToViewData (viewData);
			_VIEW_MODEL_DATA_ targetViewData = (_VIEW_MODEL_DATA_)viewData;
			targetViewData.CancelCaption = CancelCaption;
			targetViewData.CloseCaption = CloseCaption;
		}
		/// <summary>
		/// Own id first, then the base ids. A shared id can therefore appear twice.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds ()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			// [.NET] generated entities...
			foreach (var id in base.GetObservedEntityIds())
			{
				yield return id;
			}
		}

		// generated copy methods ...
		#endregion
	}
}
