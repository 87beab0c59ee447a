/*
 * Turns a horizontal drag on this UI element into rotation of the head rigidbody and starts the
 * game. OnPointerDown arms rotation and records the pointer. FixedUpdate then runs while not
 * playing, the mouse button is held and rotation is armed. It rotates by the clamped horizontal
 * delta and calls StartGame with 2 or 3 once the accumulated drag passes ±2. OnPointerUp disarms
 * and calls StartGame(1).
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class StartTrigger : MonoBehaviour,
    IPointerDownHandler,
    IPointerUpHandler
{
    [SerializeField] private float rotatePower = 30;
    [SerializeField] private GameControl gameControl;
    [SerializeField] private Rigidbody headRigidbody;

    
    private Touch firstTouch;

    /// <summary>
    /// Caps each step's delta at 16 pixels either way, so a fast swipe cannot spin the head far in
    /// one physics step.
    /// </summary>
    private float maxDragPerStep = 16;
    private Vector2 beforeMouseVector = Vector2.zero;
    
    private float minusX;
    private bool isRrotating;

    private float roatateStack;

    Quaternion quaternionTemp;

    private void FixedUpdate()
    {
        if(!GameControl.IsPlaying && Input.GetMouseButton(0) && isRrotating)
        {
            

            // Positive when the pointer moved left since the last step, e.g. x going from 300 to
            // 290 gives 10.
            minusX = beforeMouseVector.x - Input.mousePosition.x;

            if (minusX > maxDragPerStep)
                minusX = maxDragPerStep;
            else if (minusX < -maxDragPerStep)
                minusX = -maxDragPerStep;

            roatateStack += minusX;

            // StartGame gets 2 once the accumulated drag exceeds 2 and 3 once it is below -2.
            if (roatateStack > 2)
                gameControl.StartGame(2);
            else if (roatateStack < -2)
                gameControl.StartGame(3);
            

            // Degrees about world up, delta/10 × rotatePower × deltaTime; e.g. 16 px at power 30
            // and a 0.02 s step turns 0.96 degrees.
            quaternionTemp = Quaternion.AngleAxis(minusX / 10 * rotatePower * Time.deltaTime, Vector3.up);

            headRigidbody.MoveRotation(headRigidbody.gameObject.transform.rotation * quaternionTemp);

            // Stored after every step so the next delta measures only this step's movement.
            beforeMouseVector = Input.mousePosition;
        }
    }

    /// <summary>
    /// Returns the touch whose fingerId is 0, or a default Touch when none matches.
    /// </summary>
    public Touch GetFirstTouch()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch tou = Input.GetTouch(i);
            if (tou.fingerId == 0)
            {
                return tou;
            }
        }
        return new Touch();
    }

    public void OnPointerDown(PointerEventData eventData)
    {

        if(!isRrotating)
        {
            // Accumulation restarts on each new press; the guard keeps a second press during a
            // drag from resetting it.
            roatateStack = 0;
            beforeMouseVector = Input.mousePosition;
            isRrotating = true;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (isRrotating)
        {
            isRrotating = false;
            gameControl.StartGame(1);
        }
    }
}
