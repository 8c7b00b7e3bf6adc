/*
 * Cycles a group of sprite renderers through randomly chosen colors in three phases, driven from
 * FixedUpdate. First the color fades from the previous start color to a newly picked one. Next it
 * fades to an end color, which is the start color tinted by a random endColors entry, and holds
 * there for a random duration. Then it fades back and waits a random interval before Reset picks
 * new speed, timings and colors. In each fade remainTime runs from 1 down to 0, and bStart and
 * bBounce mark which phase is active.
 */
using UnityEngine;

public class SpriteColorControl : MonoBehaviour {
    [SerializeField]
    private SpriteRenderer[] sprites = null;
    [SerializeField]
    private Color[] startColors = null;
    [SerializeField]
    private Color[] endColors = null;
    [SerializeField]
    private Vector2 rangeChangeColorSpeed = Vector2.zero;
    [SerializeField]
    private Vector2 rangeDurationEvent = Vector2.zero;    
    [SerializeField]
    private Vector2 rangeInterval = Vector2.zero;
    
    private float remainTime = 0;
    private float speed = 0;
    private float duration = 0;
    private float interval = 0;
    private bool bStart = false;
    private bool bBounce = false;
    
    private Color lastColor;
    private Color startColor;
    private Color endColor;
    private Color currentColor;
    
    [SerializeField]
    private float scaleTime = 1;
    [SerializeField]
    private float scaleTimeBack = 1;
    
    void Start()
    {
        Init();
    }

    void FixedUpdate()
    {
        ColorChange(Time.fixedDeltaTime);
    }

    void ColorChange(float deltaTime)
    {
        if (!bStart)
        {
            if (currentColor != startColor)
            {
                // This catch-up fade runs at twice the back speed, moving from the previous start
                // color toward the new one. Color.Lerp clamps remainTime at 0, so the color lands
                // exactly on startColor.
                remainTime -= deltaTime * speed * scaleTimeBack * 2;
                currentColor = Color.Lerp(startColor, lastColor, remainTime);

                foreach (SpriteRenderer sprite in sprites)
                {
                    if (sprite != null)
                    {
                        sprite.color = currentColor;
                    }
                }
            }
            else
            {
                // Entering the main fade resets remainTime so that fade starts from startColor.
                bStart = true;
                remainTime = 1;
            }
        }

        if (!bBounce && bStart)
        {
            if (currentColor != endColor)
            {
                // Worked example: with speed 1.1 and scaleTime 1, going from startColor
                // (remainTime 1) to endColor (remainTime 0) takes 1 / 1.1 ≈ 0.91 seconds.
                remainTime -= deltaTime * speed * scaleTime;
                currentColor = Color.Lerp(endColor, startColor, remainTime);               
                foreach (SpriteRenderer sprite in sprites)
                {
                    if (sprite != null)
                    {
                        sprite.color = currentColor;
                    }
                }
            }
            if (currentColor == endColor)
            {
                // duration counts down only after the end color is reached, so it acts as the hold
                // time at endColor.
                duration -= deltaTime;
                if (duration <= 0)
                {
                    bBounce = true;
                    remainTime = 1;
                }
            }
        }

        if (bBounce && bStart)
        {
            if (currentColor != startColor)
            {
                remainTime -= deltaTime * speed * scaleTimeBack;
                // The arguments are swapped from the previous fade, so as remainTime falls from 1
                // the color moves from endColor back to startColor.
                currentColor = Color.Lerp(startColor, endColor, remainTime);            
                foreach (SpriteRenderer sprite in sprites)
                {
                    if (sprite != null)
                    {
                        sprite.color = currentColor;
                    }
                }
            }
            if (currentColor == startColor)
            {
                interval -= deltaTime;
                if (interval <= 0)
                {
                    Reset();
                }
            }
        }
    }

    void Reset()
    {
        remainTime = 1;
        // Each value is a uniform pick between the range's x and y, made non-negative. For
        // example, range (0.5, 2) with Random.value 0.4 gives 0.5 + 0.4 × 1.5 = 1.1.
        speed = Mathf.Abs((UnityEngine.Random.value * (rangeChangeColorSpeed.y - rangeChangeColorSpeed.x) + rangeChangeColorSpeed.x));
        duration = Mathf.Abs((UnityEngine.Random.value * (rangeDurationEvent.y - rangeDurationEvent.x) + rangeDurationEvent.x));
        interval = Mathf.Abs((UnityEngine.Random.value * (rangeInterval.y - rangeInterval.x) + rangeInterval.x));
        bBounce = false;
        bStart = false;

        // The outgoing start color is kept so the next cycle's first fade starts from the color
        // currently shown.
        lastColor = startColor;
        
        int ran;

        if (startColors.Length > 0)
        {
            ran = UnityEngine.Random.Range(0, startColors.Length);
            startColor = startColors[ran];
        }
        else
        {
            startColor = Color.white;
        }

        if (endColors.Length > 0)
        {
            ran = UnityEngine.Random.Range(0, endColors.Length);
            // A component-wise multiply tints startColor. With an empty endColors the result is
            // black that keeps startColor's alpha.
            endColor = startColor * endColors[ran];
        }
        else
        {
            endColor = startColor * Color.black;
        }
    }

    void Init()
    {
        Reset();
        // Setting currentColor and lastColor equal to startColor makes the first cycle skip the
        // catch-up fade.
        currentColor = startColor;
        lastColor = startColor;
    }

}
