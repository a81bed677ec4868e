/*
 * Holds an extended configuration string and its display text for a dashboard item, and copies
 * both to and from the matching view data. Each setter acts only on a real change, then reruns
 * Validate and raises PropertyChanged. Validation always passes null for both properties, and
 * GetObservedEntityIds yields the model's EntityId only when it is set.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels
{
/// <summary>
/// Diese Klasse enthaelt die Eigenschaften des DashBoardItemExtendedConfigurationViewModel.
/// </summary>
	[ViewModel( typeof( DashBoardItemExtendedConfigurationViewData ) )]
	public class DashBoardItemExtendedConfigurationViewModel : ValidatingViewModel
	{
		private string _extendedConfiguration;


		private string _extendedConfigurationDisplayText;


		#region Properties

		public string ExtendedConfiguration
		{
			get => _extendedConfiguration;

			set
			{
				// This is string value equality, so assigning the same text does nothing, while
				// null to "" counts as a change and validates and notifies.
				if ( _extendedConfiguration != value )
				{
					var oldValue = _extendedConfiguration;

					_extendedConfiguration = value;

					// Validate checks both properties, not only the one that changed.
					Validate();

					FirePropertyChanged( nameof( ExtendedConfiguration ) );
				}
			}
		}

		public string ExtendedConfigurationDisplayText
		{
			get => _extendedConfigurationDisplayText;

			set
			{
				if ( _extendedConfigurationDisplayText != value )
				{
					var oldValue = _extendedConfigurationDisplayText;

					_extendedConfigurationDisplayText = value;

					Validate();

					FirePropertyChanged( nameof( ExtendedConfigurationDisplayText ) );
				}
			}
		}

		protected override void Validate()
		{
			ValidateExtendedConfiguration();
			ValidateExtendedConfigurationDisplayText();
		}

		private void ValidateExtendedConfiguration()
		{
			// No rule is applied here; the information stays null.
			string information = null;

			SetValidationError( "ExtendedConfiguration",
			                    information );
		}

		private void ValidateExtendedConfigurationDisplayText()
		{
			// As with ExtendedConfiguration, the display text always gets null.
			string information = null;

			SetValidationError( "ExtendedConfigurationDisplayText",
			                    information );
		}


		protected override void CopyFromViewData( ViewData viewData )
		{
			var dashBoardItemExtendedConfigurationViewData = (DashBoardItemExtendedConfigurationViewData) viewData;

			// Assigning through the setters means validation and notifications fire only for
			// values that differ from the current ones.
			ExtendedConfiguration = dashBoardItemExtendedConfigurationViewData.ExtendedConfiguration;
			ExtendedConfigurationDisplayText = dashBoardItemExtendedConfigurationViewData.ExtendedConfigurationDisplayText;
		}

		protected override void CopyToViewData( ViewData viewData )
		{
			var dashBoardItemExtendedConfigurationViewData = (DashBoardItemExtendedConfigurationViewData) viewData;

			// Both values are written back as they stand, including null.
			dashBoardItemExtendedConfigurationViewData.ExtendedConfiguration = ExtendedConfiguration;
			dashBoardItemExtendedConfigurationViewData.ExtendedConfigurationDisplayText = ExtendedConfigurationDisplayText;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// A null EntityId yields an empty sequence.
			if ( EntityId != null )
			{
				yield return EntityId;
			}
		}

		#endregion Properties
	}
}
