/*
 * Two style sheet kinds, paragraph-level and character-level; Paragraph has the default value 0.
 */
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.StyledFlowDocument
{
    public enum StyleSheetType
    {
        Paragraph,
        Character
    }
}
