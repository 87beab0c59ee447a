/*
 * On touching an item trigger, grows the snake by the item's count, plays sounds and makes the
 * item disappear; both coroutines run on snakeNodes.
 */
using UnityEngine;

public class SnakeItemTrigger : MonoBehaviour
{
    [SerializeField]
    private SnakeNodes snakeNodes;

    Coroutine soundRoutine;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Item"))
        {
            SnakeNodeItem item = other.transform.parent.GetComponent<SnakeNodeItem>();

            snakeNodes.StartCoroutine(snakeNodes.AddNodeRoutine(item.ItemCount));

            // Only one add-node sound runs at a time, so a newer pickup replaces the earlier one.
            if (soundRoutine != null)
            {
                snakeNodes.StopCoroutine(soundRoutine);
            }

            soundRoutine = snakeNodes.StartCoroutine(snakeNodes.AddNodeSound(item.ItemCount));
            item.Disappear();
            SoundControl.PlaySound(E_SoundType.Get_Item);
        }
    }
}
