/*
 * Holds six values describing a reference: a name, assembly, include and model paths, a Guid and
 * IncludePath_3_5. They are mirrored to and from a ReferenceInfoData, and each setter fires a
 * change notice only when the new value differs from the stored one. The class has no child
 * models, so GetChildren and AddChild are left to the base class.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// View model of a ReferenceInfoData: its values, copied from and to the view data, with a change
    /// notice for each property that changes.
    /// </summary>
    [ViewModel(typeof(ReferenceInfoData))]
    public partial class ReferenceInfoModel : ViewModel
    {

        private String _name;
        public String Name
        {
            get { return _name; }
            set
            {
                // Equals on strings compares their text, so an equal string from another source
                // fires nothing, and null replacing null also counts as equal.
                if (!Equals(_name, value))
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        private String _assemblyPath;
        public String AssemblyPath
        {
            get { return _assemblyPath; }
            set
            {
                if (!Equals(_assemblyPath, value))
                {
                    _assemblyPath = value;
                    FirePropertyChanged(nameof(AssemblyPath));
                }
            }
        }

        private String _includePath;
        public String IncludePath
        {
            get { return _includePath; }
            set
            {
                if (!Equals(_includePath, value))
                {
                    _includePath = value;
                    FirePropertyChanged(nameof(IncludePath));
                }
            }
        }

        private Guid _uuid;
        public Guid Uuid
        {
            get { return _uuid; }
            set
            {
                // Guid compares by value, so a copy of the same identifier raises no notice.
                if (!Equals(_uuid, value))
                {
                    _uuid = value;
                    FirePropertyChanged(nameof(Uuid));
                }
            }
        }

        private String _modelPath;
        public String ModelPath
        {
            get { return _modelPath; }
            set
            {
                if (!Equals(_modelPath, value))
                {
                    _modelPath = value;
                    FirePropertyChanged(nameof(ModelPath));
                }
            }
        }

        private String _includePath_3_5;
        public String IncludePath_3_5
        {
            get { return _includePath_3_5; }
            set
            {
                // Same pattern as the other properties: a change notice fires only for a different
                // string.
                if (!Equals(_includePath_3_5, value))
                {
                    _includePath_3_5 = value;
                    FirePropertyChanged(nameof(IncludePath_3_5));
                }
            }
        }

        /// <summary>
        /// Every assignment goes through its setter, so reloading unchanged data raises no notices.
        /// Example: if only ModelPath differs, exactly one notice fires, for ModelPath.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ReferenceInfoData)viewData;
            Name = data.Name;
            AssemblyPath = data.AssemblyPath;
            IncludePath = data.IncludePath;
            Uuid = data.Uuid;
            ModelPath = data.ModelPath;
            IncludePath_3_5 = data.IncludePath_3_5;
        }

        /// <summary>
        /// Writes all six values straight into the data, nulls included. No change notices fire on
        /// this path.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ReferenceInfoData)viewData;
            data.Name = Name;
            data.AssemblyPath = AssemblyPath;
            data.IncludePath = IncludePath;
            data.Uuid = Uuid;
            data.ModelPath = ModelPath;
            data.IncludePath_3_5 = IncludePath_3_5;
        }
    }
}
