/*
 * Carries the display state of one diagram edge, filled from
 * SystemContextRuleApplicationLinkSimpleViewData: the waypoint string, the edge join kind, and the
 * stereotype's name and id. Each setter is internal and fires PropertyChanged only when the value
 * actually changes. The constructor hooks the instance's own PropertyChanged event so that a new
 * waypoint string also announces WaypointsAsArray, which parses that string into positions on
 * every read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
  #region Begin CuTi Marker Section: Local Usings
  #endregion  // End CuTi Marker Section: Local Usings

	
  [ViewModelAttribute(typeof(SystemContextRuleApplicationLinkSimpleViewData))]
  public class SystemContextRuleApplicationLinkSimpleViewModel : ViewModel
  {

    #region Construction

    /// <summary>
    /// Initializes a new instance of the <see cref="SystemContextRuleApplicationLinkSimpleViewModel"/> class.
    /// </summary>
    public SystemContextRuleApplicationLinkSimpleViewModel()
    {
      // Without this relay, WaypointsAsArray would never be announced, because it is derived from
      // the string and has no setter or field.
      PropertyChanged += (sender,e)=> 
      {
        if(e.PropertyName == "WaypointsAsString")
        {
          FirePropertyChanged("WaypointsAsArray");
        }
      };
    }

    #endregion

    #region Properties

    public string WaypointsAsString
    {
      get
      {
        return _waypointsAsString;
      }
      internal set
      {
        if (_waypointsAsString != value)
        {
          _waypointsAsString = value;
          FirePropertyChanged("WaypointsAsString");
        }
      }
    }
    private string _waypointsAsString;
    
    public EdgeJoinKind CurrentEdgeJoinKind
    {
      get
      {
        return _currentEdgeJoinKind;
      }
      internal set
      {
        if (_currentEdgeJoinKind != value)
        {
          _currentEdgeJoinKind = value;
          FirePropertyChanged("CurrentEdgeJoinKind");
        }
      }
    }
    private EdgeJoinKind _currentEdgeJoinKind;
    
    public string StereoTypeName
    {
      get
      {
        return _stereoTypeName;
      }
      internal set
      {
        if (_stereoTypeName != value)
        {
          _stereoTypeName = value;
          FirePropertyChanged("StereoTypeName");
        }
      }
    }
    private string _stereoTypeName;
    
    public EntityId StereoTypeId
    {
      get
      {
        return _stereoTypeId;
      }
      internal set
      {
        EntityId oldValue = _stereoTypeId;
        _stereoTypeId = value;
        // The field takes the new id in every case. The event fires for null to an id, or when
        // EqualsIgnoreVersion finds the old and new ids unequal; null to null raises nothing.
        if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
        {
          FirePropertyChanged("StereoTypeId");
        }
      }
    }
    private EntityId _stereoTypeId;
    #endregion

    #region Methods

    protected override void CopyFromViewData(ViewData viewData)
    {
      // Any ViewData other than SystemContextRuleApplicationLinkSimpleViewData makes this cast
      // throw.
      var concreteViewData = (SystemContextRuleApplicationLinkSimpleViewData)viewData;

      // Using the setters means a reload with identical values raises no notifications.
      WaypointsAsString = concreteViewData.WaypointsAsString;
      CurrentEdgeJoinKind = concreteViewData.CurrentEdgeJoinKind;
      StereoTypeName = concreteViewData.StereoTypeName;
      StereoTypeId = concreteViewData.StereoTypeId;
    }
    
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // The link's own id comes first, then the stereotype id; null ids are skipped.
      if (EntityId != null)
        yield return EntityId;
      if (StereoTypeId != null)
        yield return StereoTypeId;
    }

    public Position[] WaypointsAsArray
    {
      get
      {
        // A null string yields an empty array, never null.
        if(WaypointsAsString == null)
        {
          return new Position[0];
        }
        // Splitting on single spaces with RemoveEmptyEntries tolerates extra spaces. For example,
        // "1,2 3,4" gives Position(1,2) and Position(3,4).
        string[] waypointStrings =  WaypointsAsString.Split(new string[]{" "}, StringSplitOptions.RemoveEmptyEntries);
        int numberOfWaypoints = waypointStrings.Length;
        var waypoints = new Position[numberOfWaypoints];
        for(int i=0; i<numberOfWaypoints; i++)
        {
          // Each token needs at least two comma-separated parts, and only the first two are used.
          // Parsing with InvariantCulture reads "7.25" the same in every locale.
          string[] coordinates = waypointStrings[i].Split(new string[]{","}, StringSplitOptions.RemoveEmptyEntries);
          waypoints[i] = new Position(Convert.ToDouble(coordinates[0],CultureInfo.InvariantCulture),
                                      Convert.ToDouble(coordinates[1],CultureInfo.InvariantCulture));
        }
        return waypoints;
      }
    }

    #endregion
  }
}
