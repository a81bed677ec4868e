using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
	///<summary>
	///View model for the diagram semantic node Use Case.
	///</summary>
	[ViewModel(typeof(UseCaseDiagramUseCaseNodeViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic)]
	public class UseCaseDiagramUseCaseNodeViewModel : GraphNodeViewModel
	{
		private long _zIndex;
		private string _compartmentHeightsAsString;
		private double _width;
		private double _x;
		private double _y;
		private double _height;
		private bool _isExpanded;
		private bool _extensionPointsVisible;
		private UseCaseNodeUseCaseViewModel _useCase;
		private string _intermediaryId;
		private long? _stereoTypeCustomColor;
		
		public UseCaseDiagramUseCaseNodeViewModel()
		{
			// Runs in the constructor and again at the end of CopyFromViewData, so any size that
			// is zero or negative becomes a default. Values from view data that are already
			// positive are kept.
			SetDefaultSize();
			InitializeNodeElements();
		}
		
		internal void ClearHeight()
		{
			// Writes the field directly, so Validate and the Height change notification are both
			// skipped. Setting Height to 0 through the property would raise the notification.
			_height = 0; // Invalid ===> SmartNode will not synchronize with diagram and will be resized to auto.
		}
				        
		/// <summary>Z-Order used by diagram canvas.</summary>
		public override long ZIndex
		{
			get { return _zIndex; }
			set
			{
				if (_zIndex == value) return;
				var oldValue = _zIndex;
				_zIndex = value;
				Validate();
				FirePropertyChanged("ZIndex");
			}
		}		
		
		
		
		public string CompartmentHeightsAsString
		{
			get { return _compartmentHeightsAsString; }
			set
			{
				if (_compartmentHeightsAsString == value) return;
				var oldValue = _compartmentHeightsAsString;
				_compartmentHeightsAsString = value;
				Validate();
				FirePropertyChanged("CompartmentHeightsAsString");
			}
		}		
		
		
		
		/// <summary>Width in virtual diagram pixels.</summary>
		public override double Width
		{
			get { return _width; }
			set
			{
				if (_width == value) return;
				var oldValue = _width;
				_width = value;
				Validate();
				FirePropertyChanged("Width");
			}
		}		
		
		/// <summary>X position in virtual diagram pixels.</summary>
		public override double X
		{
			get { return _x; }
			set
			{
				if (_x == value) return;
				var oldValue = _x;
				_x = value;
				Validate();
				FirePropertyChanged("X");
			}
		}		
		
		/// <summary>Y position in virtual diagram pixels.</summary>
		public override double Y
		{
			get { return _y; }
			set
			{
				if (_y == value) return;
				var oldValue = _y;
				_y = value;
				Validate();
				FirePropertyChanged("Y");
			}
		}		
		
		/// <summary>Height in virtual diagram pixels. Default value = 0, which means for smart diagram nodes that the height is automatic, for grid diagram nodes that the height is default.</summary>
		public override double Height
		{
			get { return _height; }
			set
			{
				if (_height == value) return;
				var oldValue = _height;
				_height = value;
				Validate();
				FirePropertyChanged("Height");
			}
		}		
		
		/// <summary>The identifier of this diagram node's semantic element.</summary>
		public override EntityId SemanticElementId
		{
			get
			{
				return _useCase?.EntityId;
			}
		}		
		
							
		
		/// <summary>
		/// Every property setter calls this, so each change re-runs the checks for all properties,
		/// not just the one that changed.
		/// </summary>
		protected override void Validate()
		{
			ValidateZIndex();
			ValidateCompartmentHeightsAsString();
			ValidateWidth();
			ValidateX();
			ValidateY();
			ValidateHeight();
			ValidateIsExpanded();
			ValidateExtensionPointsVisible();
			ValidateUseCase();
			
			ValidateIntermediaryId();
			ValidateStereoTypeCustomColor();
		}
		
		private void ValidateZIndex()
		{
			string errorMessage = null;
			// Cannot happen: Behind metadata validation, which also covers rules like "Min", "Max", "MinLength", "MaxLength".
			SetValidationError("ZIndex", errorMessage);
		}

		private void ValidateShape()
		{
			string errorMessage = null;
			SetValidationError("Shape", errorMessage);
		}
	
		private void ValidateCompartmentHeightsAsString()
		{
			string errorMessage = null;
			// Cannot happen: Behind metadata validation, which also covers rules like "Min", "Max", "MinLength", "MaxLength".
			SetValidationError("CompartmentHeightsAsString", errorMessage);
		}

		
		private void ValidateWidth()
		{
			string errorMessage = null;
			// Cannot happen: Behind metadata validation, which also covers rules like "Min", "Max", "MinLength", "MaxLength".
			SetValidationError("Width", errorMessage);
		}

		private void ValidateX()
		{
			string errorMessage = null;
			// Cannot happen: Behind metadata validation, which also covers rules like "Min", "Max", "MinLength", "MaxLength".
			SetValidationError("X", errorMessage);
		}

		private void ValidateY()
		{
			string errorMessage = null;
			// Cannot happen: Behind metadata validation, which also covers rules like "Min", "Max", "MinLength", "MaxLength".
			SetValidationError("Y", errorMessage);
		}

		private void ValidateHeight()
		{
			string errorMessage = null;
			// Cannot happen: Behind metadata validation, which also covers rules like "Min", "Max", "MinLength", "MaxLength".
			SetValidationError("Height", errorMessage);
		}

					
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (UseCaseDiagramUseCaseNodeViewData)viewData;
			
			ZIndex = data.ZIndex;
			CompartmentHeightsAsString = data.CompartmentHeightsAsString;
			Width = data.Width;
			X = data.X;
			Y = data.Y;
			Height = data.Height;
			IsExpanded = data.IsExpanded;
			IntermediaryId = data.IntermediaryId;
			ExtensionPointsVisible = data.ExtensionPointsVisible;
			StereoTypeCustomColor = data.StereoTypeCustomColor;
			// GetOrCreate takes this node, so the use case view model is created or fetched under
			// this node as its parent. A null UseCase in the view data clears the link.
			UseCase = data.UseCase == null ? null : ViewModelFactory.GetOrCreate<UseCaseNodeUseCaseViewModel>(this, data.UseCase);
			
						
			// Runs after ExtensionPointsVisible and Height are copied, because the default size
			// depends on both. A stored Height of 0 is replaced here, so ClearHeight's auto-size
			// state does not survive a reload.
			SetDefaultSize();			
		}
		
		/// <summary>
		/// Fills in only sizes that are zero or negative. With extension points shown the defaults
		/// are 200 x 300, otherwise 160 x 80. CollapsedHeight defaults to 48 in both cases.
		/// </summary>
		private void SetDefaultSize() 
		{
			// CollapsedHeight is what VisibleHeight reports while extension points are shown and
			// the node is collapsed. If it stayed at 0, such a node would have no visible height.
			if(this.CollapsedHeight <= 0)
			{
				this.CollapsedHeight = 48;
			}			
			
			// The branch uses ExtensionPointsVisible as it is at the time of the call. In the
			// constructor that is still false, so a new node starts at 160 x 80.
			if(ExtensionPointsVisible)
			{
				if(this.Width <= 0)
				{
					this.Width = 200;
				}
			
				if(this.Height <= 0) 
				{
					this.Height = 300;
				}
			}
			else
			{
				if(this.Width <= 0)
				{
					this.Width = 160;
				}
			
				if(this.Height <= 0) 
				{
					this.Height = 80;
				}
			}		
		}	
		
        /// <summary>
        /// Returns the height which the user sees on the screen
        /// </summary>
		public override double VisibleHeight => this.IsExpanded || !ExtensionPointsVisible ? Height : CollapsedHeight;

        	
		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (UseCaseDiagramUseCaseNodeViewData)viewData;

			data.ZIndex = ZIndex;
			data.CompartmentHeightsAsString = CompartmentHeightsAsString;
			data.Width = Width;
			data.X = X;
			data.Y = Y;
			data.Height = Height;
			data.IsExpanded = IsExpanded;
			data.ExtensionPointsVisible = ExtensionPointsVisible;
			// StereoTypeCustomColor is read in CopyFromViewData and written back here.
			data.StereoTypeCustomColor = StereoTypeCustomColor;
			data.UseCase = UseCase?.GetViewData<UseCaseNodeUseCaseViewData>();
			data.IntermediaryId = IntermediaryId;
		}
		
	 	protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if(EntityId != null)
			{
				// Yields nothing when EntityId is null, for example on a node that has not been
				// saved yet.
				yield return EntityId;
			} 
		}
		
		/// <summary>
		/// Always true, whatever diagram model or entity type is passed.
		/// </summary>
		public static bool CanBeAddedToDiagram(UseCaseDiagramWindowModel diagramModel, string entityTypeId)
		{
		    return true;
		}

		private void ValidateParentDiagramViewDataType()
		{
			string errorMessage = null;
			SetValidationError("ParentDiagramViewDataType", errorMessage);
		}	

		public override bool IsExpanded
		{
			get { return _isExpanded; }
			set
			{
				if (_isExpanded == value) return;
				var oldValue = _isExpanded;
				_isExpanded = value;
				Validate();
				FirePropertyChanged("IsExpanded");
			}
		}		
		
		/// <summary>
		/// Should the extension points element be visible
		/// </summary>
		public bool ExtensionPointsVisible
		{
			get { return _extensionPointsVisible; }
			set
			{
				if (_extensionPointsVisible == value) return;
				var oldValue = _extensionPointsVisible;
				_extensionPointsVisible = value;
				Validate();
				FirePropertyChanged("ExtensionPointsVisible");
			}
		}		
		
		private void ValidateIsExpanded()
		{
			string errorMessage = null;
			// Cannot happen: Behind metadata validation, which also covers rules like "Min", "Max", "MinLength", "MaxLength".
			SetValidationError("IsExpanded", errorMessage);
		}

		private void ValidateExtensionPointsVisible()
		{
			string errorMessage = null;
			// Cannot happen: Behind metadata validation, which also covers rules like "Min", "Max", "MinLength", "MaxLength".
			SetValidationError("ExtensionPointsVisible", errorMessage);
		}

		protected override List<ViewModel> GetChildren()
		{
			var result = base.GetChildren();
			// Adds _useCase even when it is null, so callers of GetChildren can receive a null
			// entry.
			result.Add(_useCase);
			return result;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "UseCase")
			{
				_useCase = (UseCaseNodeUseCaseViewModel)childViewModel; 
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			
			// Runs on both branches, so a child handed to base.AddChild also gets this node as its
			// parent.
			childViewModel.SetParentViewModel(this);
		}	
		
		public UseCaseNodeUseCaseViewModel UseCase
		{
			get { return _useCase; }
			set
			{
				if (_useCase == value) return;
				_useCase = value;
				if(_useCase != null)
				{
					_useCase.SetParentViewModel(this);
				}
				Validate();
				FirePropertyChanged("UseCase");
			}
		}		

		private void ValidateUseCase()
		{
			string errorMessage = null;
			SetValidationError("UseCase", errorMessage);
		}							
		
	
		///<summary>
		///Id of intermediary diagram node
		///</summary>
		public override string IntermediaryId
		{
			get { return _intermediaryId; }
			set
			{
				if (_intermediaryId == value) return;
				var oldValue = _intermediaryId;
				_intermediaryId = value;
				Validate();
				FirePropertyChanged("IntermediaryId");
			}
		}		
		
		private void ValidateIntermediaryId()
		{
			string errorMessage = null;
			// Cannot happen: Behind metadata validation, which also covers rules like "Min", "Max", "MinLength", "MaxLength".
			SetValidationError("IntermediaryId", errorMessage);
		}

				
		private void InitializeNodeElements()
		{
		}
				
		/// <summary>
		/// Should be overridden to return ids of Entity ViewModels, child ViewModels or one to one associated ViewModels
		/// toghether provide enough information for the deviance service to decide, whether it would be useful
		/// to reach one of them over a deviance link (when such information is not already obvious from the context).
		/// </summary>
		protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // Yields nothing when no use case is attached.
            if (UseCase != null)
                yield return UseCase.EntityId;
        }
	
	
		///<summary>
		///Custom color for stereotype text
		///</summary>
		public long? StereoTypeCustomColor
		{
			get { return _stereoTypeCustomColor; }
			set
			{
				if (_stereoTypeCustomColor == value) return;
				var oldValue = _stereoTypeCustomColor;
				_stereoTypeCustomColor = value;
				Validate();
				FirePropertyChanged("StereoTypeCustomColor");
			}
		}		
		
		private void ValidateStereoTypeCustomColor()
		{
			string errorMessage = null;
			// Cannot happen: Behind metadata validation, which also covers rules like "Min", "Max", "MinLength", "MaxLength".
			SetValidationError("StereoTypeCustomColor", errorMessage);
		}
		
		// SmartNode extensions
		
		public void InitSemanticElementAndAttachTmpNodeToPropertyChanged(EntityId semanticElementOwnerId, UseCaseNodeDialogModel dialogModel)
		{
		    // UseCase must be set before InitNew and before the handlers are attached, because the
		    // handlers write to UseCase.
		    UseCase = new UseCaseNodeUseCaseViewModel();
			UseCase.InitNew(semanticElementOwnerId, this);
		    AttachTmpNodeToPropertyChanged(dialogModel);
		}

		public void AttachTmpNodeToPropertyChanged(UseCaseNodeDialogModel dialogModel)
		{
            // Each call adds another handler that is never removed, and the handler keeps this
            // node alive as long as the dialog model lives. A second call on the same dialog makes
            // every name change get copied twice.
            dialogModel.SemanticElement.PropertyChanged += (sender, e) =>
            {
                switch (e.PropertyName)
                {
					case "Name":
						// Only a Name change is copied into the use case; other property names are
						// ignored. UseCase is read when the event fires, so it must be non-null by
						// then.
						UseCase.UseCaseName = dialogModel.SemanticElement.Name;
                        break;
                }
            };
            
            dialogModel.SemanticElement.Element.PropertyChanged += (sender, e) =>
            {
                switch (e.PropertyName)
                {
					case "StereoTypeId":
						UseCase.StereoTypeId = dialogModel.SemanticElement.Element.StereoTypeId;
                        break;
                }
            };
		}
	}
}
