/*
 * Holds the result of a bitmap export (encoder kind, pixel width and height, and the encoded image
 * bytes) as a bindable view model and maps it to and from BitmapExportResultViewData.
 * CopyFromViewData pushes each value through the property setters, so every value that differs
 * runs Validate and then raises a change notification. CopyToViewData writes the four values back
 * unchanged. Validation passes a null message for every property, so it imposes no rule on any
 * value. The observed entity list holds at most this view model's own EntityId.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    // Generated view model class for BitmapExportResultViewData.
    [ViewModel(typeof(BitmapExportResultViewData))]
    public class BitmapExportResultViewModel : ValidatingViewModel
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
                // An equal value returns early, so re-assigning the current kind neither validates
                // nor notifies.
                if (_bitmapEncoderKind == value)
                    return;
                _bitmapEncoderKind = value;

                // Validate runs before the notification, so a listener reacting to the change
                // already sees the refreshed validation state of all four properties.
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


        private byte[] _bitmapImage;
        public byte[] BitmapImage
        {
            get
            {
                return _bitmapImage;
            }
            set
            {
                // Byte arrays compare by reference. A new array with identical contents still
                // counts as a change and notifies, while the same array instance modified in place
                // does not.
                if (_bitmapImage == value)
                    return;
                _bitmapImage = value;

                Validate();
                FirePropertyChanged(nameof(BitmapImage));
            }
        }


        public BitmapExportResultViewModel()
        {
        }

        protected override void Validate()
        {
            ValidateBitmapEncoderKind();
            ValidateBitmapWidth();
            ValidateBitmapHeight();
            ValidateBitmapImage();
        }

        private void ValidateBitmapEncoderKind()
        {
            string result = null;
            // result stays null, so no error is reported for BitmapEncoderKind; the other three
            // validators have the same shape.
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

        private void ValidateBitmapImage()
        {
            string result = null;
            SetValidationError(nameof(BitmapImage), result);
        }


        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if a different ViewData type is passed.
            var specifiedViewData = (BitmapExportResultViewData)viewData;
            BitmapEncoderKind = specifiedViewData.BitmapEncoderKind;
            BitmapWidth = specifiedViewData.BitmapWidth;
            BitmapHeight = specifiedViewData.BitmapHeight;
            BitmapImage = specifiedViewData.BitmapImage;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var specifiedViewData = (BitmapExportResultViewData)viewData;
            specifiedViewData.BitmapEncoderKind = BitmapEncoderKind;
            specifiedViewData.BitmapWidth = BitmapWidth;
            specifiedViewData.BitmapHeight = BitmapHeight;
            specifiedViewData.BitmapImage = BitmapImage;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // A null EntityId yields an empty sequence rather than a null element.
            if (EntityId != null)
                yield return EntityId;
        }
    }
}
