/*
 * Creates five star slots and reveals as many as the rank value; each star shrinks back from
 * double size and fades in, staggered 0.2 seconds apart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ResultStarPanel : MonoBehaviour {
    public RectTransform StarItem;
    List<Image> Stars = new List<Image>();

    void Awake()
    {
        Stars.Add(StarItem.GetChild(0).GetComponent<Image>());
        // The template plus four clones gives five stars, all made transparent below.
        for (int i = 0; i < 4; ++i)
        {
            GameObject Star = Instantiate(StarItem.gameObject) as GameObject;
            StarItem.transform.parent.AddChild(Star);
            Stars.Add(Star.transform.GetChild(0).GetComponent<Image>());
        }

        foreach (Image star in Stars)
        {
            star.GetOrAddComponent<CanvasGroup>().alpha = 0.0f;
        }
    }

    public Coroutine Show(SimulationDungeon.RANK_TYPE _rank)
    {
		return StartCoroutine(ShowRankStarsRoutine(_rank));
	}
	
	IEnumerator ShowRankStarsRoutine(SimulationDungeon.RANK_TYPE _rank) {

		var starCount = (int)_rank;
		// (int)_rank must not exceed five. Example: the third star (i = 2) starts at 0.4 seconds
		// and finishes at 0.9.
		for (int i = 0 ; i < starCount ; ++i) 
        {
			//별 표시
            Image star = Stars[i];
            star.transform.localScale *= 2.0f;

            LeanTween.delayedCall(i * 0.2f, () => {
            Sounds.se_ui_gradeStar();
            });

            LeanTween.scale(star.gameObject, Vector3.one, 0.5f).setDelay(i * 0.2f);
            LeanTween.value(gameObject, 0.0f, 1.0f, 0.5f).setDelay(i * 0.2f).setOnUpdate((float alpha, object param)=>
            {
                Image image = (Image)param;
                image.GetComponent<CanvasGroup>().alpha = alpha;
            }, star);
		}
		// Only the alpha tweens are on this object, but the scale tweens share their delay and
		// duration, so they end together.
		while (LeanTween.isTweening(gameObject)) {
			yield return null;
		}

	}

}
