/*
 * Captures screenshots from keypad keys during play: a plain screen capture, a render of the main
 * camera saved as PNG, or one image per listed layer. Renders go through a temporary RenderTexture
 * and come back as Texture2D objects that callers destroy after writing, and counter keeps the
 * file names distinct.
 */
using UnityEngine;
using System.IO;

public class ScreenshotTaker : MonoBehaviour {

    public int counter = 0;

    public string[] layers = { "Environment", "Player", "Obstacle" };
    public string nameOfScreenShot = "screen";

    static public Texture2D SaveScreenshotToFile(string fileName)
    {
        var screenTexture = Screenshot();

        byte[] bytes = screenTexture.EncodeToPNG();
        File.WriteAllBytes(fileName, bytes);

        return screenTexture;
    }

    static public Texture2D TakeScreenShot()
    {
        return Screenshot();
    }

    /// <summary>
    /// Points Camera.main at a temporary RenderTexture, renders once and copies the active target
    /// into a readable texture; the camera target and the active texture are then reset so normal
    /// rendering resumes.
    /// </summary>
    private static Texture2D Screenshot() {
        Camera camera = Camera.main;

        // setup temp camera buffer
        int width = camera.pixelWidth;
        int height = camera.pixelHeight;
        RenderTexture rt = new RenderTexture(width, height, 32);
        camera.targetTexture = rt;
        Texture2D screenTexture = new Texture2D(width, height, TextureFormat.ARGB32, false);
        camera.Render(); // Render picture to Buffer
        RenderTexture.active = rt; // Save it to make the RenderTexture 'active'
        screenTexture.ReadPixels(new Rect(0, 0, width, height), 0, 0); // Screen is Temp Tex
        screenTexture.Apply();

        // remove buffer from camera
        camera.targetTexture = null;
        RenderTexture.active = null; // added to avoid errors
        Destroy(rt);

        return screenTexture;
    }

    void TakeLayeredScreenshot() {
        Camera camera = Camera.main;

        // you can change camera and culling mask if needed

        int mask = camera.cullingMask;
        CameraClearFlags clearFlags = camera.clearFlags;

        // The texture is destroyed right after saving, since only the file is kept.
        Destroy(SaveScreenshotToFile(nameOfScreenShot + "_" + counter + "_" + "All.png"));
        camera.clearFlags = CameraClearFlags.Depth;

        for (int i = 0; i < layers.Length; i++) {
            string layer = layers[i];
            // Keeps one layer per image; for example, layer 8 gives mask 1 << 8 = 256.
            camera.cullingMask = 1 << LayerMask.NameToLayer(layer); // bits shifting
            Destroy(SaveScreenshotToFile(nameOfScreenShot + "_" + counter + "_" + layer + ".png"));
        }

        // Restores the mask and the original clear flags.
        camera.cullingMask = mask;
        camera.clearFlags = clearFlags;
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.KeypadPlus)) {
            // ScreenCapture writes the displayed frame, unlike the camera render used by the other
            // two keys.
            ScreenCapture.CaptureScreenshot(nameOfScreenShot + "_" + counter + ".png");
            counter++;
        }

        if (Input.GetKeyDown(KeyCode.KeypadEnter)) {
            Destroy(SaveScreenshotToFile(nameOfScreenShot + "_" + counter + ".png"));
            counter++;
        }

        if (Input.GetKeyDown(KeyCode.KeypadMinus)) {
            TakeLayeredScreenshot();
            counter++;
        }
    }
}
