/*
 * Turns the snake's head from horizontal drags, by mouse on PC or by the first touch otherwise,
 * rotating the head Rigidbody each physics step about its own up axis. On PC, pointer down and up
 * bracket a mouse drag. Before play, a release or enough accumulated drag calls StartGame with 1,
 * 2 or 3. CanLeftRotate and CanRightRotate block rotation in one direction, and each applied
 * rotation is followed by snakeSideTrigger.SET(). On the game's reset event, Resetting clears the
 * drag state and unblocks both directions.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PillarRotation : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    GameControl gameControl;

    [SerializeField]
    UIControl uIControl;

    [SerializeField]
    private bool isPC = true;

    [SerializeField]
    private float rotatePower = 30;

    [SerializeField]
    private Rigidbody headRigidbody;

    [SerializeField]
    SnakeMoveNode head;

    [SerializeField]
    private SnakeSideTrigger snakeSideTrigger;

    private Touch firstTouch;
    /// <summary>
    /// Horizontal drag in pixels for the current step, worked out as previous x minus current x.
    /// </summary>
    private float minusX;
    private float maxDragPerStep = 16;
    private Vector2 beforeMouseVector = Vector2.zero;


    /// <summary>
    /// True only between a PC pointer down and pointer up; the mouse path ignores a held button
    /// otherwise.
    /// </summary>
    private bool isRrotating;

    private bool canRightRotate = true;
    public bool CanRightRotate
    {
        set
        {
            this.canRightRotate = value;
        }
    }

    private bool canLeftRotate = true;
    public bool CanLeftRotate
    {
        set
        {
            this.canLeftRotate = value;
        }
    }

    private Quaternion quaternionTemp = Quaternion.identity;

    /// <summary>
    /// Signed drag summed while the game is not yet playing; cleared on pointer up.
    /// </summary>
    float roatateStack;

    private void Awake()
    {
        GameControl.ResetEvent += Resetting;
    }

    public void Resetting()
    {
        minusX = 0;
        canLeftRotate = true;
        canRightRotate = true;
        beforeMouseVector = Vector3.zero;
    }

    /// <summary>
    /// Uses the same angle formula as the drag rotation, but with a fixed 350 where the drag uses
    /// rotatePower.
    /// </summary>
    public static Quaternion GetMoveQ(float y)
    {
        return Quaternion.AngleAxis((y / 10) * 350f * Time.deltaTime, Vector3.up);
    }

    public void FixedUpdate()
    {
        // No rotation while the result screen is shown.
        if (uIControl.NowUIType == E_UIType.ResultUI)
        {
            return;
        }

        if (isPC)
        {
            if (Input.GetMouseButton(0) && isRrotating == true)
            {
                // Example: previous x 500 and current x 480 give minusX 20, which the clamp below
                // cuts to 16.
                minusX = beforeMouseVector.x - Input.mousePosition.x;

                // For a blocked direction, the reference point still moves to the cursor, so the
                // blocked distance is not applied later once that direction opens.
                if (minusX < 0 && !canRightRotate)
                {
                    beforeMouseVector = Input.mousePosition;
                    quaternionTemp = Quaternion.identity;
                    return;
                }
                else if (minusX > 0 && !canLeftRotate)
                {
                    beforeMouseVector = Input.mousePosition;
                    quaternionTemp = Quaternion.identity;
                    return;
                }

                // Clamps to plus or minus maxDragPerStep, so at most 16 pixels count per step.
                if (minusX > maxDragPerStep)
                {
                    minusX = maxDragPerStep;
                }
                else if (minusX < -maxDragPerStep)
                {
                    minusX = -maxDragPerStep;
                }

                // Checked every step of a drag before play: a running sum above 2 calls
                // StartGame(3), and one below -2 calls StartGame(2).
                if(!GameControl.IsPlaying)
                {
                    roatateStack += minusX;
                    if(roatateStack > 2)
                    {
                        gameControl.StartGame(3);
                    }
                    else if(roatateStack < -2)
                    {
                        gameControl.StartGame(2);
                    }

                }

                // Degrees = minusX / 10 × rotatePower × deltaTime; with minusX 16, rotatePower 30
                // and a 0.02 s step, that is 1.6 × 30 × 0.02 = 0.96 degrees.
                quaternionTemp = Quaternion.AngleAxis((minusX / 10) * rotatePower * Time.deltaTime, Vector3.up);
                headRigidbody.MoveRotation(headRigidbody.gameObject.transform.rotation * quaternionTemp);
                snakeSideTrigger.SET();

                beforeMouseVector = Input.mousePosition;
            }
        }
        else
        {
            firstTouch = GetFirstTouch();
            // Began only records the start point; rotation happens on later Moved frames.
            if (firstTouch.phase == TouchPhase.Began)
            {
                beforeMouseVector = firstTouch.position;
            }

            else if (firstTouch.phase == TouchPhase.Moved)
            {
                // Touch uses the per-frame delta, negated to the mouse path's sign (positive is
                // left), and unlike the mouse path is not clamped to maxDragPerStep.
                minusX = -firstTouch.deltaPosition.x;

                if (minusX < 0 && !canRightRotate)
                {
                    beforeMouseVector = Input.mousePosition;
                    quaternionTemp = Quaternion.identity;
                    return;
                }
                else if (minusX > 0 && !canLeftRotate)
                {
                    beforeMouseVector = Input.mousePosition;
                    quaternionTemp = Quaternion.identity;
                    return;
                }

                quaternionTemp = Quaternion.AngleAxis((minusX / 10) * rotatePower * Time.deltaTime, Vector3.up);
                snakeSideTrigger.SET();
                headRigidbody.MoveRotation(headRigidbody.gameObject.transform.rotation * quaternionTemp);
                snakeSideTrigger.SET();

                beforeMouseVector = Input.mousePosition;
            }
        }
    }

    /// <summary>
    /// Returns the touch with fingerId 0, or a default Touch when there is none. That default has
    /// phase Began, the zero value, so with no finger down FixedUpdate just records its zero
    /// position.
    /// </summary>
    public Touch GetFirstTouch()
    {
        foreach (Touch t in Input.touches)
        {
            if (t.fingerId == 0)
            {
                return t;
            }
        }

        return new Touch();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Only the PC path uses pointer events; touch input is polled in FixedUpdate.
        if(isRrotating == false && isPC)
        {
            beforeMouseVector = Input.mousePosition;
            isRrotating = true;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (isRrotating == true && isPC)
        {
            isRrotating = false;

            // A release while not playing starts the game with 1, for example after a tap whose
            // drag never passed ±2.
            if (!GameControl.IsPlaying)
            {
               gameControl.StartGame(1);
            }

            // Clearing the sum makes each new drag start counting from zero.
            roatateStack = 0;
        }
    }
}
