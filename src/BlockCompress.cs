using UnityEngine;

/// <summary>
/// A test that blits a texture through a block-compress shader into float render textures, copies
/// those regions on the GPU into compressed textures, and draws everything on screen.
/// </summary>
[ExecuteInEditMode]
public class BlockCompress : MonoBehaviour
{
    // pick a texture from textures folder in the scene

    public Texture2D lena;
    int width, height;

    // textures/renderdata for blit target

    RenderTexture sourceTex = null;
    RenderTexture sourceTex2 = null;
    Texture2D destTex = null;
    Texture2D destTex2 = null;
    GPU.CreateTextureRequest nativeDestTex2Request = null;

    // materials

    Material blockCompressMat = null;

    RenderTexture temp = null;

    // copy request when copying from render texture to texture2D

    GPU.CopyRegionRequest copyRequestDest = null;
    GPU.CopyRegionRequest copyRequestDest2 = null;

    void OnEnable()
    {
        // Both source render textures need ARGBFloat, so the component turns itself off on
        // platforms that don't support it.
        if (!SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBFloat))
        {
            Debug.LogError("Test format " + RenderTextureFormat.ARGBFloat + " is not supported on platform " + Application.platform + ".");
            enabled = false;
            return;
        }


        // Until a texture is assigned there is nothing to set up; OnGUI draws nothing for it either.
        if (lena == null)
            return;

        blockCompressMat = new Material(Shader.Find("Hidden/BlockCompress"));
        blockCompressMat.hideFlags = HideFlags.HideAndDontSave;

        width = lena.width;
        height = lena.height;

        // pick a texture and convert it to a float or half render texture go through blit and into texture2Ds
        sourceTex = new RenderTexture(width / 4, height / 4, 0, RenderTextureFormat.ARGBFloat, RenderTextureReadWrite.Linear);
        sourceTex.filterMode = FilterMode.Point;

        // RenderTexture.GetTemporary() -- using a pool would provide faster render texture switching
        sourceTex.Create();

        // quick cleanup
        Graphics.SetRenderTarget(sourceTex);
        GL.Clear(false, true, Color.black);

        // again but this time a float one.
        sourceTex2 = new RenderTexture(width / 4, height / 4, 0, RenderTextureFormat.ARGBFloat, RenderTextureReadWrite.Linear);
        sourceTex2.filterMode = FilterMode.Point;
        sourceTex2.Create();

        destTex = new Texture2D(width, height, TextureFormat.ARGB32, false, false);
        destTex.filterMode = FilterMode.Point;
        // Compressing the empty texture gives it a block format, so the region copies have a
        // matching destination.
        destTex.Compress(false);

        // The texture is created by the native plugin and completes asynchronously. destTex2 stays
        // null until a later frame picks up the result.
        nativeDestTex2Request = new GPU.CreateTextureRequest(width, height, 0, TextureFormat.DXT5, false);
    }

    void OnPreRender()
    {
        // write render textures

        if (sourceTex != null && destTex != null)
        {

            // The results are raw block data and must not be converted to sRGB when written. The
            // camera's own setting is put back for its rendering afterwards.
            bool sRGBWrite = GL.sRGBWrite;
            GL.sRGBWrite = false;
            Graphics.Blit(lena, sourceTex, blockCompressMat, 0);
            Graphics.Blit(lena, sourceTex2, blockCompressMat, 0);
            GL.sRGBWrite = sRGBWrite;
        }

        // resolve results: 

        if (nativeDestTex2Request != null && nativeDestTex2Request.Completed)
        {
            destTex2 = (nativeDestTex2Request.Succeeded) ? nativeDestTex2Request.Texture : null;
            if (nativeDestTex2Request.Failed)
                Debug.Log("nativeDestTex2Request FAILED");
            nativeDestTex2Request = null;
        }

        // resolve requests:

        if (copyRequestDest != null && copyRequestDest.Completed)
        {
            if (copyRequestDest.Failed)
                Debug.Log("copyRequestDest FAILED ");
            copyRequestDest = null;
        }
        if (copyRequestDest2 != null && copyRequestDest2.Completed)
        {
            if (copyRequestDest2.Failed)
                Debug.Log("copyRequestDest2 FAILED ");
            copyRequestDest2 = null;
        }

        // request further transfers, and when resoved, restart

        if (sourceTex != null && destTex != null && destTex2 != null)
        {
            if (copyRequestDest == null || copyRequestDest.Completed)
                copyRequestDest = new GPU.CopyRegionRequest(destTex, 0, 0, 0, sourceTex, 0, 0, 0, width / 4, height / 4);

            if (copyRequestDest2 == null || copyRequestDest2.Completed)
                copyRequestDest2 = new GPU.CopyRegionRequest(destTex2, 0, 0, 0, sourceTex2, 0, 0, 0, width / 4, height / 4);
        }

        // tell native code it can do its "render events" through IssuePluginEvent
        GL.IssuePluginEvent(RustNative.Graphics.GetRenderEventFunc(), 0);
    }

    /// <summary>
    /// Shows the source, the first source and destination pair, and the second pair in three rows,
    /// each drawn at the full source size.
    /// </summary>
    void OnGUI()
    {
        float x = 0.0f;
        float y = 0.0f;
        if (lena != null)
        {
            Rect r = new Rect(x, y, width, height);
            GUI.DrawTexture(r, lena, ScaleMode.ScaleToFit, true);
            GUI.Label(r, "lena." + lena.format);
            x += width;
        }

        x = 0.0f;
        y += height;
        if (sourceTex != null)
        {
            Rect r = new Rect(x, y, width, height);
            GUI.DrawTexture(r, sourceTex, ScaleMode.ScaleToFit, true);
            GUI.Label(r, "sourceTex." + sourceTex.format);
            x += width;
        }
        if (destTex != null)
        {
            Rect r = new Rect(x, y, width, height);
            GUI.DrawTexture(r, destTex, ScaleMode.ScaleToFit, true);
            GUI.Label(r, "destTex." + destTex.format);
            x += width;
        }

        x = 0.0f;
        y += height;
        if (sourceTex2 != null)
        {
            Rect r = new Rect(x, y, width, height);
            GUI.DrawTexture(r, sourceTex2, ScaleMode.ScaleToFit, true);
            GUI.Label(r, "sourceTex2." + sourceTex2.format);
            x += width;
        }
        if (destTex2 != null)
        {
            Rect r = new Rect(x, y, width, height);
            GUI.DrawTexture(r, destTex2, ScaleMode.ScaleToFit, false);
            GUI.Label(r, "destTex2." + destTex2.format);
            x += width;
        }
    }
}
