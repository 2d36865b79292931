// Stand-in for the Megacool GIF recording and sharing SDK: counts the frames while recording,
// and Share prints the last clip's length.
using UnityEngine;

public class MegacoolHighscore : MonoBehaviourSingleton<MegacoolHighscore>
{
    bool ready;
    bool recording;
    /// <summary>
    /// Frames of the clip being recorded, or of the last one; read by MegacoolGifPreview.
    /// </summary>
    internal int frames;

    void Update()
    {
        if (recording)
            frames++;
    }

    public void Setup()
    {
        Debug.Log("Megacool Setup");
        ready = true;
    }

    public bool IsReady()
    {
        return ready;
    }

    public void StartRecording()
    {
        Debug.Log("Megacool StartRecording");
        recording = true;
        frames = 0;
    }

    public void StopRecording()
    {
        Debug.Log("Megacool StopRecording: " + frames + " frames");
        recording = false;
    }

    public void Share()
    {
        Debug.Log("Megacool Share: GIF of " + frames + " frames");
    }
}
