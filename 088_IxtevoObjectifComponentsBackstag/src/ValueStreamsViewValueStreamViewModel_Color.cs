/*
 * Stores the indicator color of a value stream row as a nullable number, set from detail content
 * by the Content setter. A change reruns Validate and raises a notification; the color check never
 * sets an error.
 */
using BackstageViewDatas = Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using CoreViewModels = Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using System.Drawing;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	public partial class ValueStreamsViewValueStreamViewModel
	{
        private long? _color;
        public long? Color
        {
            get
            {
                return _color;
            }
            set
            {
                // The nullable comparison treats null and a value as different, so clearing the
                // color also notifies.
                if( _color != value )
                {
                    _color = value;
                    Validate();
                    FirePropertyChanged( "Color" );
                }
            }
        }

        private void ValidateColor()
        {
            string errorMessage = null;
            SetValidationError( "Color", errorMessage );
        }
	}
}
