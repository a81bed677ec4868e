/*
 * Plain holder pairing a name with a sequence of views of any type; it has no behaviour.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels {
    public class ViewGroup {
        public string Name { get; set; }
        public IEnumerable<Object> Views { get; set; }
    }
}
