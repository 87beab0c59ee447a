/*
 * Keeps a serializable record of which balls are owned and which one is selected. It is loaded
 * lazily from PlayerPrefs under the key "BallCollectData" and written back when the selection
 * changes or the owned list is read. Setting the selection raises ChangeChoiceBallEvent so
 * listeners can refresh.
 */
using System;

[Serializable]
public class BallCollectData
{
    public static BallCollectData instance;

    public static BallCollectData Instance
    {
        get
        {
            // A load that finds nothing falls back to a fresh default object, so Instance never
            // returns null.
            if (instance == null)
            {
                instance = DataSave.LoadToPlayerPrefs<BallCollectData>("BallCollectData");
            }

            if (instance == null)
            {
                instance = new BallCollectData();
            }

            return instance;
        }
    }

    /// <summary>
    /// Only index 1 starts as owned, which matches choiceBall's default of 1.
    /// </summary>
    public bool[] boughtData = new bool[] { false, true, false, false, false, false, false, false, false, false, false, false, false, false, false };

    public bool[] BoughtData
    {
        get
        {
            DataSave.SaveToPlayerPrefs<BallCollectData>(instance, "BallCollectData");

            return boughtData;
        }
    }

    public int choiceBall = 1;

    public int ChoiceBall
    {
        get
        {
            return choiceBall;
        }

        set
        {
            choiceBall = value;
            DataSave.SaveToPlayerPrefs<BallCollectData>(instance, "BallCollectData");
            if (ChangeChoiceBallEvent != null)
            {
                ChangeChoiceBallEvent();
            }
        }
    }

    public event Action ChangeChoiceBallEvent;

    public event Action BuyBallEvent;
}
