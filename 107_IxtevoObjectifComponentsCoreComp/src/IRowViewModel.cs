namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// Versucht, dass die ObjectList mit verschiedenen View Modelen gefüllt werden kann, 
    /// die nur IRowViewModels sind.
    /// </summary>
    public interface IRowViewModel
    {
        /// <summary>
        /// Liefert den Inhalt einer Zelle sofern vorhanden. Falls eine Konvertierung der Werte für die Anzeige nötig ist,
        /// muss dies im ViewModel erfolgen (Bsp. RiaViewData.DevExpress-Klasse im RiaRestClient).
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        object this[string index] { get; }
    }
}
