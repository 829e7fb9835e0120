using UnityEngine;

public class EnvironmentManager : SingletonMono<EnvironmentManager>
{
    public SkyScript skyBox;
    public TimeOfDayManager.TimeOfDay timeOfDay;
    public TrackGenerator trackGenerator;
    public EnvironmentType envrionmentType;

    protected override void OnCreation()
    {
    }

    private void Start()
    {
        // Notifies the game controller in Start so that other objects' Awake calls have already
        // run.
        SingletonMono<GameController>.Instance.OnEnvironmentLoaded(this);
    }
}
