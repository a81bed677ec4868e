/*
 * Holds the display state of an aggregation link in a block diagram: its waypoint string, join
 * kind, and stereotype name and id, all filled from a BlockAggregationLinkSimpleViewData by
 * CopyFromViewData. Each setter stores a value and raises a change notice only when the value
 * differs, so a refresh that copies unchanged data raises nothing. WaypointsAsArray has no field
 * of its own; it is parsed from WaypointsAsString on every read, and the constructor's handler
 * re-announces it whenever the string changes.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
/// <summary>
/// Simple view of a BlockAggregationLink packaged element in Block
/// </summary>

[ViewModel(typeof(BlockAggregationLinkSimpleViewData))]
public class BlockAggregationLinkSimpleViewModel : ViewModel

{

    /// <summary>
    /// Points
    /// </summary>

    private string _waypointsAsString;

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

    /// <summary>
    /// Get the points
    /// </summary>

    public Position[] WaypointsAsArray
    {
        get
        {
            // A null string gives an empty array, and so does an empty or all-space string,
            // because the split drops empty entries.
            if (WaypointsAsString == null)
            {
                return new Position[0];
            }
            // Points are separated by spaces and each one holds x,y with a comma. They are read
            // with the invariant culture, so '.' is the decimal mark in any locale: "10,20
            // 30.5,40" gives the two positions (10, 20) and (30.5, 40). A new array is built on
            // each read, so changing it does not touch the string.
            string[] points = WaypointsAsString.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            var size = points.Length;
            var res = new Position[size];
            for (int i = 0; i < size; i++)
            {
                string[] xy = points[i].Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                res[i] = new Position(Convert.ToDouble(xy[0], System.Globalization.CultureInfo.InvariantCulture),
                    Convert.ToDouble(xy[1], System.Globalization.CultureInfo.InvariantCulture));
            }
            return res;
        }
    }

    /// <summary>
    /// Current edge joinkind. It gives information on how to join the line at a given end.
    /// </summary>

    private EdgeJoinKind _currentEdgeJoinKind;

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

    /// <summary>
    /// Stereotype name
    /// </summary>

    private string _stereoTypeName;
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

    /// <summary>
    /// Stereotype entity id
    /// </summary>

    private EntityId _stereoTypeId;
    public EntityId StereoTypeId
    {
        get
        {
            return _stereoTypeId;
        }
        internal set
        {
            // The new id is stored even when no notice follows, so a newer version of the same
            // entity replaces the old one quietly. The notice fires on null to non-null, or when
            // the ids differ apart from version.
            EntityId oldStereoTypeId = _stereoTypeId;
            _stereoTypeId = value;
            if ((oldStereoTypeId == null && _stereoTypeId != null) || (oldStereoTypeId != null && !oldStereoTypeId.EqualsIgnoreVersion(_stereoTypeId)))
            {
                FirePropertyChanged("StereoTypeId");
            }
        }
    }
    /// <summary>
    /// Constructor to hook up to propertychanged
    /// </summary>
    public BlockAggregationLinkSimpleViewModel() : base()
    {
        // WaypointsAsArray is derived, so bindings learn of its change only through this forward
        // of the WaypointsAsString notice.
        this.PropertyChanged += (sender, e) =>
        {
            if (e.PropertyName == "WaypointsAsString")
            {
                FirePropertyChanged("WaypointsAsArray");
            }
        };
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
        // The explicit cast throws InvalidCastException when given any other view data type.
        var blockAggregationLinkSimpleViewDataConcrete = (BlockAggregationLinkSimpleViewData) viewData;

        WaypointsAsString = blockAggregationLinkSimpleViewDataConcrete.WaypointsAsString;
        CurrentEdgeJoinKind = blockAggregationLinkSimpleViewDataConcrete.CurrentEdgeJoinKind;
        StereoTypeName = blockAggregationLinkSimpleViewDataConcrete.StereoTypeName;
        StereoTypeId = blockAggregationLinkSimpleViewDataConcrete.StereoTypeId;
    } // End of CopyFromViewData

    /// <summary>
    /// This is a lazy iterator, so the ids are read when it is enumerated, not when it is called.
    /// Null ids are skipped, so it yields zero, one or two ids.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
        if (this.EntityId != null)
        {
            yield return this.EntityId;
        }

        if (StereoTypeId != null)
        {
            yield return StereoTypeId;
        }

    } // End of GetObservedEntityIds

} // End of class BlockAggregationLinkSimpleViewModel

} // End of namespace
