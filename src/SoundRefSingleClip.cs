/*
 * A sound reference that always returns the one clip set on its public field.
 */
using UnityEngine;
public class SoundRefSingleClip : SoundReference
{
    #region Fields
    public AudioClip theClip;
    #endregion

    #region Properties
    public override AudioClip clip {get{return theClip;} }
    #endregion
}
