/*
 * Token-collection missions, where progress advances on each narrative token event. When the goal
 * handler runs with progress exactly at the first goal on a non-Hero level, it plays a
 * transformation effect and refreshes the spawn list. It also switches the player to the alter ego
 * of the current character unless a subclass opts out. Two of the four subclasses here opt out.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Newtonsoft.Json;
using System;

public class CollectCamemberts : NarrativeTokenMission
{
    
}

public class CollectCataclysms : NarrativeTokenMission
{
    protected override bool ChangeCharacter
    {
        get
        {
            return false;
        }
    }
}

public class CollectCookies : NarrativeTokenMission
{
    
}

public class CollectLuckyCharms : NarrativeTokenMission
{
    protected override bool ChangeCharacter
    {
        get
        {
            return false;
        }
    }
}

public class NarrativeTokenMission : MissionHandler
{
    [Serializable]
    public class ExtraInfo
    {
        public string transformationVideo;
    }


    public MovieField transformationMovie;
    protected virtual bool ChangeCharacter
    {
        get
        {
            return true;
        }
    }

    protected override UnityEvent GetRelevantEvent()
    {
        return model.onCollectedNarrativeToken;
    }

    public void SetTransformationMovie()
    {
        transformationMovie.name = PersistentData.currentCharacter.ToString();
    }

    public override void OnFinishedCurrentGoal()
    {
        // The base call saves first. When progress has reached the third goal, it also starts the
        // win sequence and unhooks events, before the transformation check below.
        base.OnFinishedCurrentGoal();
        if(PersistentData.CurrentLevel.character == Characters.Hero)
        {
            return;
        }
        // Compares against the unmodified first goal. With goals of 5, 10 and 15, the
        // transformation starts only when this runs at progress 5.
        if(currentProgress == goals[0])
        {
            StartCoroutine(InitTransformationEffectCR());
            SingletonMono<MainObjRecycler>.Instance.RefreshSpawnList(true);
            return;
        }
    }

    IEnumerator InitTransformationEffectCR()
    {
        SingletonMonoPrefab<AudioManager>.Instance.PlaySound2D(model.player.CharInfo.sounds.playerTransform);
        model.player.characterTransformationParticles.SetActive(true);
        // Waits the player's transformation delay so the particles play before the quick fade.
        yield return new WaitForSeconds(model.player.characterTransformationDelay);
        view.FadeIn(0.07f, false, false, delegate
        {
            view.fader.Hide();
            print(" ========= " + ChangeCharacter);
            if(ChangeCharacter)
            {
                // Subclasses that return false here keep their character but still resume the run
                // animation and raise the finished event.
                model.controller.SetCharacter(model.AlterEgoOfCurrentCharacter);
            }

            model.player.playerControllerAnimator.Play("run");
            model.onTransformMovieFinished.Invoke();
        });
    }

    public override void DealWithExtraInfo(string aJson)
    {
        NarrativeTokenMission.ExtraInfo tInfo = JsonConvert.DeserializeObject<NarrativeTokenMission.ExtraInfo>(aJson);
        // A new MovieField replaces any inspector-assigned movie and takes its name from the JSON
        // transformationVideo value.
        this.transformationMovie = new MovieField();
        this.transformationMovie.name = tInfo.transformationVideo;
    }

    public override string Description
    {
        get
        {
            return Loc.Get("MISSION_DESCR_COLLECTTOKEN", goals[2], Loc.Get("TOKEN_" + PersistentData.selectedCharacter.ToString().ToUpper()));
        }
    }

    public override string DescriptionEncore
    {
        get
        {
            return Loc.Get("MISSION_DESCR_COLLECTTOKEN_ENCORE", GetProgressLeft(), Loc.Get("TOKEN_" + PersistentData.selectedCharacter.ToString().ToUpper())) + " " + GetSuffix();
        }
    }
}
