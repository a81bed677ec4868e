/*
 * Carries a named diagram's bitmap as a raw byte array together with the BitmapEncoderKind
 * recorded for those bytes. The bytes are opaque here, so the kind is what tells a reader their
 * format.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas
{
[DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/DiagramComponent/DiagramViewDatas")]
public class DiagramBitmapViewData : ViewData
{
    [DataMemberAttribute]
    public string DiagramName{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public BitmapEncoderKind BitmapType{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public byte[] BitmapByteArray{get; set;
    }
    
    
}
}
