/*
 * Holds the semantic data of a link as a validating view model that mirrors a
 * StandardPortUsesLinkSemanticViewData record. CopyFromViewData feeds each record value through
 * its setter, so assignments rerun Validate and may notify; CopyToViewData writes values back into
 * a record of the same type. GetObservedEntityIds lists the non-null ids, including the server and
 * client element ids, for the base class to observe.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	/// <summary>
	/// Bound to StandardPortUsesLinkSemanticViewData; every setter except StereoTypeName's reruns
	/// the full Validate.
	/// </summary>
	[ViewModel(typeof(BlockViewDatas.StandardPortUsesLinkSemanticViewData))]
	public class StandardPortUsesLinkSemanticViewModel : ValidatingViewModel
	{
		public StandardPortUsesLinkSemanticViewModel()
		{
		}
	    private string _name;
	    private string _stereoTypeName;
		private EntityId _stereoTypeId;
	    private bool _isQueryOnly;
	    private EntityId _serverElementId;
	    private EntityId _clientElementId;
	    public string Name
	    {
	        get
	        {
	            return _name;
	        }
	        set
	        {
	            // Ordinal string inequality: the same text triggers neither validation nor an
	            // event.
	            if (_name != value)
	            {
	                string oldValue = _name;
	                _name = value;
	                Validate();

	                FirePropertyChanged("Name");
	            }
	        }
	    }
		public string StereoTypeName
		{
			get
			{
			    return _stereoTypeName;
			}
			// Internal and without Validate; outside the assembly the name is read-only, and in
			// this class it is filled from the view data.
			internal set
			{
			    if (_stereoTypeName != value)
			    {
			        _stereoTypeName = value;
			        FirePropertyChanged("StereoTypeName");
			    }
			}
		}
		
		public EntityId StereoTypeId
		{
		    get
		    {
		        return _stereoTypeId;
		    }
		    set
		    {
		        // Stored and validated on every call; the event fires for null to an id or for ids
		        // that differ ignoring version, so a version-only change stays silent.
		        EntityId oldValue = _stereoTypeId;
		        _stereoTypeId = value;
		        Validate();
		
		        if ((oldValue == null) && (_stereoTypeId != null) || (oldValue != null) && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
		        {
		            FirePropertyChanged("StereoTypeId");
		        }
		    }
		}
		public bool IsQueryOnly
		{
		    get
		    {
		        return _isQueryOnly;
		    }
		    set
		    {
		        if (_isQueryOnly != value)
		        {
		            bool oldValue = _isQueryOnly;
		            _isQueryOnly = value;
		            Validate();
		
		            FirePropertyChanged("IsQueryOnly");
		        }
		    }
		}
		
		/// <summary>
		/// Calls one check per property, six in all, each passing a null message under that
		/// property name.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateIsQueryOnly();
			ValidateServerElementId();
			ValidateClientElementId();
		}
			
		private void ValidateStereoTypeName()
		{
			string errorMessage = null;
			SetValidationError("StereoTypeName", errorMessage);
		}
		
		private void ValidateStereoTypeId()
		{
			string errorMessage = null;
			SetValidationError("StereoTypeId", errorMessage);
		}
		
		
		private void ValidateIsQueryOnly()
		{
			string errorMessage = null;
			SetValidationError("IsQueryOnly", errorMessage);
		} 
		
		protected override void CopyFromViewData(ViewData viewData)
		{
			// Throws InvalidCastException unless the record is the concrete semantic view data
			// type; each assignment below goes through its setter.
			BlockViewDatas.StandardPortUsesLinkSemanticViewData standardPortUsesLinkSemanticViewData = (BlockViewDatas.StandardPortUsesLinkSemanticViewData)viewData;
			Name = standardPortUsesLinkSemanticViewData.Name;
			StereoTypeName = standardPortUsesLinkSemanticViewData.StereoTypeName;
			StereoTypeId = standardPortUsesLinkSemanticViewData.StereoTypeId;
			IsQueryOnly = standardPortUsesLinkSemanticViewData.IsQueryOnly;
			ServerElementId = standardPortUsesLinkSemanticViewData.ServerElementId;
			ClientElementId = standardPortUsesLinkSemanticViewData.ClientElementId;
		}
		
		protected override void CopyToViewData(ViewData viewData)
		{
			BlockViewDatas.StandardPortUsesLinkSemanticViewData standardPortUsesLinkSemanticViewData = (BlockViewDatas.StandardPortUsesLinkSemanticViewData)viewData;
			standardPortUsesLinkSemanticViewData.Name = Name;
			standardPortUsesLinkSemanticViewData.StereoTypeId = StereoTypeId;
			standardPortUsesLinkSemanticViewData.ServerElementId = ServerElementId;
			standardPortUsesLinkSemanticViewData.ClientElementId = ClientElementId;
			standardPortUsesLinkSemanticViewData.IsQueryOnly = IsQueryOnly;
		}
		
		/// <summary>
		/// Lazily yields non-null ids in order: own id, stereotype, server element, client element;
		/// with all four null the sequence is empty.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			    yield return EntityId;

			if (StereoTypeId != null)
			    yield return StereoTypeId;

			if (ServerElementId != null)
			    yield return ServerElementId;

			if (ClientElementId != null)
			    yield return ClientElementId;
		}
		private void ValidateName()
		{
			string errorMessage = null;
			SetValidationError("Name", errorMessage);
		}
		public EntityId ServerElementId
		{
		    get
		    {
		        return _serverElementId;
		    }
		    set
		    {
		        // Same notify rule as StereoTypeId: always stored and validated, announced only
		        // when the id changes ignoring version.
		        EntityId oldValue = _serverElementId;
		        _serverElementId = value;
		        Validate();
		
		        if ((oldValue == null) && (_serverElementId != null) || (oldValue != null) && !oldValue.EqualsIgnoreVersion(_serverElementId))
		        {
		            FirePropertyChanged("ServerElementId");
		        }
		    }
		}
		
		private void ValidateServerElementId()
		{
			string errorMessage = null;
			SetValidationError("ServerElementId", errorMessage);
		}
		
		private void ValidateClientElementId()
		{
			string errorMessage = null;
			SetValidationError("ClientElementId", errorMessage);
		}
		public EntityId ClientElementId
		{
		    get
		    {
		        return _clientElementId;
		    }
		    set
		    {
		        // Same rule as ServerElementId; a version-only change updates the field without
		        // raising an event.
		        EntityId oldValue = _clientElementId;
		        _clientElementId = value;
		        Validate();
		
		        if ((oldValue == null) && (_clientElementId != null) || (oldValue != null) && !oldValue.EqualsIgnoreVersion(_clientElementId))
		        {
		            FirePropertyChanged("ClientElementId");
		        }
		    }
		}
	}
}
