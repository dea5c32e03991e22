/*
 * Makes a menu model wander. It walks at Speed units per second toward a random point inside a
 * BoxCollider2D's area, turning to face it, then waits before the next walk. Update picks between
 * the two states on isRelocating, and each arrival chooses the next target at once.
 */
using UnityEngine;

public class MainMenu_Enemy_Patrol : MonoBehaviour
{
    [SerializeField]
    private BoxCollider2D bounds;
    [SerializeField]
    GameObject ModelObject;
    [SerializeField]
    private float Speed = 30;
    float currentRotation;
    float targetRotation;
    private Vector3 TargetPosition;
    bool isRelocating;
    float TimeTillMoving;
    float timeWaiter;

    // Start is called before the first frame update
    void Start()
    {
        TargetPosition = FindNewPosition();
    }

    // Update is called once per frame
    void Update()
    {
        if (isRelocating)
        {
            MoveToNewSpot();
        }
        else
        {
            Waiting();
        }
    }

    /// <summary>
    /// The box is the collider's transform position plus its offset, ± half its size, ignoring
    /// scale and rotation. Offset (1,0) and size (4,2) at the origin give x in [-1,3] and y in
    /// [-1,1]. Z comes from the model so the path stays in its plane.
    /// </summary>
    Vector3 FindNewPosition()
    {
        Vector2 Position = new Vector2();

        Position.x = bounds.transform.position.x;
        Position.y = bounds.transform.position.y;
        Position += bounds.offset;

        Vector2 newPos = new Vector2();
        newPos.x = UnityEngine.Random.Range(Position.x - (bounds.size.x / 2f), Position.x + (bounds.size.x / 2f));
        newPos.y = UnityEngine.Random.Range(Position.y - (bounds.size.y / 2f), Position.y + (bounds.size.y / 2f));
        Vector3 MovePos;
        MovePos = new Vector3(newPos.x, newPos.y, ModelObject.transform.position.z);

        return MovePos;
    }

    /// <summary>
    /// Only the y turn from LookAt is kept: the x tilt is cleared before looking and restored
    /// afterwards, and z is zeroed.
    /// </summary>
    void RotateTowards()
    {
        Vector3 lookAtPos = new Vector3();
        lookAtPos.x = TargetPosition.x;
        lookAtPos.y = TargetPosition.z;
        lookAtPos.z = TargetPosition.y;

        Vector3 direction = TargetPosition;
        var lookAtY = ModelObject.transform.localEulerAngles.x;
        ModelObject.transform.localEulerAngles = new Vector3(0, ModelObject.transform.localEulerAngles.y, 0);

        ModelObject.transform.LookAt(direction);
        ModelObject.transform.localEulerAngles = new Vector3(lookAtY, ModelObject.transform.localEulerAngles.y, 0);
    }

    void MoveToNewSpot()
    {
        ModelObject.transform.position = Vector3.MoveTowards(ModelObject.transform.position, TargetPosition, Speed * Time.deltaTime);
        RotateTowards();
        // Exact equality works because MoveTowards returns the target itself once it is within one
        // step.
        if (Equals(ModelObject.transform.position, TargetPosition))
        {
            isRelocating = false;
            TargetPosition = FindNewPosition();
        }
    }

    void Waiting()
    {
        // While waiting, the model is held facing 180 degrees around y every frame, until
        // TimeTillMoving has passed and it sets off for the next spot.
        targetRotation = 180;
        ModelObject.transform.localEulerAngles = new Vector3(0, targetRotation, 0);
        timeWaiter += Time.deltaTime;
        if (timeWaiter >= TimeTillMoving)
        {
            timeWaiter = 0;
            isRelocating = true;
        }
    }
}
