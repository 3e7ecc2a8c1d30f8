/*
 * Exercises the BlockCompress component: it is built on an inactive object, given a 64x32 texture,
 * then activated, and its private state is read through reflection after frames run. One case
 * checks a working setup, one an unsupported render format, and one a missing texture.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class BlockCompressTests : EngineTest
{
    /// <summary>
    /// Reads a non-public instance field by name. A misspelled or renamed field makes GetField
    /// return null, so GetValue throws and the test fails at once.
    /// </summary>
    static object Field(BlockCompress component, string name) =>
        typeof(BlockCompress).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(component);

    static BlockCompress Enable()
    {
        var gameObject = new GameObject("BlockCompress");
        // The object is inactive while the component is added, so lena is assigned before
        // activation runs the component's startup.
        gameObject.SetActive(false);
        var component = gameObject.AddComponent<BlockCompress>();
        component.lena = new Texture2D(64, 32, TextureFormat.ARGB32, false, false);
        gameObject.SetActive(true);
        return component;
    }

    [Fact]
    public void FramesMakeDestTex2AsDxt5AndCarryOutBothRegionCopies()
    {
        var component = Enable();
        // Set to true beforehand, so the later assertion shows the frames leave it as they found
        // it.
        GL.sRGBWrite = true;

        for (int frame = 0; frame < 3; frame++) Engine.Frame(1f / 60f);

        Assert.True(GL.sRGBWrite);

        Assert.Equal(TextureFormat.DXT5, ((Texture2D)Field(component, "destTex2")).format);
        Assert.True(((GPU.CopyRegionRequest)Field(component, "copyRequestDest")).Succeeded);
        Assert.True(((GPU.CopyRegionRequest)Field(component, "copyRequestDest2")).Succeeded);
        Assert.Contains("GUI.Label (x:64.00, y:64.00, width:64.00, height:32.00) destTex2.DXT5", Output.ToString());
        Assert.DoesNotContain("FAILED", Output.ToString());
    }

    [Fact]
    public void WithoutArgbFloatTheComponentLogsAnErrorDisablesItselfAndMakesNoTextures()
    {
        SystemInfo.UnsupportedRenderTextureFormats.Add(RenderTextureFormat.ARGBFloat);

        var component = Enable();

        Assert.False(component.enabled);
        Assert.Contains("Error: Test format ARGBFloat is not supported", Output.ToString());
        Assert.Null(Field(component, "sourceTex"));
        Assert.Null(Field(component, "destTex"));
        Assert.Null(Field(component, "nativeDestTex2Request"));
    }

    [Fact]
    public void WithoutATextureEnablingSetsNothingUpAndFramesDrawNothing()
    {
        // Added straight to an active object with no lena assigned, so startup runs without a
        // texture.
        var component = new GameObject("BlockCompress").AddComponent<BlockCompress>();

        Engine.Frame(1f / 60f);

        Assert.True(component.enabled);
        Assert.Null(Field(component, "sourceTex"));
        Assert.DoesNotContain("GUI.", Output.ToString());
    }
}
