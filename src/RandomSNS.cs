using UnityEngine;

public class RandomSNS : MonoBehaviour
{
    [SerializeField] private GameObject[] snsButtons;

    private void OnEnable()
    {
        SetSNSButton();
    }

    /// <summary>
    /// Hides every button and then shows one chosen at random.
    /// </summary>
    public void SetSNSButton()
    {
        for (int i = 0; i < snsButtons.Length; i++)
            snsButtons[i].SetActive(false);

        // Assumes GetRandomCount returns an index below the array length.
        snsButtons[(int)GetRandom.GetRandomCount(0, snsButtons.Length)].SetActive(true);
    }
}
