/*
 * Represents one application view type together with its attributes, command types, extension
 * command types, extending view types and child view compositions, all held as child view models.
 * CopyFromViewData copies the scalar fields, syncs each private ViewModelCollection from the
 * matching view data list, and then rebuilds ViewGroups, which present the children as sorted
 * named groups. Children are added through AddChild, keyed by property name, and enumerated
 * through GetChildren. The read-only wrappers are created once, so consumers see later changes
 * without needing a new reference.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels
{
   [ViewModel(typeof(ApplicationViewTypeViewData))]
   public class ApplicationViewTypeViewModel : ViewModel
   {
	  /// <summary>
	  /// Field initializers run before this body, so the private collections already exist when
	  /// they are wrapped.
	  /// </summary>
	  public ApplicationViewTypeViewModel()
	  {
	     ViewAttributes = new ReadOnlyObservableCollection<ApplicationViewAttributeViewModel>(_viewAttributes);
	     CommandTypes = new ReadOnlyObservableCollection<ApplicationCommandTypeViewModel>(_commandTypes);
	     ExtensionCommandTypes = new ReadOnlyObservableCollection<ApplicationExtensionCommandTypeViewModel>(_extensionCommandTypes);
	     ExtendingViewTypes = new ReadOnlyObservableCollection<ApplicationViewTypeExtensionViewModel>(_extendingViewTypes);
	     ChildViewTypeCompositions = new ReadOnlyObservableCollection<ApplicationViewTypeCompositionViewModel>(_childViewTypeCompositions);
	  }

	  #region Observables

	  private string _name;
	  public string Name
	  {
	     get { return _name; }
	     internal set
	     {
		if (_name != value)
		{
		   _name = value;
		   FirePropertyChanged(nameof(Name));
		}
	     }
	  }

	  private string _type;
	  public string Type
	  {
	     get { return _type; }
	     internal set
	     {
		if (_type != value)
		{
		   _type = value;
		   FirePropertyChanged(nameof(Type));
		}
	     }
	  }

	  private bool _isProfileRelevant;
	  public bool IsProfileRelevant
	  {
	     get { return _isProfileRelevant; }
	     internal set
	     {
		if (_isProfileRelevant != value)
		{
		   _isProfileRelevant = value;
		   FirePropertyChanged(nameof(IsProfileRelevant));
		}
	     }
	  }

	  public ReadOnlyObservableCollection<ApplicationViewAttributeViewModel> ViewAttributes { get; private set; }

	  public ReadOnlyObservableCollection<ApplicationCommandTypeViewModel> CommandTypes { get; private set; }

	  public ReadOnlyObservableCollection<ApplicationExtensionCommandTypeViewModel> ExtensionCommandTypes { get; private set; }

	  /// <summary>
	  /// Base children come first, then the five collections in a fixed order, each in its own
	  /// collection order.
	  /// </summary>
	  protected override List<ViewModel> GetChildren()
	  {
	     List<ViewModel> children = base.GetChildren();
	     children.AddRange(_viewAttributes.Cast<ViewModel>());
	     children.AddRange(_commandTypes.Cast<ViewModel>());
	     children.AddRange(_extensionCommandTypes.Cast<ViewModel>());
	     children.AddRange(_extendingViewTypes.Cast<ViewModel>());
	     children.AddRange(_childViewTypeCompositions.Cast<ViewModel>());

	     return children;
	  }

	  protected override void AddChild(ViewModel childViewModel, string propertyName)
	  {
	     // The name must equal one of the five collection property names; any other name falls
	     // through to the base class.
	     if (propertyName == nameof(ViewAttributes))
	     {
		// The cast throws if the child's type does not match the named collection.
		_viewAttributes.Add((ApplicationViewAttributeViewModel)childViewModel);
	     }
	     else if (propertyName == nameof(CommandTypes))
	     {
		_commandTypes.Add((ApplicationCommandTypeViewModel)childViewModel);
	     }
	     else if (propertyName == nameof(ExtensionCommandTypes))
	     {
		_extensionCommandTypes.Add((ApplicationExtensionCommandTypeViewModel)childViewModel);
	     }
	     else if (propertyName == nameof(ExtendingViewTypes))
	     {
		_extendingViewTypes.Add((ApplicationViewTypeExtensionViewModel)childViewModel);
	     }
	     else if (propertyName == nameof(ChildViewTypeCompositions))
	     {
		_childViewTypeCompositions.Add((ApplicationViewTypeCompositionViewModel)childViewModel);
	     }
	     else
	     {
		base.AddChild(childViewModel, propertyName);
	     }

	     // Every child, including those handled by the base class, gets this model as its parent.
	     childViewModel.SetParentViewModel(this);
	  }

	  protected override void CopyFromViewData(ViewData viewData)
	  {
	     ApplicationViewTypeViewData vd = (ApplicationViewTypeViewData)viewData;
	     Name = vd.Name;
	     Type = vd.Type;
	     IsProfileRelevant = vd.IsProfileRelevant;
	     ViewUuid = vd.ViewUuid;

	     // Each collection is synced with this model passed as owner; the group rebuild below
	     // relies on them being current.
	     _viewAttributes.CopyFromViewDataCollection(this, vd.ViewAttributes);
	     _commandTypes.CopyFromViewDataCollection(this, vd.CommandTypes);
	     _extensionCommandTypes.CopyFromViewDataCollection(this, vd.ExtensionCommandTypes);
	     _extendingViewTypes.CopyFromViewDataCollection(this, vd.ExtendingViewTypes);
	     _childViewTypeCompositions.CopyFromViewDataCollection(this, vd.ChildViewTypeCompositions);

	     // This must follow the collection copies, because the Commands and SubViews groups are
	     // built from lists snapshotted at this point.
	     InitViewGroups();
	  }

	  protected override IEnumerable<EntityId> GetObservedEntityIds()
	  {
	     if (EntityId != null)
	     {
		yield return EntityId;
	     }
	  }

	  private Guid _viewUuid;
	  public Guid ViewUuid
	  {
	     get { return _viewUuid; }
	     internal set
	     {
		if (_viewUuid != value)
		{
		   _viewUuid = value;
		   FirePropertyChanged(nameof(ViewUuid));
		}
	     }
	  }

        /// <summary>
        /// These are backing stores for the read-only properties. They are never reassigned, so the
        /// wrappers built in the constructor stay valid.
        /// </summary>
        readonly ViewModelCollection<ApplicationViewAttributeViewModel> _viewAttributes = new ViewModelCollection<ApplicationViewAttributeViewModel>();
	private readonly ViewModelCollection<ApplicationCommandTypeViewModel> _commandTypes = new ViewModelCollection<ApplicationCommandTypeViewModel>();
	private readonly ViewModelCollection<ApplicationExtensionCommandTypeViewModel> _extensionCommandTypes = new ViewModelCollection<ApplicationExtensionCommandTypeViewModel>();
	/// <summary>
	/// Cleared and refilled in place by InitViewGroups rather than replaced, so wrappers handed out
	/// earlier also see the new groups.
	/// </summary>
	private ObservableCollection<ViewGroup> _viewGroups = new ObservableCollection<ViewGroup>();
	private readonly ViewModelCollection<ApplicationViewTypeExtensionViewModel> _extendingViewTypes = new ViewModelCollection<ApplicationViewTypeExtensionViewModel>();
	private readonly ViewModelCollection<ApplicationViewTypeCompositionViewModel> _childViewTypeCompositions = new ViewModelCollection<ApplicationViewTypeCompositionViewModel>();

	/// <summary>
	/// Each read creates a new wrapper over the same _viewGroups, so two reads give different
	/// objects that show the same contents.
	/// </summary>
	public ReadOnlyObservableCollection<ViewGroup> ViewGroups => new ReadOnlyObservableCollection<ViewGroup>(_viewGroups);

	void InitViewGroups()
	{
	  // Groups are cleared and re-added, at most three, always in the order Attributes, Commands,
	  // SubViews; a group is left out when it would be empty.
	  _viewGroups.Clear();

	  if (_viewAttributes.Count > 0)
	  {
	     // Views is a deferred OrderBy over the live attribute collection, so the sort by Name
	     // runs each time it is enumerated.
	     _viewGroups.Add(new ViewGroup
	     {
		Name = "Attributes",
		Views = _viewAttributes.OrderBy(a => a.Name),
	     });
	  }

	  // Both command kinds go into one list so they can be sorted together by Name.
	  var commands = new List<ViewModel>();
	  if (_commandTypes.Count > 0)
	  {
	     commands.AddRange(_commandTypes.OrderBy(c => c.Name));
	  }
	  if (_extensionCommandTypes.Count > 0)
	  {
	     commands.AddRange(_extensionCommandTypes.OrderBy(c => c.Name));
	  }
	  if (commands.Count > 0)
	  {
	     // The merged list is re-sorted by Name. For example, command "Save" and extension command
	     // "Export" come out as Export, Save. OrderBy is stable, so on equal names commands stay
	     // ahead of extension commands. The string.Empty branch is never reached, since only these
	     // two types are added.
	     _viewGroups.Add(new ViewGroup
	     {
		Name = "Commands",
		Views = (commands.OrderBy(cv => cv is ApplicationCommandTypeViewModel ? (cv as ApplicationCommandTypeViewModel).Name : cv is ApplicationExtensionCommandTypeViewModel ? (cv as ApplicationExtensionCommandTypeViewModel).Name : string.Empty)),
	     });
	  }

	  // Compositions are keyed by ChildViewTypeName and extensions by ExtendingViewTypeName. The
	  // two are merged and sorted on that key the same way as the commands.
	  var subviews = new List<ViewModel>();
	  if (_childViewTypeCompositions.Count > 0)
	  {
	     subviews.AddRange(_childViewTypeCompositions.OrderBy(v => v.ChildViewTypeName));
	  }
	  if (_extendingViewTypes.Count > 0)
	  {
	     subviews.AddRange(_extendingViewTypes.OrderBy(v => v.ExtendingViewTypeName));
	  }
	  if (subviews.Count > 0)
	  {
	     _viewGroups.Add(new ViewGroup
	     {
		Name = "SubViews",
		Views = (subviews.OrderBy(cv => cv is ApplicationViewTypeCompositionViewModel ? (cv as ApplicationViewTypeCompositionViewModel).ChildViewTypeName : cv is ApplicationViewTypeExtensionViewModel ? (cv as ApplicationViewTypeExtensionViewModel).ExtendingViewTypeName : string.Empty)),
	     });
	  }
	}

	bool _isEnabled;
	public bool IsEnabled
	{
	  get
	  {
	     return _isEnabled;
	  }

	  set
	  {
	     if (_isEnabled != value)
	     {
		_isEnabled = value;
		FirePropertyChanged(nameof(IsEnabled));
	     }
	  }
	}

	/// <summary>
	/// Sets the flag on every attribute, command type, extending view type and child composition.
	/// Items in ExtensionCommandTypes and this model's own IsEnabled are left as they are.
	/// </summary>
	public void UpdateIsEnabledOnChildViews(bool isEnabled)
	{
	  foreach(var vaVM in ViewAttributes)
	  {
	     vaVM.IsEnabled = isEnabled;
	  }
	  foreach (var ctVM in CommandTypes)
	  {
	     ctVM.IsEnabled = isEnabled;
	  }
	  foreach(var evtVM in ExtendingViewTypes)
	  {
	     evtVM.IsEnabled = isEnabled;
	  }
	  foreach (var vtcVM in ChildViewTypeCompositions)
	  {
	     vtcVM.IsEnabled = isEnabled;
	  }
	}
	
	#endregion

	/// <summary>
	/// Assigned once in the constructor, like the other collection wrappers.
	/// </summary>
	public ReadOnlyObservableCollection<ApplicationViewTypeExtensionViewModel> ExtendingViewTypes { get; private set; }

	public ReadOnlyObservableCollection<ApplicationViewTypeCompositionViewModel> ChildViewTypeCompositions { get; private set; }
   }
}
