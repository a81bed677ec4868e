/*
 * Pairs the element a forms query runs against with an edit-mode flag; the element is stored
 * unchecked and may be null.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.DataObjects
{
    public class FormsQueryContextInfo
    {
        public FormsQueryContextInfo(IElement element, bool isEditContext)
        {
            ContextElement = element;
            IsEditContext = isEditContext;
        }

        public IElement ContextElement { get; private set; }

        public bool IsEditContext { get; private set; }
    }
}
