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

    private int count;

    public int ItemCount
    {
        get { return count; }
    }

    private void Awake()
    {
        GameControl.ResetEvent += Disappear;
    }

    private void OnEnable()
    {
        // Each appearance starts from its serialized number; a number from Appear holds for that
        // appearance only.
        Appear(itemCount);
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
        count = _count;
        countText.text = count.ToString();
    }

    public void Disappear()
    {
        gameObject.SetActive(false);
    }
}
