/*
 * Keeps a serialized array of RectTransforms assigned in the Inspector.
 */
using UnityEngine;

public class IphoneX : MonoBehaviour
{
    [SerializeField] private RectTransform[] rectTransArray;

    private void Awake()
    {
    }
}
