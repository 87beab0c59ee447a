/*
 * Keeps the player's current stage in a lazily created singleton stored in PlayerPrefs under the
 * key GameStage, and derives difficulty numbers from it. Setting Stage writes the whole instance
 * back at once; the static getters read the stage through Instance.
 */
using UnityEngine;

[System.Serializable]
public class GameStage
{

    private static int maxStage = 23;
    public static GameStage instance;
    public int stage = 1;

    public static GameStage Instance
    {
        get
        {
            if (instance == null)
            {
                instance = DataSave.LoadToPlayerPrefs<GameStage>("GameStage");
            }

            if (instance == null)
            {
                instance = new GameStage();
            }

            return instance;
        }
    }

    public int Stage
    {
        get { return stage; }
        set { stage = value; DataSave.SaveToPlayerPrefs<GameStage>(instance, "GameStage"); }
    }

    public static int MaxStage { get { return maxStage; } }

    /// <summary>
    /// Speed rises by 0.002 per stage from 0.3, so stage 50 gives 0.4. SpeedControl caps the
    /// default at 0.7, which is reached at stage 200.
    /// </summary>
    public static float GetStageSpeed()
    {
        float stageConstant = 0.3f;
        float targetSpeed = Instance.stage / 500f;

        return stageConstant + targetSpeed;
    }

    public static int GetColorIndex()
    {

        // Cycles through 23 color slots: stage 1 gives slot 0, stage 23 gives slot 22 and stage 24
        // wraps to 0.
        return (Instance.stage - 1) % MaxStage;
    }

    public static int GetMaxObstacleCount()
    {
        // Stage 10 gives 9 + 11 = 20. The cap of 50 takes effect from stage 38, where 9 + 41 = 50.
        int maxObstacle = 9 + (int)(Instance.stage * 1.1f);

        if (maxObstacle > 50)
        {
            maxObstacle = 50;
        }

        return maxObstacle;
    }

    public static int GetHarfObstacleAppearPercentage()
    {
        // Never below 50; the stage only counts once stage * 1.3 reaches 50.
        return (int)(Instance.stage * 1.3f) < 50 ? 50 : (int)(Instance.stage * 1.3f);
    }


    public static int GetNormalObstacleAppearPercentage()
    {
        // Falls by 2 per stage with no floor: it is 0 at stage 50 and negative beyond.
        return 100 - Instance.stage * 2;
    }

    public static int GetNothingObstaclePercentage()
    {
        // Stage 10 gives 25 - 2 = 23; the value never drops below 20.
        int nothingPercenrage = 25 - (int)(Instance.stage * 0.2f);

        if (nothingPercenrage < 20)
        {
            nothingPercenrage = 20;
        }

        return nothingPercenrage;
    }

    public static int GetWallAppearPercenrage()
    {
        // Grows by about 1.3 per stage from 10 and is capped at 50.
        return (int)(Instance.stage * 2.3f) - instance.stage + 10 > 50 ? 50 : (int)(Instance.stage * 2.3f) - instance.stage + 10;
    }
}
