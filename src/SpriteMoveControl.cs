/*
 * Moves a sprite in straight lines from a jittered start point in a random direction, with speed,
 * distance and scale rerolled by Init. Update steps it toward the destination. On arrival it
 * returns to the start if bounce is set, begins a fresh path if loop is set, or stops. Start
 * records the original local position and scale, which every Init offsets from, and prewarm places
 * the sprite partway along its first path.
 */
using UnityEngine;

public class SpriteMoveControl : MonoBehaviour {
    [SerializeField]
    private bool loop = false;
    [SerializeField]
    private bool move = false;
    [SerializeField]
    private bool bounce = false;
    [SerializeField]
    private bool prewarm = false;
    [SerializeField]
    private Vector2 rangeStartPosition = Vector2.zero;
    [SerializeField]
    private Vector2 rangeDirection = Vector2.zero;
    [SerializeField]
    private Vector2 rangeDistance = Vector2.zero;
    [SerializeField]
    private Vector2 rangeSpeed = Vector2.zero;
    [SerializeField]
    private Vector2 rangeScale = Vector2.zero;
    
    private Vector3 originPosition;
    private Vector3 startPosition;
    private Vector3 destPosition;
    
    private bool backMove= false;
    
    private float dir = 0;
    private float dist = 0;
    private float speed = 0;
    private float scale = 0;
    
    private Vector3 saveScale = Vector3.zero;

    void Start()
    {
        originPosition = transform.localPosition;
        saveScale = transform.localScale;
        if (prewarm)
        {
            FirstInit();
        }
        else
        {
            Init();
        }
    }

    void Update()
    {
        if (move)
            MoveSprite();
    }

    void MoveSprite()
    {
        if (!backMove)
        {
            // Arrival is tested against a tiny distance because MoveTowards lands exactly on the
            // target once a step covers the remaining gap.
            if (Vector3.Distance(transform.localPosition, destPosition) < 0.00001f)
            {
                if (bounce)
                {
                    backMove = true;
                }
                else if (loop)
                {
                    // Without bounce, a looping sprite jumps straight to a new start point,
                    // because Init sets the position.
                    Init();
                }
                else
                {
                    move = false;
                }
            }
            else
            {
                float step = speed * Time.deltaTime;
                transform.localPosition = Vector3.MoveTowards(transform.localPosition, destPosition, step);
            }
        }
        else
        {

            if (Vector3.Distance(transform.localPosition, startPosition) < 0.00001f)
            {
                if (loop)
                {
                    Init();
                }
                else
                {
                    // With bounce and no loop, the sprite stops at its start point after one round
                    // trip.
                    move = false;
                }
            }
            else
            {

                float step = speed * Time.deltaTime;
                transform.localPosition = Vector3.MoveTowards(transform.localPosition, startPosition, step);
            }
        }
    }

    void Init()
    {
        backMove = false;
        // Each value is picked uniformly between the range's x and y.
        dir = UnityEngine.Random.value * (rangeDirection.y - rangeDirection.x) + rangeDirection.x;
        dist = UnityEngine.Random.value * (rangeDistance.y - rangeDistance.x) + rangeDistance.x;
        speed = UnityEngine.Random.value * (rangeSpeed.y - rangeSpeed.x) + rangeSpeed.x;
        scale = UnityEngine.Random.value * (rangeScale.y - rangeScale.x) + rangeScale.x;

        float tmp = dir * Mathf.Deg2Rad;
        // The start point is the original position offset by up to ±rangeStartPosition on each
        // axis. z is unchanged.
        startPosition = new Vector3(originPosition.x + (UnityEngine.Random.value - 0.5f) * 2 * rangeStartPosition.x, originPosition.y + (UnityEngine.Random.value - 0.5f) * 2 * rangeStartPosition.y, originPosition.z);
        // Direction is in degrees. Example: dir 90 and dist 2 put the destination 2 units above
        // the start, since cos 90° ≈ 0 and sin 90° = 1.
        destPosition = new Vector3(startPosition.x + Mathf.Cos(tmp) * dist, startPosition.y + Mathf.Sin(tmp) * dist, startPosition.z);
        transform.localPosition = startPosition;
        // This multiplies the scale saved in Start rather than the current one, so repeated Init
        // calls do not compound. A rangeScale of (1, 1) keeps the original size.
        transform.localScale = saveScale * scale;
    }

    void FirstInit()
    {
        Init();
        // Example: Random.value 0.25 places the sprite a quarter of the way to its destination,
        // and it moves on from there.
        transform.localPosition = startPosition + (destPosition - startPosition) * UnityEngine.Random.value;
    }






}
