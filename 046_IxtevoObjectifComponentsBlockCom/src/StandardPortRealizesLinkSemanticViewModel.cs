/*
 * Holds the semantic side of a realizes link on a standard port: name, stereotype, a query-only
 * flag and client and server element ids. It is a validating view model. Every setter except the
 * stereotype name's re-runs the full set of six per-property checks. CopyFromViewData loads values
 * through those setters. CopyToViewData writes the name, stereotype id, both element ids and the
 * query flag back. The observed ids it reports are whichever of its own, stereotype, client and
 * server ids are set.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	[ViewModel(typeof(StandardPortRealizesLinkSemanticViewData))]
	public class StandardPortRealizesLinkSemanticViewModel : ValidatingViewModel
	{
		#region Properties
		
		private string _name;

		public string Name
		{
			get { return _name; }
			set
			{
				if( _name != value )
				{
					var oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged( "Name" );
				}
			}
		}
		
		private string _stereoTypeName;

		/// <summary>
		/// Unlike the other setters, this one runs no Validate pass.
		/// </summary>
		public string StereoTypeName
		{
			get { return _stereoTypeName; }
			internal set
			{
				if( _stereoTypeName != value )
				{
					_stereoTypeName = value;
					FirePropertyChanged( "StereoTypeName" );
				}
			}
		}
		
		private EntityId _stereoTypeId;

		/// <summary>
		/// Stores and validates on every assignment, even an equal one, but notifies only when the
		/// old value was null and the new one is not, or when EqualsIgnoreVersion reports a
		/// difference; ClientElementId and ServerElementId use the same pattern.
		/// </summary>
		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			set
			{
				var tmp = _stereoTypeId;

				_stereoTypeId = value;
				Validate();

				if ((tmp == null && _stereoTypeId != null) ||
				    (tmp != null && !tmp.EqualsIgnoreVersion(_stereoTypeId)))
					FirePropertyChanged( "StereoTypeId" );
			}
		}
		

		private bool _isQueryOnly;

		/// <summary>
		/// Guarded by equality, so reassigning the same flag neither validates nor notifies.
		/// </summary>
		public bool IsQueryOnly
		{
			get { return _isQueryOnly; }
			set
			{
				if( _isQueryOnly != value )
				{
					var oldValue = _isQueryOnly;
					_isQueryOnly = value;
					Validate();
					FirePropertyChanged( "IsQueryOnly" );
				}
			}
		}

		/// <summary>
		/// Re-runs all six checks in a fixed order, so one change refreshes every property's error
		/// entry.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateIsQueryOnly();
			ValidateClientElementId();
			ValidateServerElementId();
		}

		private void ValidateName()
		{
			string validationError = null;
			SetValidationError("Name", validationError);
		}


		private void ValidateStereoTypeName()
		{
			string validationError = null;
			SetValidationError("StereoTypeName", validationError);
		}


		private void ValidateStereoTypeId()
		{
			string validationError = null;
			SetValidationError("StereoTypeId", validationError);
		}


		private void ValidateIsQueryOnly()
		{
			string validationError = null;
			SetValidationError("IsQueryOnly", validationError);
		}

		/// <summary>
		/// Runs Validate at least three times, since the three id setters always validate, and at
		/// most five when Name and IsQueryOnly also change.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var standardPortRealizesLinkSemanticViewData = (StandardPortRealizesLinkSemanticViewData)viewData;
			Name = standardPortRealizesLinkSemanticViewData.Name;
			StereoTypeName = standardPortRealizesLinkSemanticViewData.StereoTypeName;
			StereoTypeId = standardPortRealizesLinkSemanticViewData.StereoTypeId;
			IsQueryOnly = standardPortRealizesLinkSemanticViewData.IsQueryOnly;
			ClientElementId = standardPortRealizesLinkSemanticViewData.ClientElementId;
			ServerElementId = standardPortRealizesLinkSemanticViewData.ServerElementId;
		}

		protected override void CopyToViewData( ViewData viewData )
		{
			var standardPortRealizesLinkSemanticViewData = ( StandardPortRealizesLinkSemanticViewData )viewData;
			standardPortRealizesLinkSemanticViewData.Name = Name;
			standardPortRealizesLinkSemanticViewData.StereoTypeId = StereoTypeId;
			standardPortRealizesLinkSemanticViewData.ClientElementId = ClientElementId;
			standardPortRealizesLinkSemanticViewData.ServerElementId = ServerElementId;
			standardPortRealizesLinkSemanticViewData.IsQueryOnly = IsQueryOnly;
		}
		
		/// <summary>
		/// Yields up to four ids in the order own, stereotype, client, server, skipping any that
		/// are null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if ( EntityId != null )
				yield return EntityId;
			if (StereoTypeId != null )
				yield return StereoTypeId;
			if (ClientElementId != null )
				yield return ClientElementId;
			if (ServerElementId != null )
				yield return ServerElementId;
		}

		#endregion

		#region PropertyBrowser

        public StandardPortRealizesLinkSemanticViewModel()
        {
        }
        
        private EntityId _clientElementId;

        public EntityId ClientElementId
        {
            get { return _clientElementId; }
            set
            {
                var tmp = _clientElementId;

                _clientElementId = value;
                Validate();

                if ((tmp == null && _clientElementId != null) ||
                    (tmp != null && !tmp.EqualsIgnoreVersion(_clientElementId)))
                    FirePropertyChanged( "ClientElementId" );
            }
        }
        private void ValidateClientElementId()
        {
            string validationError = null;
            SetValidationError("ClientElementId", validationError);
        }

        private void ValidateServerElementId()
        {
            string validationError = null;
            SetValidationError("ServerElementId", validationError);
        }

        private EntityId _serverElementId;

        public EntityId ServerElementId
        {
            get { return _serverElementId; }
            set
            {
                var tmp = _serverElementId;

                _serverElementId = value;
                Validate();

                if ((tmp == null && _serverElementId != null) ||
                    (tmp != null && !tmp.EqualsIgnoreVersion(_serverElementId)))
                    FirePropertyChanged( "ServerElementId" );
            }
        }
		#endregion
	}
}
