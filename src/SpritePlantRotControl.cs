/*
 * Sways a set of transforms around the z axis in gusts. Each Update eases every plant toward a
 * target angle while forceDuration lasts. When count allows another gust, the plants ease back to
 * zero for backDuration and InitCount rolls the next gust. After the last gust they settle to zero
 * during interval, and then Init starts a new cycle.
 */
using UnityEngine;

public class SpritePlantRotControl : MonoBehaviour {
    [SerializeField]
    private Transform[] plants = null;
    [SerializeField]
    private bool clockwise = false;
    [SerializeField]
    private bool prewarm = false;

    [SerializeField]
    private Vector2 rangeMaxRot = Vector2.zero;
    [SerializeField]
    private Vector2 rangeForce = Vector2.zero;
    [SerializeField]
    private Vector2 rangeForceDuration = Vector2.zero;
    [SerializeField]
    private Vector2 rangeInterval = Vector2.zero;
    [SerializeField]
    private Vector2 moveCount = new Vector2(1, 1);

    private float count = 0;
    private float maxRot = 0;
    private float force = 0;
    private float forceDuration = 0;
    private float backDuration = 0;
    private float interval = 0;

    void Start()
    {
        Init();
    }

    void Update()
    {
        RotationSprite();
    }

    void RotationSprite()
    {
        float tmp1 = 1;
        float tmp2 = 1;
        if (clockwise)
        {
            tmp1 = -1;
        }

        // The target is maxRot scaled by a random factor between 0.85 and 1.15 and negated for
        // clockwise. It is rerolled every frame, so the gust jitters.
        tmp2 = maxRot * (UnityEngine.Random.value * 0.3f + 0.85f) * tmp1;

        if (forceDuration > 0)
        {
            foreach (Transform plant in plants)
            {
                // Using Time.deltaTime × force as the Slerp t closes a fraction of the remaining
                // angle each frame, which gives an ease-out. This sets world rotation and replaces
                // any x and y tilt with zero.
                plant.rotation = Quaternion.Slerp(plant.rotation, Quaternion.Euler(0, 0, tmp2), Time.deltaTime * force);
            }
            forceDuration -= Time.deltaTime;
        }
        else if(count > 1 && backDuration > 0)
        {
            foreach (Transform plant in plants)
            {
                plant.rotation = Quaternion.Slerp(plant.rotation, Quaternion.Euler(0, 0, 0), Time.deltaTime * force);
            } 
            backDuration -= Time.deltaTime;
        }           
        else if (count > 1)
        {
            // Worked example: count 2.6 gives gust, return, count 1.6, gust, return, count 0.6,
            // gust, then the interval, so three gusts in all. The default moveCount (1, 1) gives
            // one gust.
            count -= 1;
            InitCount();
        }
        else if (interval > 0)
        {
            foreach (Transform plant in plants)
            {
                plant.rotation = Quaternion.Slerp(plant.rotation, Quaternion.Euler(0, 0, 0), Time.deltaTime * force);
            }            
            interval -= Time.deltaTime;
        }
        else
        {
            Init();
        }
    }

    void Init()
    {
        // Random.Range with float bounds returns a fractional count between x and y.
        count = UnityEngine.Random.Range(moveCount.x, moveCount.y);
        maxRot = UnityEngine.Random.value * (rangeMaxRot.y - rangeMaxRot.x) + rangeMaxRot.x;
        force = UnityEngine.Random.value * (rangeForce.y - rangeForce.x) + rangeForce.x;
        forceDuration = UnityEngine.Random.value * (rangeForceDuration.y - rangeForceDuration.x) + rangeForceDuration.x;
        // The return to zero after a gust lasts as long as the gust itself.
        backDuration = forceDuration;
        interval = UnityEngine.Random.value * (rangeInterval.y - rangeInterval.x) + rangeInterval.x;
    }

    void InitCount()
    {
        maxRot = UnityEngine.Random.value * (rangeMaxRot.y - rangeMaxRot.x) + rangeMaxRot.x;
        force = UnityEngine.Random.value * (rangeForce.y - rangeForce.x) + rangeForce.x;
        forceDuration = UnityEngine.Random.value * (rangeForceDuration.y - rangeForceDuration.x) + rangeForceDuration.x;
        // Only the gust values are rerolled here. The count and the interval keep the values Init
        // gave them.
        backDuration = forceDuration;
    }
}
