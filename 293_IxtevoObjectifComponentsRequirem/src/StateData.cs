/*
 * Holds one state's id, display name and position. Instances compare by position alone, so a list
 * of them can be sorted with the default comparer.
 */
using System;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    public class StateData : IComparable
    {
        private EntityId _stateId = null;
        private String _stateName = null;
        private Int64 _statePosition = 0;
        public EntityId StateId
        {
            get { return _stateId; }
            set { _stateId = value; }
        }
        public String StateName
        {
            get { return _stateName; }
            set { _stateName = value; }
        }

        public Int64 StatePosition
        {
            get { return _statePosition; }
            set { _statePosition = value; }
        }

        public StateData(EntityId stateId, String stateName, Int64 statePosition)
        {
            this.StateId = stateId;
            this.StateName = stateName;
            this.StatePosition = statePosition;
        }

        public override string ToString()
        {
            // This returns the name as it is stored, so it can be null.
            return StateName;
        }

        #region IComparable Members

        public int CompareTo(object obj)
        {
            return CompareStateDatas(this, obj);
        }

        #endregion

        /// <summary>
        /// Null values sort before everything else, and two nulls are equal. An object that is not
        /// a StateData counts as position 0. For example, positions 3 and 7 give -1, and a state at
        /// position 5 compared with a plain string gives 1.
        /// </summary>
        public static int CompareStateDatas(Object x, Object y)
        {
            if (x == null && y == null) return (0);
            if (x == null) return (-1);
            if (y == null) return (1);

            Int64 xDotSortIndex = 0;
            Int64 yDotSortIndex = 0;

            if (x is StateData) xDotSortIndex = ((StateData)x).StatePosition;
            if (y is StateData) yDotSortIndex = ((StateData)y).StatePosition;

            return xDotSortIndex.CompareTo(yDotSortIndex);
        }
    }
}
