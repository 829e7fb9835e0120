/*
 * A sound reference that loads its clip by path through AssetManager each time the clip is read.
 */
using UnityEngine;
public class SoundRefSingleClipResource : SoundReference
{
    #region Fields
    [SerializeField]
    string clipPath;
    #endregion

    #region Properties
    public override AudioClip clip { get { return SingletonMonoPersistent<AssetManager>.Instance.Load<AudioClip>(clipPath); } }
    #endregion
}
