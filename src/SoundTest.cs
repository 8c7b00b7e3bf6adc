/*
 * A debug screen that ensures a MasterAudio instance exists, loading and instantiating the audio
 * prefab if needed. It then draws a text field and a button that plays the typed sound group.
 */
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;

public class SoundTest : MonoBehaviour 
{
    bool bOK = false;

	// Use this for initialization
	IEnumerator Start () 
	{
        if (MasterAudio.Instance == null)
        {
            using (AsyncLoader loader = AsyncLoader.Create())
            {
                yield return loader.LoadObject<GameObject>(Strings.Path.AudioFile);
                MasterAudio.Instance = loader.Instantiate().GetComponent<MasterAudio>();
                // Set only after the instance exists, so the GUI stays hidden while loading.
                bOK = true;
            }
        }
        else bOK = true;
	}

    string soundGroupName = string.Empty;

    void OnGUI()
    {
        if(bOK)
        {
            soundGroupName = GUI.TextField(new Rect(200, 100, 200, 50), soundGroupName);
            if (GUI.Button(new Rect(200, 200, 150, 100), "Test Group"))
            {
                Sounds.Play(soundGroupName);
            }
        }
    }
}
