using Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDomainModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Transactions;
using Ixtevo.RiaFramework.RiaTransaction.OperationMerging;
using Ixtevo.RiaFramework.RiaFilter.ViewModels;
using Ixtevo.RiaFramework.RiaLanguage.ClientLanguageService;
using Ixtevo.RiaFramework.RiaFilter.ViewDatas.FilterCriterias;
using Ixtevo.RiaFramework.RiaFilter.ViewDatas;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Services;
using Ixtevo.RiaFramework.RiaDiagram.Serialization;
using Ixtevo.RiaFramework.RiaTransaction;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Shared;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.UserInterfaceOptions;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Extensions
{
    /// <summary>
    /// Drop handling for attributes in trees; all behaviour comes from the generic base class with
    /// any ViewModel as target.
    /// </summary>
    public class TreeViewAttributeDroppable : ClassElementDroppable<AttributeViewModel,ViewModel>
    {
    }
}
