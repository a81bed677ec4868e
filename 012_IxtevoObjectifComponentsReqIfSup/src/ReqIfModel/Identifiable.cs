/*
 * Base for ReqIF elements, carrying identifier, long name, description, alternative ID and change
 * time. Merge fills this object's blank fields from an older copy and never touches Identifier.
 */
using System;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Mapping;
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public abstract class Identifiable : IReqIfMerge<Identifiable>
    {
        public string Desc { get; set; }

        public string Identifier { get; set; }

        public DateTime LastChange { get; set; }

        string _LongName;
        public string LongName
        {
            // A null long name reads as empty, so callers never get null.
            get { return _LongName ?? string.Empty; }
            set { _LongName = value; }
        }

        public AlternativeID AlternativeID { get; set; }

        public virtual void Merge(Identifiable oldData)
        {
            if(oldData == null) return;
            if(string.IsNullOrEmpty(LongName))
                LongName = oldData.LongName;

            if(string.IsNullOrEmpty(Desc))
                Desc = oldData.Desc;

            // Replaced when missing or when its Identifier is blank, even if the old alternative
            // ID is also blank.
            if(AlternativeID == null || string.IsNullOrEmpty(AlternativeID.Identifier))
                AlternativeID = oldData.AlternativeID;

            // Keeps the later of the two timestamps.
            if(LastChange < oldData.LastChange)
                LastChange = oldData.LastChange;
        }
    }
}
