// Stand-in for the Megacool SDK's GIF preview component: it shows the last recorded clip, so it
// reports that clip's frame count.
using UnityEngine;

public class MegacoolGifPreview : MonoBehaviour
{
    int frames;

    public void StartPreview(string recordingIdentifier = null)
    {
        frames = MonoBehaviourSingleton<MegacoolHighscore>.instance.frames;
        Debug.Log("Megacool preview: " + frames + " frames");
    }

    public int GetNumberOfFrames()
    {
        return frames;
    }
}
