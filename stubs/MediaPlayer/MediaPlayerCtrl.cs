// Stand-in for Easy Movie Texture's video player (MediaPlayerCtrl): a plain stand-in that follows Load, Play, Stop and UnLoad and reports the end of a clip a few seconds after it starts; nothing is decoded or drawn.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public delegate void VideoEnd();

    public string m_strFileName;
    public VideoEnd OnEnd;
    public float volume = 1f;
    /// <summary>Seconds a clip plays before it ends.</summary>
    public float clipSeconds = 3f;
    public bool isLoaded;
    public bool isPlaying;
    int playId;

    /// <summary>Loads a clip and plays it.</summary>
    public void Load(string fileName)
    {
        m_strFileName = fileName;
        isLoaded = true;
        Debug.Log("MediaPlayerCtrl: load " + fileName);
        Play();
    }

    public void Play()
    {
        if (!isLoaded || isPlaying) return;
        isPlaying = true;
        int id = ++playId;
        UnityEngine.StandIn.Engine.Later(() => End(id), clipSeconds);
    }

    void End(int id)
    {
        if (!this || id != playId || !isPlaying) return;
        isPlaying = false;
        Debug.Log("MediaPlayerCtrl: end of " + m_strFileName);
        if (OnEnd != null) OnEnd();
    }

    public void Stop()
    {
        isPlaying = false;
        playId++;
    }

    public void UnLoad()
    {
        Stop();
        isLoaded = false;
    }

    public void SetVolume(float value) { volume = value; }
}
