/*
 * Shows long text as 5000-character pieces, each in its own Text object placed below the previous
 * one, then sizes the background image to cover them all. The text comes from a Resources
 * TextAsset or from a URL downloaded in a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class SplitText : MonoBehaviour
{
    [SerializeField]
    private Image thisImage;

	int _maxLength = 5000;
	List<Text> textList = new List<Text>();
	float _lineSpacing = 1.3f;

	public void SetFilePath(string path)
	{
		TextAsset textAsset = Resources.Load (path) as TextAsset;
		ShowText (textAsset.text);
	}

    public void SetURL(string url)
    {
        StartCoroutine(GetTextFromURL(url));
    }
    private IEnumerator GetTextFromURL(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        ShowText(www.text);
    }

	void ShowText(string str)
    {
		// Labels from an earlier call are destroyed, so each load replaces the old text instead of
		// adding to it.
		foreach (Text oldText in textList)
		{
			Destroy(oldText.gameObject);
		}
		textList.Clear();
		int totalLength = str.Length;
		// The piece count is length / 5000 + 1. 12000 characters give pieces of 5000, 5000 and
		// 2000. Exactly 10000 gives a third, empty piece, and an empty string gives one empty
		// label.
		int splitLength = totalLength / _maxLength;
		splitLength++;
		for (int i = 0; i < splitLength; i++) 
		{
			// 새로운 라벨에 텍스트 넣어준다
			int currentMaxLength = (((i + 1) * _maxLength) < totalLength) ? _maxLength : (totalLength) - (i * _maxLength);
			string currentText = str.Substring(i * _maxLength, currentMaxLength);
			GameObject newObj = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.contentSizeFiltterText);
			Text newText = newObj.GetComponent<Text>();
			textList.Add(newText);
			newText.lineSpacing = _lineSpacing;
			newText.text = currentText;
			this.AddChild(newText);
			if (i == 0)
			{
				newText.rectTransform.anchoredPosition = new Vector2(0,0);
			}
			else
			{
				// Each later label starts at the previous label's y minus that label's scaled
				// preferred height.
				newText.rectTransform.anchoredPosition = new Vector2(0, textList[i-1].transform.localPosition.y - textList[i-1].preferredHeight * textList[i-1].transform.localScale.y);
			}
		}

		// The background height is the last label's distance from the top plus its own height.
		thisImage.rectTransform.SetSizeDeltaY (Mathf.Abs (textList [splitLength - 1].rectTransform.anchoredPosition.y) + textList [splitLength - 1].preferredHeight);
    }
}
