/*
 * Holds the settings for a bitmap export (encoder kind, target width and height, a language tag, a
 * keep-height flag and a resolution scale factor) and maps them to and from
 * BitmapExportSettingsViewData in both directions. Every property setter follows one pattern:
 * ignore an equal value, store it, run Validate across all six properties, then raise the change
 * notification. CopyFromViewData assigns through those setters, so loading data can run Validate
 * up to six times, once per changed value. Validation passes a null message for each property, so
 * no value is rejected.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    // Generated view model class for BitmapExportSettingsViewData.
    [ViewModel(typeof(BitmapExportSettingsViewData))]
    public class BitmapExportSettingsViewModel : ValidatingViewModel
    {
        private BitmapEncoderKind _bitmapEncoderKind;
        public BitmapEncoderKind BitmapEncoderKind
        {
            get
            {
                return _bitmapEncoderKind;
            }
            set
            {
                if (_bitmapEncoderKind == value)
                    return;
                _bitmapEncoderKind = value;

                // Validate re-checks all six properties, not only this one, so a change here
                // refreshes every entry before listeners hear of it.
                Validate();
                FirePropertyChanged(nameof(BitmapEncoderKind));
            }
        }


        private long _bitmapWidth;
        public long BitmapWidth
        {
            get
            {
                return _bitmapWidth;
            }
            set
            {
                if (_bitmapWidth == value)
                    return;
                _bitmapWidth = value;

                Validate();
                FirePropertyChanged(nameof(BitmapWidth));
            }
        }


        private long _bitmapHeight;
        public long BitmapHeight
        {
            get
            {
                return _bitmapHeight;
            }
            set
            {
                if (_bitmapHeight == value)
                    return;
                _bitmapHeight = value;

                Validate();
                FirePropertyChanged(nameof(BitmapHeight));
            }
        }


        public BitmapExportSettingsViewModel()
        {
        }

        /// <summary>
        /// Calls one validator per property. A new property takes part only if its validator is
        /// added here and its setter calls Validate.
        /// </summary>
        protected override void Validate()
        {
            ValidateBitmapEncoderKind();
            ValidateBitmapWidth();
            ValidateBitmapHeight();
            ValidateIetfLanguageTag();
            ValidateTryKeepHeight();
            ValidateResolutionScaleFactor();
        }

        private void ValidateBitmapEncoderKind()
        {
            string result = null;
            // A null result means no error is set for this property; all six validators in this
            // class work this way.
            SetValidationError(nameof(BitmapEncoderKind), result);
        }

        private void ValidateBitmapWidth()
        {
            string result = null;
            SetValidationError(nameof(BitmapWidth), result);
        }

        private void ValidateBitmapHeight()
        {
            string result = null;
            SetValidationError(nameof(BitmapHeight), result);
        }


        protected override void CopyFromViewData(ViewData viewData)
        {
            var specifiedViewData = (BitmapExportSettingsViewData)viewData;
            BitmapEncoderKind = specifiedViewData.BitmapEncoderKind;
            BitmapWidth = specifiedViewData.BitmapWidth;
            BitmapHeight = specifiedViewData.BitmapHeight;
            // The last three assignments belong to the custom section. They use the same setters,
            // so each differing value also triggers Validate and a notification.
            IetfLanguageTag = specifiedViewData.IetfLanguageTag;
            TryKeepHeight = specifiedViewData.TryKeepHeight;
            ResolutionScaleFactor = specifiedViewData.ResolutionScaleFactor;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var specifiedViewData = (BitmapExportSettingsViewData)viewData;
            specifiedViewData.BitmapEncoderKind = BitmapEncoderKind;
            specifiedViewData.BitmapWidth = BitmapWidth;
            specifiedViewData.BitmapHeight = BitmapHeight;
            specifiedViewData.IetfLanguageTag = IetfLanguageTag;
            specifiedViewData.TryKeepHeight = TryKeepHeight;
            specifiedViewData.ResolutionScaleFactor = ResolutionScaleFactor;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only this view model's own EntityId is observed; none of the settings values is an
            // entity id.
            if (EntityId != null)
                yield return EntityId;
        }


        #region Custom Logic

        private string _ietfLanguageTag;
        public string IetfLanguageTag
        {
            get
            {
                return _ietfLanguageTag;
            }
            set
            {
                // String comparison is exact and case-sensitive, so changing only the casing of a
                // tag, as from en-us to en-US, counts as a change.
                if (_ietfLanguageTag == value)
                    return;
                _ietfLanguageTag = value;

                Validate();
                FirePropertyChanged(nameof(IetfLanguageTag));
            }
        }

        private void ValidateIetfLanguageTag()
        {
            string result = null;
            SetValidationError(nameof(IetfLanguageTag), result);
        }

        private bool _tryKeepHeight;
        public bool TryKeepHeight
        {
            get
            {
                return _tryKeepHeight;
            }
            set
            {
                if (_tryKeepHeight == value)
                    return;
                _tryKeepHeight = value;

                Validate();
                FirePropertyChanged(nameof(TryKeepHeight));
            }
        }

        private double _resolutionScaleFactor;
        public double ResolutionScaleFactor
        {
            get
            {
                return _resolutionScaleFactor;
            }
            set
            {
                // Double equality: assigning NaN passes this check every time because NaN never
                // equals itself, so each such assignment re-validates and notifies. 0.0 and -0.0
                // compare equal, so switching between them is skipped.
                if (_resolutionScaleFactor == value)
                    return;
                _resolutionScaleFactor = value;

                Validate();
                FirePropertyChanged(nameof(ResolutionScaleFactor));
            }
        }

        private void ValidateTryKeepHeight()
        {
            string result = null;
            SetValidationError(nameof(TryKeepHeight), result);
        }

        private void ValidateResolutionScaleFactor()
        {
            string result = null;
            SetValidationError(nameof(ResolutionScaleFactor), result);
        }
        #endregion
    }
}
