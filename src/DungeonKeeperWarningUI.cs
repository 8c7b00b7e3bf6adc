/*
 * Blinks the attached Image showCount times and then hides it. Play stamps the start time and arms
 * FixedUpdate. Each cycle fades alpha in from 0.5 to 1 over blinkTime, holds it at 1 for waitTime,
 * then fades it back to 0.5 over blinkTime.
 */
using UnityEngine;
using UnityEngine.UI;

public class DungeonKeeperWarningUI : MonoBehaviour
{
    public float showCount;
    public float blinkTime;
    public float waitTime;

    float timeStamp;
    float count = 0;

    bool isPlay;

    public bool IsPlay
    {
        get { return isPlay; }
    }

    private void Awake()
    {
        isPlay = false;
    }

    void Start()
    {
        
    }

    void FixedUpdate()
    {
        if (isPlay)
        {
            if (count < showCount)
            {
                // One cycle lasts 2 * blinkTime + waitTime; with blinkTime 0.3 and waitTime 0.4
                // that is 1 second, so a showCount of 3 plays for about 3 seconds.
                if (Time.time - timeStamp < blinkTime + waitTime + blinkTime)
                {
                    if (Time.time - timeStamp > blinkTime + waitTime)
                    {
                        
                        //fade out
						float ratio= Mathf.Lerp(1,0.5f,(Time.time - timeStamp - blinkTime - waitTime)/blinkTime);
						gameObject.GetComponent<Image>().color = new Color(1, 1, 1, ratio);
						
                    }else if (Time.time - timeStamp > blinkTime)
                    {
                        // wait
                        gameObject.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                    }
                    else
                    {
                        
                        // fade in
						float ratio= Mathf.Lerp(0.5f,1,(Time.time - timeStamp)/blinkTime);
						gameObject.GetComponent<Image>().color = new Color(1, 1, 1, ratio);
                    }
                }
                else
                {                    
                    ++count;                    
                    timeStamp = Time.time;
                    // After the last cycle the object deactivates and alpha resets to 0.5, which
                    // matches the start of the next fade in.
                    if (count == showCount)
                    {
                        isPlay = false;
                        gameObject.SetActive(false);
                        gameObject.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Play does not activate the GameObject; it returns itself so callers can chain calls or poll
    /// IsPlay.
    /// </summary>
    public DungeonKeeperWarningUI Play()
    {
        timeStamp = Time.time;
        count = 0;
        isPlay = true;

        return this;
    }
}
