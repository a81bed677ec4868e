/*
 * Declares a conversion between a byte array and its string form; the Base64 class implements this
 * contract but throws NotSupportedException from both Encode and Decode.
 */
using System;


namespace Ixtevo.Objectif.Components.UtilsComponent.MTUTIL
{
    public interface IBase64
    {
        string Encode(ref byte[] pi_bData);
        byte[] Decode(string pi_sData);
    }

    public class Base64 : IBase64
    {
        public string Encode(ref byte[] pi_bData)
        {
            throw new NotSupportedException();
        }

        public byte[] Decode(string pi_sData)
        {
            throw new NotSupportedException();
        }
    }
}
