/*
 * Holds one dialog's size, tab-position and maximize settings, with a second width, height and
 * maximize flag for the web client, and maps them one-to-one to DialogSettingsViewData. Every
 * setter skips equal values and otherwise stores the value, runs the full Validate pass and then
 * raises its change event. CopyFromViewData goes through those setters, so loading view data
 * triggers the same validation and events. Two static helpers use reflection to reach a
 * DialogSettings view model, or any named child view model, on another view model.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Reflection;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	/// <summary>
	/// @summary Provides the view model for dialog settings.
	/// </summary>
	[ViewModel(typeof(DialogSettingsViewData))]
	public class DialogSettingsViewModel : ValidatingViewModel
	{
		/// <summary>
		/// Sizes are plain longs with no range check, so zero or negative values are kept and
		/// copied to the view data unchanged.
		/// </summary>
		private long _width;
		private long _height;
		private string _tabPositionSettings;
		/// <summary>
		/// This web-client size pair is stored separately from _width/_height, and nothing here
		/// keeps the two pairs in step.
		/// </summary>
		private long _webClientWidth;
		private long _webClientHeight;
		private bool _isMaximized;
		private bool _webIsMaximized;

		#region Properties

		public long Width
		{
			get { return this._width; }
			set
			{
				// Equal values return early, so writing back an unchanged value during a view data
				// copy causes neither validation nor an event.
				if (this._width != value)
				{
					this._width = value;
					// Validate runs before the notification so listeners reacting to Width already
					// see current errors; it rechecks every property, not just Width.
					Validate();
					FirePropertyChanged("Width");
				}
			}
		}

		public long Height
		{
			get { return this._height; }
			set
			{
				if (this._height != value)
				{
					this._height = value;
					Validate();
					FirePropertyChanged("Height");
				}
			}
		}

		public string TabPositionSettings
		{
			get { return this._tabPositionSettings; }
			set
			{
				// String != compares content, so assigning an equal string held in a different
				// instance changes nothing and raises nothing.
				if (this._tabPositionSettings != value)
				{
					this._tabPositionSettings = value;
					Validate();
					FirePropertyChanged("TabPositionSettings");
				}
			}
		}

		public long WebClientWidth
		{
			get { return this._webClientWidth; }
			set
			{
				if (this._webClientWidth != value)
				{
					this._webClientWidth = value;
					Validate();
					FirePropertyChanged("WebClientWidth");
				}
			}
		}

		public long WebClientHeight
		{
			get { return this._webClientHeight; }
			set
			{
				if (this._webClientHeight != value)
				{
					this._webClientHeight = value;
					Validate();
					FirePropertyChanged("WebClientHeight");
				}
			}
		}

		public bool IsMaximized
		{
			get { return this._isMaximized; }
			set
			{
				if (this._isMaximized != value)
				{
					this._isMaximized = value;
					Validate();
					FirePropertyChanged("IsMaximized");
				}
			}
		}

		#endregion Properties

		#region CTOR / DTOR

		/// <summary>
		/// Creates a new instance of the <see cref="DialogSettingsViewModel" /> class.
		/// </summary>
		public DialogSettingsViewModel()
		{
			// nop intentional
		}

		#endregion CTOR / DTOR

		#region implementing ViewModel

		/// <summary>
		/// Any single change runs all seven validators. Each one reports a null error for its own
		/// key; a real check goes in by assigning error before its SetValidationError call.
		/// </summary>
		protected override void Validate()
		{
			ValidateWidth();
			ValidateHeight();
			ValidateTabPositionSettings();
			ValidateWebClientWidth();
			ValidateWebClientHeight();
            ValidateIsMaximized();
            ValidateWebIsMaximized();
        }

		#region Validation

		private void ValidateWidth()
		{
			string error = null;

			SetValidationError("Width", error);
		}

		private void ValidateHeight()
		{
			string error = null;

			SetValidationError("Height", error);
		}

		private void ValidateTabPositionSettings()
		{
			string error = null;

			SetValidationError("TabPositionSettings", error);
		}

		private void ValidateWebClientWidth()
		{
			string error = null;

			SetValidationError("WebClientWidth", error);
		}

		private void ValidateWebClientHeight()
		{
			string error = null;

			SetValidationError("WebClientHeight", error);
		}

		private void ValidateIsMaximized()
		{
			string error = null;

			SetValidationError("IsMaximized", error);
		}

		#endregion Validation

		#endregion implementing ViewModel

		#region implementing ValidatingViewModel

		#region CopyViewData

		/// <summary>
		/// The setters do the assigning, so each field that differs runs Validate and fires its own
		/// event: seven fields in, up to seven events out. The cast throws InvalidCastException if
		/// another ViewData type is passed.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (DialogSettingsViewData)viewData;
			this.Width = data.Width;
			this.Height = data.Height;
			this.TabPositionSettings = data.TabPositionSettings;
			this.WebClientWidth = data.WebClientWidth;
			this.WebClientHeight = data.WebClientHeight;
            this.IsMaximized = data.IsMaximized;
            this.WebIsMaximized = data.WebIsMaximized;
        }

		/// <summary>
		/// Writes back the same seven fields that CopyFromViewData reads, including WebIsMaximized,
		/// which is declared at the end of the class.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (DialogSettingsViewData)viewData;
			data.Width = this.Width;
			data.Height = this.Height;
			data.TabPositionSettings = this.TabPositionSettings;
			data.WebClientWidth = this.WebClientWidth;
			data.WebClientHeight = this.WebClientHeight;
            data.IsMaximized = this.IsMaximized;
            data.WebIsMaximized = this.WebIsMaximized;
        }

		/// <summary>
		/// Yields zero or one id: the view model's own EntityId when it is set.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		#endregion CopyViewData

		#endregion implementing ValidatingViewModel

		/// <summary>
		/// Looks up a public property literally named "DialogSettings" on the runtime type. Returns
		/// null when no such property exists or when its value is not a DialogSettingsViewModel. A
		/// null contextViewModel throws in GetType.
		/// </summary>
		public static DialogSettingsViewModel GetDialogSettingsViewModel(ViewModel contextViewModel)
		{
			var dialogDataPropertyInfo = contextViewModel.GetType().GetProperty("DialogSettings");
			if (dialogDataPropertyInfo == null)
			{
				return null;
			}

			return dialogDataPropertyInfo.GetValue(contextViewModel, null) as DialogSettingsViewModel;
		}
        /// <summary>
        /// Gives back the named property's value when the property exists and holds a non-null
        /// ViewModel, and otherwise the passed view model itself. For example, an unknown name, a
        /// null value or a value of another type all return viewModel.
        /// </summary>
        public static ViewModel GetPropertyValueOrSelf(ViewModel viewModel, string semanticDialogPropertyName)
        {
            var vmProperty = viewModel.GetType().GetProperty(semanticDialogPropertyName);
            if (vmProperty != null)
            {
                ViewModel result = vmProperty.GetValue(viewModel, null) as ViewModel;
                if (result != null)
                {
                    return result;
                }
            }

            return viewModel;
        }

        #region IsMaximized

        /// <summary>
        /// Specifies whether the window should be maximized when the dialog is opened.
        /// </summary>
        public bool WebIsMaximized
        {
            get { return this._webIsMaximized; }
            set
            {
                if (this._webIsMaximized != value)
                {
                    this._webIsMaximized = value;
                    Validate();
                    FirePropertyChanged("WebIsMaximized");
                }
            }
        }

        private void ValidateWebIsMaximized()
        {
            string error = null;

            SetValidationError("WebIsMaximized", error);
        }

        #endregion IsMaximized
    }
}
