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

        // The int Random.Range leaves the top out, so the index stays below the array length.
        snsButtons[Random.Range(0, snsButtons.Length)].SetActive(true);
    }
}
