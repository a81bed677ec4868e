using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel.Helpers;
using Ixtevo.RiaFramework.RiaViewModel.Commanding;
using Ixtevo.RiaFramework.RiaViewModel.Dialogs;
using Ixtevo.RiaFramework.RiaViewModel.Validation;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels {
    /// <summary>
    /// Plain holder of a name and a list of views, typed as object, with no change notification.
    /// </summary>
    public class ViewGroup {
        public string Name { get; set; }
        public IEnumerable<Object> Views { get; set; }
    }
}
