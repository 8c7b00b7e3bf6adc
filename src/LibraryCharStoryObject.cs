/*
 * Fills three story slots for an owned character, each unlocked when the character's level reaches
 * its own threshold from game settings. Locked slots show their lock image and empty text. With id
 * 0, all three slots are locked and cleared.
 */
using static LDHandler;
using UnityEngine;
using UnityEngine.UI;
using static Strings;

public class LibraryCharStoryObject : MonoBehaviour
{
    [SerializeField]
    private Text storyText1;

    [SerializeField]
    private Text storyText2;

    [SerializeField]
    private Text storyText3;

    [SerializeField]
    private Image lockImage1;

    [SerializeField]
    private Image lockImage2;

    [SerializeField]
    private Image lockImage3;

    [SerializeField]
    private ScrollView scrollView1;

    [SerializeField]
    private ScrollView scrollView2;

    [SerializeField]
    private ScrollView scrollView3;

    public void SetData(int charId)
    {
        User user = LDHandler.Inst.m_PlayUser;
        if (charId != 0)
        {
            LDHandler.CharacterInfo info = user.Characters[charId];
            // Each slot checks its threshold on its own: with thresholds 1, 10 and 20, a level-10
            // character sees slots one and two while slot three stays locked.
            bool Level1 = info.level >= GameSetting.Inst.LibraryOpenCharacterStory1;
            bool Level2 = info.level >= GameSetting.Inst.LibraryOpenCharacterStory2;
            bool Level3 = info.level >= GameSetting.Inst.LibraryOpenCharacterStory3;

            lockImage1.gameObject.SetActive(!Level1);
            lockImage2.gameObject.SetActive(!Level2);
            lockImage3.gameObject.SetActive(!Level3);

            // Texts are moved back to the top so a scroll offset left by a previous character does
            // not carry over.
            storyText1.rectTransform.anchoredPosition = new Vector2(0, 0);
            storyText2.rectTransform.anchoredPosition = new Vector2(0, 0);
            storyText3.rectTransform.anchoredPosition = new Vector2(0, 0);

            storyText1.text = !Level1 ? string.Empty : info.dtCharacter.story_0;

            storyText2.text = !Level2 ? string.Empty : info.dtCharacter.story_1;

            storyText3.text = !Level3 ? string.Empty : info.dtCharacter.story_2;

            // Vertical scrolling is turned on only when the text's preferred height exceeds its
            // viewport, so short or locked slots do not scroll.
            scrollView1.SetVerticalScroll(storyText1.preferredHeight > scrollView1.GetScrollRectHeight());
            scrollView2.SetVerticalScroll(storyText2.preferredHeight > scrollView2.GetScrollRectHeight());
            scrollView3.SetVerticalScroll(storyText3.preferredHeight > scrollView3.GetScrollRectHeight());
        }
        else
        {
            // The not-owned path leaves text positions and scroll settings as they were.
            lockImage1.gameObject.SetActive(true);
            lockImage2.gameObject.SetActive(true);
            lockImage3.gameObject.SetActive(true);

            storyText1.text = string.Empty;
            storyText2.text = string.Empty;
            storyText3.text = string.Empty;
        }
    }
}
