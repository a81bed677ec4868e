/*
 * Models a simple class diagram: its name and stereotype, separate lists of class nodes and four
 * kinds of links, and a list of other child view models of any type. Each list is a private
 * ViewModelCollection filled only within this class and exposed through a
 * ReadOnlyObservableCollection built once in the constructor, so outside code can watch the lists
 * but not edit them. CopyFromViewData copies the scalar values and then refreshes every list from
 * the matching ClassDiagramSimpleViewData collection. AddChild routes a single child into a list
 * by property name, GetChildren gathers all lists for tree walks, and Elements joins the same six
 * lists into one composite for binding.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels {
	/// <summary>
	/// CopyFromViewData casts to the ClassDiagramSimpleViewData named here, so other view data
	/// types throw InvalidCastException.
	/// </summary>
	[ViewModel(typeof(ClassDiagramSimpleViewData))]
	public class ClassDiagramSimpleViewModel : ViewModel {
		#region ViewModelProperties

        #region Name

		/// <summary>The Name property.</summary>
		private string _name;

		/// <summary>Gets name of the Name.</summary>
		/// <value>The Name.</value>
		public string Name {
            get {
                return _name;
            }
            internal set {
                // String equality is by value, so an equal name arriving from new view data raises
                // no notification.
                if (_name != value) {
					string oldValue = _name;
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

		#endregion

        #region StereoTypeName

		/// <summary>The StereoTypeName property.</summary>
		private string _stereoTypeName;

		/// <summary>Gets name of the StereoTypeName.</summary>
		/// <value>The StereoTypeName.</value>
		public string StereoTypeName {
            get {
                return _stereoTypeName;
            }
            internal set {
                if (_stereoTypeName != value) {
					string oldValue = _stereoTypeName;
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

		#endregion

        #region StereoTypeId
		/// <summary>The StereoTypeId property.</summary>
		private EntityId _stereoTypeId;
		/// <summary>Gets or sets the StereoTypeId.</summary>
		/// <value>The StereoTypeId.</value>
		public EntityId StereoTypeId {
            get {
                return _stereoTypeId;
            }
            internal set {
				// The id is stored first; a notification comes only when a null id becomes set, or
				// when EqualsIgnoreVersion reports the old id unequal to the new one.
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
	        		  if(oldValue == null && _stereoTypeId != null 
				 || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)) {
					FirePropertyChanged("StereoTypeId");
				}
            }
        }

		#endregion

        #region SimpleClassNodes

		/// <summary>The SimpleClassNodes property.</summary>
		private ViewModelCollection<ClassNodeSimpleViewModel> _simpleClassNodes = new ViewModelCollection<ClassNodeSimpleViewModel>();

		/// <summary>Gets name of the SimpleClassNodes.</summary>
		/// <value>The SimpleClassNodes.</value>
		public ReadOnlyObservableCollection<ClassNodeSimpleViewModel> SimpleClassNodes { get; private set; }

		#endregion

		#endregion

		#region Methods

		public ClassDiagramSimpleViewModel() {
			// Field initializers run before this body, so every private list exists when it is
			// wrapped. Each wrapper is created once and shows later changes to its list, so
			// bindings to these properties stay valid.
			SimpleClassNodes = new ReadOnlyObservableCollection<ClassNodeSimpleViewModel>(_simpleClassNodes);
			SimpleClassAssociationLinks = new ReadOnlyObservableCollection<ClassAssociationLinkSimpleViewModel>(_simpleClassAssociationLinks);
			SimpleClassAggregationLinks = new ReadOnlyObservableCollection<ClassAggregationLinkSimpleViewModel>(_simpleClassAggregationLinks);
			SimpleClassGenLinks = new ReadOnlyObservableCollection<ClassGeneralisationLinkSimpleViewModel>(_simpleClassGenLinks);
			SimpleClassExtendsRelLinks= new ReadOnlyObservableCollection<ClassDiagramClassExtendsRelationshipLinkSimpleViewModel>(_simpleClassExtendsRelLinks);
			// AdditionalChildren accepts view models of any type, which reach the diagram through
			// the same AddChild and CopyFromViewData paths as the typed lists.
			AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
		}

		protected override List<ViewModel> GetChildren() {
			List<ViewModel> children = base.GetChildren();
			// Lists are appended in a fixed order: nodes, association, aggregation, generalisation
			// and extends links, then additional children. Cast only retypes the items, so every
			// item of every list is included.
			children.AddRange(_simpleClassNodes.Cast<ViewModel>());
			children.AddRange(_simpleClassAssociationLinks.Cast<ViewModel>());
			children.AddRange(_simpleClassAggregationLinks.Cast<ViewModel>());
			children.AddRange(_simpleClassGenLinks.Cast<ViewModel>());
			children.AddRange(_simpleClassExtendsRelLinks.Cast<ViewModel>());
			children.AddRange(_additionalChildren.Cast<ViewModel>());
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName) {
			switch (propertyName) {
				// The property name selects the target list, and the cast throws
				// InvalidCastException if the child's type does not match it; AdditionalChildren
				// takes any ViewModel without a cast.
				case "SimpleClassNodes" :
					this._simpleClassNodes.Add((ClassNodeSimpleViewModel) childViewModel);
					break;
				case "SimpleClassAssociationLinks" :
					this._simpleClassAssociationLinks.Add((ClassAssociationLinkSimpleViewModel) childViewModel);
					break;
				case "SimpleClassAggregationLinks" :
					this._simpleClassAggregationLinks.Add((ClassAggregationLinkSimpleViewModel) childViewModel);
					break;
				case "SimpleClassGenLinks" :
					this._simpleClassGenLinks.Add((ClassGeneralisationLinkSimpleViewModel) childViewModel);
					break;
				case "SimpleClassExtendsRelLinks" :
					this._simpleClassExtendsRelLinks.Add((ClassDiagramClassExtendsRelationshipLinkSimpleViewModel) childViewModel);
					break;
				case "AdditionalChildren" :
					this._additionalChildren.Add(childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			// Every child, including one handed to the base, gets this diagram as parent after it
			// has been stored.
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData) {
			ClassDiagramSimpleViewData typedData = (ClassDiagramSimpleViewData) viewData;
            // Scalars are set first, so their notifications come before the list updates; each
            // list then syncs from its view data collection, with this diagram passed as first
            // argument.
            Name = typedData.Name;
            StereoTypeName = typedData.StereoTypeName;
            StereoTypeId = typedData.StereoTypeId;
            _simpleClassNodes.CopyFromViewDataCollection(this, typedData.SimpleClassNodes);

			_simpleClassAssociationLinks.CopyFromViewDataCollection(this, typedData.SimpleClassAssociationLinks);
			_simpleClassAggregationLinks.CopyFromViewDataCollection(this, typedData.SimpleClassAggregationLinks);
			_simpleClassGenLinks.CopyFromViewDataCollection(this, typedData.SimpleClassGenLinks);
			_simpleClassExtendsRelLinks.CopyFromViewDataCollection(this, typedData.SimpleClassExtendsRelLinks);
			_additionalChildren.CopyFromViewDataCollection(this, typedData.AdditionalChildren);
		}

		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds() {
			// Yields the diagram id and then the stereotype id, each only if set; the contained
			// nodes report their own ids through their own view models.
			if(EntityId != null) {
				yield return EntityId;
			}
			if(StereoTypeId != null) {
				yield return StereoTypeId;
			}
		}
		#endregion
	#region ViewModelProperties

        #region Elements

		/// <summary>Gets or sets the Elements.</summary>
		/// <value>The Elements.</value>
		public CompositeCollection Elements {
            // A new composite is built on every read, so a binding should read it once.
            // Extends-relationship links are placed in this composite like the other link kinds,
            // and are also counted as children.
            get {
                // The containers wrap the read-only views rather than the private lists. The
                // composite puts nodes first, then aggregation, association and generalisation
                // links, extends links and finally additional children, an order different from
                // the one GetChildren uses.
                CompositeCollection elements = new CompositeCollection();
                CollectionContainer nodes = new CollectionContainer { Collection = SimpleClassNodes };
                elements.Add(nodes);
                CollectionContainer aggregationLinks = new CollectionContainer { Collection = SimpleClassAggregationLinks };
                elements.Add(aggregationLinks);
                CollectionContainer associationLinks = new CollectionContainer { Collection = SimpleClassAssociationLinks };
                elements.Add(associationLinks);
                CollectionContainer genLinks = new CollectionContainer { Collection = SimpleClassGenLinks };
                elements.Add(genLinks);
                CollectionContainer extendsRelLinks = new CollectionContainer { Collection = SimpleClassExtendsRelLinks };
                elements.Add(extendsRelLinks);
                CollectionContainer additionalChildren = new CollectionContainer { Collection = AdditionalChildren };
                elements.Add(additionalChildren);
                return elements;
            }
        }

		#endregion
        #region SimpleClassAssociationLinks
		/// <summary>The SimpleClassAssociationLinks property.</summary>
		private ViewModelCollection<ClassAssociationLinkSimpleViewModel> _simpleClassAssociationLinks = new ViewModelCollection<ClassAssociationLinkSimpleViewModel>();

		/// <summary>Gets name of the SimpleClassAssociationLinks.</summary>
		/// <value>The SimpleClassAssociationLinks.</value>
		public ReadOnlyObservableCollection<ClassAssociationLinkSimpleViewModel> SimpleClassAssociationLinks { get; private set; }

		#endregion
        #region SimpleClassAggregationLinks
		/// <summary>The SimpleClassAggregationLinks property.</summary>
		private ViewModelCollection<ClassAggregationLinkSimpleViewModel> _simpleClassAggregationLinks = new ViewModelCollection<ClassAggregationLinkSimpleViewModel>();

		/// <summary>Gets name of the SimpleClassAggregationLinks.</summary>
		/// <value>The SimpleClassAggregationLinks.</value>
		public ReadOnlyObservableCollection<ClassAggregationLinkSimpleViewModel> SimpleClassAggregationLinks { get; private set; }

		#endregion
        #region SimpleClassGenLinks
		/// <summary>The SimpleClassGenLinks property.</summary>
		private ViewModelCollection<ClassGeneralisationLinkSimpleViewModel> _simpleClassGenLinks = new ViewModelCollection<ClassGeneralisationLinkSimpleViewModel>();

		/// <summary>Gets name of the SimpleClassGenLinks.</summary>
		/// <value>The SimpleClassGenLinks.</value>
		public ReadOnlyObservableCollection<ClassGeneralisationLinkSimpleViewModel> SimpleClassGenLinks { get; private set; }

		#endregion
        #region SimpleClassExtendsRelLinks
		/// <summary>The SimpleClassExtendsRelLinks property.</summary>
		private readonly ViewModelCollection<ClassDiagramClassExtendsRelationshipLinkSimpleViewModel> _simpleClassExtendsRelLinks = new ViewModelCollection<ClassDiagramClassExtendsRelationshipLinkSimpleViewModel>();
		/// <summary>Gets or sets the _simpleClassExtendsRelLinks.</summary>
		/// <value>The _simpleClassExtendsRelLinks.</value>
		public ReadOnlyObservableCollection<ClassDiagramClassExtendsRelationshipLinkSimpleViewModel> SimpleClassExtendsRelLinks { get; private set; }

		#endregion

	
		#region AdditionalChildren
		/// <summary>The AdditionalChildren property.</summary>
		private ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();
		/// <summary>Gets or sets the AdditionalChildren.</summary>
		/// <value>The AdditionalChildren.</value>
		public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }
		#endregion
	#endregion
	#region ReplicationModel
	#endregion ReplicationModel
	}
}
