/*
 * Display item that pairs a string value with a name, a stereotype hierarchy string and icon
 * bytes, mapped to and from StringWithIconViewData. ToString returns Value, so controls that
 * render items by their string form show Value. Setters re-validate and notify only on change.
 * CopyFromViewData and CopyToViewData copy the four fields unchanged in each direction.
 */
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    [ViewModel(typeof(StringWithIconViewData))]
    public class StringWithIconViewModel : ValidatingViewModel
	{
		public StringWithIconViewModel()
		{
		}

        protected override void Validate()
        {
			ValidateValue();
			ValidateStereoTypeHierarchy();
			ValidateName();
			ValidateIcon();
		}

        /// <summary>
        /// Values pass through the setters, so each field that differs from the current one raises
        /// a notification during the load.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
			StringWithIconViewData data = (StringWithIconViewData)viewData;
			Value = data.Value;
			StereoTypeHierarchy = data.StereoTypeHierarchy;
			Name = data.Name;
			Icon = data.Icon;
		}

        protected override void CopyToViewData(ViewData viewData)
        {
			StringWithIconViewData data = (StringWithIconViewData)viewData;
			data.Value = Value;
			data.StereoTypeHierarchy = StereoTypeHierarchy;
			data.Name = Name;
			data.Icon = Icon;
		}

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
			if (EntityId != null)
			{
				yield return EntityId;
			}	
        }

		/// <summary>
		/// Returns null when Value has not been set.
		/// </summary>
		public override string ToString()
		{
			return Value;
		}

		private string _value;

		/// <summary>
		/// Strings are compared by content, so assigning equal text again raises nothing.
		/// </summary>
		public string Value
		{
			get => _value;
			set
			{
				if (_value != value)
				{
					string old = _value;
					_value = value;
					Validate();
					FirePropertyChanged(nameof(Value));
				}
			}
		}


        private void ValidateValue()
        {
            string validationError = null;
            SetValidationError(nameof(Value), validationError);
        }



        private string _stereoTypeHierarchy;

        public string StereoTypeHierarchy
        {
            get => _stereoTypeHierarchy;
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    string old = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }


        private void ValidateStereoTypeHierarchy()
        {
            string validationError = null;
            SetValidationError(nameof(StereoTypeHierarchy), validationError);
        }



        private string _name;

        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    string old = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }


        private void ValidateName()
        {
            string validationError = null;
            SetValidationError(nameof(Name), validationError);
        }



        /// <summary>
        /// Raw icon bytes are passed through unchanged; this class neither decodes nor checks them.
        /// </summary>
        private byte[] _icon;

        public byte[] Icon
        {
            get => _icon;
            set
            {
                // Arrays are compared by reference: a new array with identical bytes counts as a
                // change and notifies, while editing the current array in place raises nothing.
                if (_icon != value)
                {
                    byte[] old = _icon;
                    _icon = value;
                    Validate();
                    FirePropertyChanged(nameof(Icon));
                }
            }
        }


        private void ValidateIcon()
        {
            string validationError = null;
            SetValidationError(nameof(Icon), validationError);
        }

    }
}
