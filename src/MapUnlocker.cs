/*
 * Marks episodes on the map as locked. Each Lock call keeps the lowest episode locked so far,
 * moves the force field to that episode's offset, and dims every renderer under the episode's map
 * area. The dimming sets a shader float through a reused property block, so shared materials are
 * left unchanged.
 */
using UnityEngine;

public class MapUnlocker : MonoBehaviour
{
    public GameObject forceField;
    public Transform[] mapAreas;
    public float lockedColorIntensity = 0.1f;
    public float mapAreaLength = 4643f;

    private int lowestLockedEpisode = 99;
    private Renderer[] renderers;
    private MaterialPropertyBlock _propBlock;

    /// <summary>
    /// Locks episode renderers for specified episode
    /// </summary>
    /// <param name="episode">Episode.</param>
    public void Lock(int episode)
    {
        // The field only moves down to lower episodes; locking a higher episode later does not
        // move it back.
        if (episode < lowestLockedEpisode)
        {
            lowestLockedEpisode = episode;
        }

        if (_propBlock == null)
        {
            _propBlock = new MaterialPropertyBlock();
        }

        // The offset is one area length per episode before the lowest locked one: episode 3 with
        // length 4643 puts the field at y 9286.
        forceField.transform.localPosition = new Vector3(0, mapAreaLength * (lowestLockedEpisode - 1));
        renderers = mapAreas[episode].GetComponentsInChildren<Renderer>();

        for (int j = 0; j < renderers.Length; j++)
        {
            // The renderer's current block is read first so that its other per-renderer values are
            // kept when the intensity is set.
            renderers[j].GetPropertyBlock(_propBlock);
            _propBlock.SetFloat("_ColorIntensity", lockedColorIntensity);
            renderers[j].SetPropertyBlock(_propBlock);
        }
    }

   void Awake()
    {
        _propBlock = new MaterialPropertyBlock();
    }
}
