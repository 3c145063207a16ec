// One pass of a separable Gaussian blur: weights and offsets hold up to 15 taps (radius 7);
// GaussianBlur.PerformGaussianBlur sets them for the horizontal pass, then for the vertical one.
#define KERNEL_SIZE 15

float weights[KERNEL_SIZE];
float2 offsets[KERNEL_SIZE];

texture colorMapTexture;

sampler2D colorMap = sampler_state
{
    Texture = <colorMapTexture>;
    MipFilter = Linear;
    MinFilter = Linear;
    MagFilter = Linear;
    AddressU = Clamp;
    AddressV = Clamp;
};

float4 PS_GaussianBlur(float2 texCoord : TEXCOORD0) : COLOR0
{
    float4 color = float4(0.0f, 0.0f, 0.0f, 0.0f);

    for (int i = 0; i < KERNEL_SIZE; ++i)
        color += tex2D(colorMap, texCoord + offsets[i]) * weights[i];

    return color;
}

technique GaussianBlur
{
    pass
    {
        PixelShader = compile ps_2_0 PS_GaussianBlur();
    }
}
