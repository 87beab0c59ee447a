/*
 * Keeps the head from turning into walls and steers it around objects tagged BallRight or
 * BallLeft. Each physics step first applies a yaw turn from the flags, then SET casts short rays
 * sideways to tell PillarRotation which ways it may rotate and upward to renew the flags.
 * OnTriggerStay can set the flags between steps.
 */
using UnityEngine;

public class SnakeSideTrigger : MonoBehaviour
{
    [SerializeField] private PillarRotation pillarRotation =  null;
    [SerializeField] private Rigidbody headRigidbody = null;
    private RaycastHit raycastHit;
    private RaycastHit rightCast;
    private RaycastHit leftCast;

    private bool rightWallUp = false;
    private bool leftWallUp = false;

    private void FixedUpdate()
    {
        // SET and OnTriggerStay always set the two flags as an exclusive pair, so at most one turn
        // of 2.7 degrees happens per step, about 135 degrees a second at Unity's default 50 Hz
        // fixed step.
        if(leftWallUp)
        {
            headRigidbody.velocity = Vector3.zero;
            headRigidbody.transform.rotation = headRigidbody.transform.rotation * Quaternion.AngleAxis(2.7f, Vector3.up);
            headRigidbody.velocity = Vector3.zero;
        }

        if(rightWallUp)
        {
            headRigidbody.velocity = Vector3.zero;
            headRigidbody.transform.rotation = headRigidbody.transform.rotation * Quaternion.AngleAxis(-2.7f, Vector3.up);
            headRigidbody.velocity = Vector3.zero;
        }

        // The flags are read before SET renews them, so an overlap found in OnTriggerStay after the
        // last step still turns the head.
        SET();
    }

    /// <summary>
    /// Writes both permissions directly; the next FixedUpdate's SET replaces them from the
    /// raycasts.
    /// </summary>
    public void SetCanRotate(bool _right, bool _left)
    {
        pillarRotation.CanRightRotate = _right;
        pillarRotation.CanLeftRotate = _left;
    }

    public void SET()
    {
        // The ray starts half a unit to the right and runs 2 units leftward, reaching about 1.5
        // past the centre. No hit, or a hit not tagged Wall, allows the left rotation.
        if (Physics.Raycast(transform.position + gameObject.transform.right * 0.5f, -gameObject.transform.right, out leftCast, 2f))
        {
            if (leftCast.collider.CompareTag("Wall"))
            {
                pillarRotation.CanLeftRotate = false;
            }
            else
            {
                pillarRotation.CanLeftRotate = true;
            }
        }
        else
        {
            pillarRotation.CanLeftRotate = true;
        }

        if (Physics.Raycast(transform.position - gameObject.transform.right * 0.5f, gameObject.transform.right, out rightCast, 2f))
        {
            if (rightCast.collider.CompareTag("Wall"))
            {
                pillarRotation.CanRightRotate = false;
            }
            else
            {
                pillarRotation.CanRightRotate = true;
            }
        }
        else
        {
            pillarRotation.CanRightRotate = true;
        }

        // Only the nearest collider within 0.8 above counts. An untagged hit clears both flags,
        // just as no hit does.
        if (Physics.Raycast(transform.position, gameObject.transform.up, out raycastHit, 0.8f))
        {
            rightWallUp = raycastHit.collider.CompareTag("BallRight");
            leftWallUp = raycastHit.collider.CompareTag("BallLeft");
        }
        else
        {
            rightWallUp = false;
            leftWallUp = false;
        }

    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("BallRight"))
        {
            rightWallUp = true;
            leftWallUp = false;
        }
        else if (other.CompareTag("BallLeft"))
        {
            rightWallUp = false;
            leftWallUp = true;
        }
    }

}
