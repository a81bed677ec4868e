// GreyscaleEffect's pixel shader (Greyscale.ps, which the effect loads by pack URI): each pixel of the
// element's image (the Input brush, sampler register 0) as its luminance, 0.299 R + 0.587 G + 0.114 B,
// alpha kept.
//
// Compiled for ps_2_0 (fxc /T ps_2_0 /E main) it is:
//
//     ps_2_0
//     def c0, 0.299, 0.587, 0.114, 0
//     dcl t0.xy
//     dcl_2d s0
//     texld r0, t0, s0
//     dp3 r0.xyz, r0, c0
//     mov oC0, r0
//
// Greyscale.ps holds these instructions as Direct3D 9 shader tokens (little-endian 32-bit words):
//
//     FFFF0200                               ps_2_0
//     05000051 A00F0000 3E991687 3F1645A2 3DE978D5 00000000      def c0, 0.299, 0.587, 0.114, 0
//     0200001F 80000000 B0030000             dcl t0.xy
//     0200001F 90000000 A00F0800             dcl_2d s0
//     03000042 800F0000 B0E40000 A0E40800    texld r0, t0, s0
//     03000008 80070000 80E40000 A0E40000    dp3 r0.xyz, r0, c0
//     02000001 800F0800 80E40000             mov oC0, r0
//     0000FFFF                               end

sampler2D Input : register(s0);

float4 main(float2 uv : TEXCOORD) : COLOR
{
    float4 color = tex2D(Input, uv);
    color.rgb = dot(color.rgb, float3(0.299, 0.587, 0.114));
    return color;
}
