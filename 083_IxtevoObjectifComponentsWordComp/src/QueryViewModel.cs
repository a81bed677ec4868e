using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels
{
    /// <summary>
    /// Plain data record for one selectable query; QueryTabViewModel matches Id against its QueryId
    /// and checks StereoTypeName for "QueryInstance".
    /// </summary>
    public class QueryViewModel
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public List<string> Columns { get; set; }

        public string StereoTypeName { get; set; }

        public EntityId StereoTypeId { get; set; }
    }
}
