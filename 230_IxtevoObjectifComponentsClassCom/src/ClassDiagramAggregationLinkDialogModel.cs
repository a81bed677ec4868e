/*
 * Wraps one aggregation dialog view model as the single child of a link dialog and keeps it in
 * step with ClassDiagramAggregationLinkDialogData. CopyFromViewData resolves the nested data to a
 * child view model and passes it through the Aggregation setter. That setter makes this instance
 * the child's parent, revalidates and raises the change event. CopyToViewData turns the child back
 * into data. AddChild is a second way in: it stores the child directly and sets its parent,
 * without revalidating or raising an event.
 */
#region Usings

using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;



#endregion


#region Erweitern: ClassDiagramAggregationLinkDialogModel

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
	[ViewModel(typeof(ClassDiagramAggregationLinkDialogData))]
	public class ClassDiagramAggregationLinkDialogModel
		: ValidatingViewModel
	{
		#region Felder

		private ClassDiagramAggregationDialogModel _aggregation;

		#endregion

		#region Konstruktoren

		public ClassDiagramAggregationLinkDialogModel()
		{
		}

		#endregion

		#region Eigenschaften

		
		public ClassDiagramAggregationDialogModel Aggregation
		{
			get
			{
				return _aggregation;
			}
			set
			{
				// Reference comparison, so assigning the same instance again does nothing, while
				// an equal but distinct instance still reparents, revalidates and notifies; null
				// is accepted and skips the parent link.
				if (!ReferenceEquals(_aggregation, value))
				{
					_aggregation = value;
					if (_aggregation != null)
						_aggregation.SetParentViewModel(this);
					Validate();
					FirePropertyChanged("Aggregation");
		
				}
			}
		}

		#endregion

		#region Validierung

		protected override void Validate()
		{

			ValidateAggregation();
		}

		private void ValidateAggregation()
		{
			string error = null;
			SetValidationError("Aggregation", error);
		}
		#endregion

		#region Kind-Viewmodels

		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.Add(_aggregation);
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "Aggregation":
					_aggregation = (ClassDiagramAggregationDialogModel)childViewModel;
					break;

				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			childViewModel.SetParentViewModel(this);
		}

		#endregion

		#region Konvertierung

		protected override void CopyFromViewData(ViewData viewData)
		{
			ClassDiagramAggregationLinkDialogData d = (ClassDiagramAggregationLinkDialogData)viewData;

			// A null nested aggregation clears the property; otherwise the factory supplies the
			// child for this parent and the setter attaches it.
			Aggregation = d.Aggregation == null ? null : ViewModelFactory.GetOrCreate<ClassDiagramAggregationDialogModel>(this, d.Aggregation);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			((ClassDiagramAggregationLinkDialogData)viewData).Aggregation = Aggregation == null ? null : Aggregation.GetViewData<ClassDiagramAggregationDialogData>();
		}

		#endregion

		#region Beobachtung

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}

		}
		#endregion

		#region Weitere Methoden

		/// <summary>
		/// Aggregation must be set before this is called, because its own BuildCopy is invoked
		/// without a check; the copy is a new instance on which Init is not called.
		/// </summary>
		public ClassDiagramAggregationLinkDialogModel BuildCopy()
		{
			return new ClassDiagramAggregationLinkDialogModel()
			{

          			Aggregation = Aggregation.BuildCopy(),
           				
			};
		}	
		#endregion
	}
}

#endregion
