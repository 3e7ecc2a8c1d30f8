Shader "Hidden/BlockCompress"
{
    Properties
    {
        _MainTex ("Texture", 2D) = "white" {}
    }
    SubShader
    {
        Cull Off ZWrite Off ZTest Always

        // Pass 0: each texel of the quarter-size target becomes the BC3 (DXT5) encoding of the
        // source's 4x4 block under it. The block's 16 bytes are written as four uints, their bits
        // kept by asfloat, so that a region copy into a DXT5 texture makes them that block.
        Pass
        {
            CGPROGRAM
            #pragma vertex vert_img
            #pragma fragment frag
            #pragma target 4.0
            #include "UnityCG.cginc"

            sampler2D _MainTex;
            float4 _MainTex_TexelSize;

            // Index of each step from the first endpoint to the second. Colour: 0 = c0, 1 = c1,
            // 2 and 3 the thirds between them. Alpha: 0 = a0, 1 = a1, 2 to 7 the sevenths between.
            static const uint colorIndex[4] = { 0, 2, 3, 1 };
            static const uint alphaIndex[8] = { 0, 2, 3, 4, 5, 6, 7, 1 };

            uint ToRGB565(float3 c)
            {
                uint3 q = (uint3)round(saturate(c) * float3(31, 63, 31));
                return (q.r << 11) | (q.g << 5) | q.b;
            }

            float3 FromRGB565(uint c)
            {
                return float3((c >> 11) & 31, (c >> 5) & 63, c & 31) / float3(31, 63, 31);
            }

            float4 frag(v2f_img i) : SV_Target
            {
                float2 origin = floor(i.pos.xy) * 4;
                float4 texels[16];
                float4 lo = 1;
                float4 hi = 0;
                for (int t = 0; t < 16; t++)
                {
                    float2 uv = (origin + float2(t % 4, t / 4) + 0.5) * _MainTex_TexelSize.xy;
                    texels[t] = tex2Dlod(_MainTex, float4(uv, 0, 0));
                    lo = min(lo, texels[t]);
                    hi = max(hi, texels[t]);
                }

                // Colour: the endpoints are the corners of the colours' box, and each texel takes
                // the step nearest to its projection on the line between them.
                uint c0 = ToRGB565(hi.rgb);
                uint c1 = ToRGB565(lo.rgb);
                float3 e0 = FromRGB565(c0);
                float3 axis = FromRGB565(c1) - e0;
                float axisSqr = dot(axis, axis);
                uint colorBits = 0;
                for (int t = 0; t < 16; t++)
                {
                    float s = axisSqr > 0 ? saturate(dot(texels[t].rgb - e0, axis) / axisSqr) : 0;
                    colorBits |= colorIndex[(uint)round(s * 3)] << (2 * t);
                }

                // Alpha: a0 = max above a1 = min gives eight levels; 3 bits a texel, texels 0 to 7
                // in the low 24 bits and 8 to 15 in the high 24.
                uint a0 = (uint)round(hi.a * 255);
                uint a1 = (uint)round(lo.a * 255);
                uint alphaBits[2] = { 0, 0 };
                for (int t = 0; t < 16; t++)
                {
                    float s = a0 > a1 ? saturate((a0 - texels[t].a * 255) / (float)(a0 - a1)) : 0;
                    alphaBits[t / 8] |= alphaIndex[(uint)round(s * 7)] << (3 * (t % 8));
                }

                uint4 block = uint4(
                    a0 | (a1 << 8) | (alphaBits[0] << 16),
                    (alphaBits[0] >> 16) | (alphaBits[1] << 8),
                    c0 | (c1 << 16),
                    colorBits);
                return asfloat(block);
            }
            ENDCG
        }
    }
}
