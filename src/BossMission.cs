/*
 * Runs a boss stage. Progress advances on each boss-damage event when bossCanDie is set, and
 * otherwise once per second tick. When progress reaches the third goal, the stage triggers the
 * boss collision, disables the player's character collider, marks itself complete and unhooks
 * events. Unlike the base class, this override shows no win screen itself; OnBossDied times the
 * HUD hide, the player win and the fade to the win menu.
 */
using UnityEngine;
using UnityEngine.Events;

public class BossMission : MissionHandler
{
    public bool bossCanDie;
    public MovieField movieBossCapture;
    public Bosses.BossCharacter bossChar;
    [SerializeField]
    public BossStageType stageType;

    public override string Description
    {
        get
        {
            return null;
        }
    }

    public override string DescriptionEncore
    {
        get
        {
            string levelName = string.Empty;
            string bossName = Loc.Get("EPISODE_TITLE_0" + (Episode.Number - 1));
            // Multiples of 5 that are not multiples of 10, such as 15, get the confront text.
            // Multiples of 10, including 0, get the defeat text. Any other index, such as 7,
            // returns an empty string.
            if(levelIndex % 5 == 0 && levelIndex % 10 != 0)
            {
                levelName = Loc.Get("CONFRONT") + " " + bossName;
            }
            else if (levelIndex % 10 == 0)
            {
                levelName = Loc.Get("DEFEAT") + " " + bossName;
            }
            return levelName;
        }
    }

    public override int StarsAcquired
    {
        get
        {
            // Stars are all or nothing: 3 once progress reaches the unmodified third goal,
            // otherwise 0.
            if (currentProgress >= goals[2])
            {
                return 3;
            }

            return 0;
        }
    }

    public override void OnBossDied(BossBehaviour aBoss)
    {
        Timer.CreateAndStartTimer(0.75f, delegate
        {
            view.ShowGameHud(false);
            model.ShowPlayerWin();
        });

        // This timer runs alongside the 0.75 s one, so the boss's own delay decides whether the
        // win menu fade comes before or after the HUD is hidden.
        Timer.CreateAndStartTimer(aBoss.bossMovieDelayAfterDeath, delegate
        {
            view.FadeIn(0.6f, true, false, delegate
            {
                view.ShowWinMenu();
            });
        });
    }

    public override void OnFinishedCurrentGoal()
    {
        SaveManager.Instance.SaveLocally();

        if (currentProgress < goals[2])
        {
            return;
        }
        
        model.bossBehaviour.CollideWith(null);
        model.controller.characterCollider.enabled = false;
        isComplete = true;
        UnhookEvents();
        SaveManager.Instance.SaveLocally();
    }

    protected override UnityEvent GetRelevantEvent()
    {
        if (bossCanDie)
        {
            return model.onBossTakenDamage;
        }
        return model.onTickSecond;
    }
}
