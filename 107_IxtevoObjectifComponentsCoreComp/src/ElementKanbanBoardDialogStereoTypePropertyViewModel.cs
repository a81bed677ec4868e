namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
	using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
	using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// View Model <b>ElementKanbanBoardDialogStereoTypePropertyModel</b><br/>
	/// 
	/// 
	/// </summary>
	/// <seealso cref="Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementKanbanBoardDialogStereoTypePropertyViewData">View Data "ElementKanbanBoardDialogStereoTypePropertyViewData"</seealso>
	[ViewModel(typeof(ElementKanbanBoardDialogStereoTypePropertyViewData))]
	public class ElementKanbanBoardDialogStereoTypePropertyViewModel: ValidatingViewModel
	{

		/// <summary>
		/// Private attribute <i>name</i>
		/// </summary>
		private string _name;

		/// <summary>
		/// Gets and sets the name.
		///
		/// <para>Validation errors: Name</para>
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if (_name != value)
				{
					var oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged(nameof(Name));
				}
			}
		}

		/// <summary>
		/// Private attribute <i>isLargeText</i>
		/// </summary>
		private bool _isLargeText;

		/// <summary>
		/// Gets and sets whether the property is a large text.
		///
		/// <para>Validation errors: IsLargeText</para>
		/// </summary>
		public bool IsLargeText
		{
			get
			{
				return _isLargeText;
			}
			set
			{
				if (_isLargeText != value)
				{
					var oldValue = _isLargeText;
					_isLargeText = value;
					Validate();
					FirePropertyChanged(nameof(IsLargeText));
				}
			}
		}

		/// <summary>
		/// Private attribute <i>localizedName</i>
		/// </summary>
		private string _localizedName;

		/// <summary>
		/// Gets and sets the localized name.
		///
		/// <para>Validation errors: LocalizedName</para>
		/// </summary>
		public string LocalizedName
		{
			get
			{
				return _localizedName;
			}
			set
			{
				if (_localizedName != value)
				{
					var oldValue = _localizedName;
					_localizedName = value;
					Validate();
					FirePropertyChanged(nameof(LocalizedName));
				}
			}
		}

		/// <summary>
		/// Private attribute <i>localizationKey</i>
		/// </summary>
		private string _localizationKey;

		/// <summary>
		/// Gets and sets the localization key.
		///
		/// <para>Validation errors: LocalizationKey</para>
		/// </summary>
		public string LocalizationKey
		{
			get
			{
				return _localizationKey;
			}
			set
			{
				if (_localizationKey != value)
				{
					var oldValue = _localizationKey;
					_localizationKey = value;
					Validate();
					FirePropertyChanged(nameof(LocalizationKey));
				}
			}
		}

		/// <summary>
		/// Private attribute <i>depth</i>
		/// </summary>
		private long _depth;

		/// <summary>
		/// Gets and sets the depth.
		///
		/// <para>Validation errors: Depth</para>
		/// </summary>
		public long Depth
		{
			get
			{
				return _depth;
			}
			set
			{
				if (_depth != value)
				{
					var oldValue = _depth;
					_depth = value;
					Validate();
					FirePropertyChanged(nameof(Depth));
				}
			}
		}

		/// <summary>
		/// Private attribute <i>isUserProperty</i>
		/// </summary>
		private bool _isUserProperty;

		/// <summary>
		/// Gets and sets the is user property.
		///
		/// <para>Validation errors: IsUserProperty</para>
		/// </summary>
		public bool IsUserProperty
		{
			get
			{
				return _isUserProperty;
			}
			set
			{
				if (_isUserProperty != value)
				{
					var oldValue = _isUserProperty;
					_isUserProperty = value;
					Validate();
					FirePropertyChanged(nameof(IsUserProperty));
				}
			}
		}


		/// <summary>
		///  Initializes a new instance of the <see cref="ElementKanbanBoardDialogStereoTypePropertyViewModel"/> class.
		/// </summary>
		public ElementKanbanBoardDialogStereoTypePropertyViewModel() 
		{ 
		}

		/// <summary>
		/// Validates view model properties
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateIsLargeText();
			ValidateLocalizedName();
			ValidateLocalizationKey();
			ValidateDepth();
			ValidateIsUserProperty();
		}

		/// <summary>
		/// Validates "Name".
		/// 
		/// <para>Validation Error: Name</para>
		/// </summary>
		private void ValidateName()
		{
			string errorMessage = null;
			SetValidationError(nameof(Name), errorMessage);
		}

		/// <summary>
		/// Validates "IsLargeText".
		/// 
		/// <para>Validation Error: IsLargeText</para>
		/// </summary>
		private void ValidateIsLargeText()
		{
			string errorMessage = null;
			SetValidationError(nameof(IsLargeText), errorMessage);
		}

		/// <summary>
		/// Validates "LocalizedName".
		/// 
		/// <para>Validation Error: LocalizedName</para>
		/// </summary>
		private void ValidateLocalizedName()
		{
			string errorMessage = null;
			SetValidationError(nameof(LocalizedName), errorMessage);
		}

		/// <summary>
		/// Validates "LocalizationKey".
		/// 
		/// <para>Validation Error: LocalizationKey</para>
		/// </summary>
		private void ValidateLocalizationKey()
		{
			string errorMessage = null;
			SetValidationError(nameof(LocalizationKey), errorMessage);
		}

		/// <summary>
		/// Validates "Depth".
		/// 
		/// <para>Validation Error: Depth</para>
		/// </summary>
		private void ValidateDepth()
		{
			string errorMessage = null;
			SetValidationError(nameof(Depth), errorMessage);
		}

		/// <summary>
		/// Validates "IsUserProperty".
		/// 
		/// <para>Validation Error: IsUserProperty</para>
		/// </summary>
		private void ValidateIsUserProperty()
		{
			string errorMessage = null;
			SetValidationError(nameof(IsUserProperty), errorMessage);
		}

		/// <summary>
		/// Copies the values of the View Data to the properties of this View Model.
		/// </summary>
		/// <param name="viewData">The view data object from which the values are copied.</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var viewDataElementKanbanBoardDialogStereoTypeProperty = (ElementKanbanBoardDialogStereoTypePropertyViewData)viewData;
			Name = viewDataElementKanbanBoardDialogStereoTypeProperty.Name;
			IsLargeText = viewDataElementKanbanBoardDialogStereoTypeProperty.IsLargeText;
			LocalizedName = viewDataElementKanbanBoardDialogStereoTypeProperty.LocalizedName;
			LocalizationKey = viewDataElementKanbanBoardDialogStereoTypeProperty.LocalizationKey;
			Depth = viewDataElementKanbanBoardDialogStereoTypeProperty.Depth;
			IsUserProperty = viewDataElementKanbanBoardDialogStereoTypeProperty.IsUserProperty;

			List<string> localizedWords = new List<string>();
			// Each '@'-separated part of the key is localized on its own. A part with no
			// translation falls back to its last '.' or '|' segment. The results are joined with
			// '.'. Example: "A.b@C|d", with neither part translated, gives "b.d". A null
			// LocalizationKey throws here.
			foreach (string word in LocalizationKey.Split('@'))
			{
				string localizeString = LocalizationManager.Instance.LocalizeString(word, false, false, false);

				if (string.IsNullOrEmpty(localizeString))
					localizeString = word.Split('.', '|').Last();

				localizedWords.Add(localizeString);
			}

			// Overwrites the LocalizedName copied from the view data a few lines above, so the
			// computed text is what gets displayed and copied back.
			LocalizedName = string.Join(".", localizedWords);
		}

		/// <summary>
		/// Copies the values of this View Model to the correspondig properties of the  View Data.
		/// </summary>
		/// <param name="viewData">The view data object to which the values are copied.</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			var viewDataElementKanbanBoardDialogStereoTypeProperty = (ElementKanbanBoardDialogStereoTypePropertyViewData)viewData;
			viewDataElementKanbanBoardDialogStereoTypeProperty.Name = Name;
			viewDataElementKanbanBoardDialogStereoTypeProperty.IsLargeText = IsLargeText;
			viewDataElementKanbanBoardDialogStereoTypeProperty.LocalizedName = LocalizedName;
			viewDataElementKanbanBoardDialogStereoTypeProperty.LocalizationKey = LocalizationKey;
			viewDataElementKanbanBoardDialogStereoTypeProperty.Depth = Depth;
			viewDataElementKanbanBoardDialogStereoTypeProperty.IsUserProperty = IsUserProperty;
		}


        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
			if(EntityId != null) { yield return EntityId; }

			yield break;
        }
	}
}
