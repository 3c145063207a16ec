// Draws the finished scene with a gamma curve, then brightness, then a saturation blend
// towards grey.
float Gamma;
float Brightness;
float Saturation;

sampler TextureSampler : register(s0);

float4 PS_GammaCorrect(float4 color : COLOR0, float2 texCoord : TEXCOORD0) : COLOR0
{
    float4 scene = tex2D(TextureSampler, texCoord) * color;
    float3 rgb = pow(abs(scene.rgb), 1.0f / Gamma) * Brightness;
    float grey = dot(rgb, float3(0.299f, 0.587f, 0.114f));
    return float4(lerp(float3(grey, grey, grey), rgb, Saturation), scene.a);
}

technique GammaCorrect
{
    pass
    {
        PixelShader = compile ps_2_0 PS_GammaCorrect();
    }
}
