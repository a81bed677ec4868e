/*
 * Email receive client kinds with fixed numeric values; XmlEnum sets the text each value takes in
 * XML serialization.
 */
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations
{
    public enum EmailReceiveClientKind
    {
        [XmlEnum("None")]
        None = 0,
        [XmlEnum("Exchange")]
        Exchange = 1,
        [XmlEnum("IMAP")]
        IMAP = 2,
        [XmlEnum("POP3")]
        POP3 = 3,
    }
}
