/*
 * An abstract clip source that converts implicitly to AudioClip, so SoundReference values pass
 * straight to AudioClip parameters. The multiple-clip variant returns a random one of its clips on
 * each read.
 */
using UnityEngine;
public abstract class SoundReference : MonoBehaviour
{
    #region Properties
    public abstract AudioClip clip { get; }
    #endregion
    #region Operators
    public static implicit operator AudioClip(SoundReference aSoundRef)
    {
        return aSoundRef.clip;
    }
    #endregion
}
public class SoundRefMultipleClips : SoundReference
{
    #region Fields
    [SerializeField]
    AudioClip[] clips;
    #endregion

    #region Properties
    public override AudioClip clip { get { return clips[UnityEngine.Random.Range(0,clips.Length)]; } }

    #endregion
}
