using UnityEngine;

/// <summary>
/// Falling item that adds its number of balls to the chain; it goes back to its pool by
/// deactivation.
/// </summary>
public class SnakeNodeItem : MonoBehaviour
{
    [SerializeField]
    private TextMesh countText;

    [SerializeField]
    private int itemCount = 1;

    [SerializeField]
    private float deadYPosition;

    public int ItemCount
    {
        get { return itemCount; }
    }

    private void Awake()
    {
        GameControl.ResetEvent += Disappear;
    }

    private void OnEnable()
    {
        // Keeps its serialized number until Appear sets one.
        countText.text = itemCount.ToString();
    }

    void FixedUpdate()
    {
        if (GameControl.IsPlaying == true)
        {
            // Falls with the rings, in units per 1/60 s.
            transform.position -= Vector3.up * SpeedControl.Speed * Time.deltaTime * 60.0f;

            if (transform.position.y < deadYPosition)
            {
                Disappear();
            }
        }
    }

    public void Appear(int _count)
    {
        itemCount = _count;
        countText.text = itemCount.ToString();
    }

    public void Disappear()
    {
        gameObject.SetActive(false);
    }
}
