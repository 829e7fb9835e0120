/// <summary>
/// The numeric values index BossBehaviour.bossParameters.
/// </summary>
public enum BossStageType
{
    FirstFight = 0,
    FinalFight = 1
}
