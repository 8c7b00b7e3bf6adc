// Stand-in for Master Audio (DarkTonic.MasterAudio): the MasterAudio component and the static calls the game makes.
// Nothing is heard; the volume is kept. The scenes are not shipped, so the MasterAudio object that the game's first
// scene would hold is made on first use and kept across scenes.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class PlaySoundResult
    {
        public bool SoundPlayed;
    }

    public class MasterAudio : MonoBehaviour
    {
        public float _masterAudioVolume = 1f;

        static MasterAudio instance;

        public static MasterAudio Instance
        {
            get
            {
                if (instance == null) instance = FindObjectOfType<MasterAudio>();
                if (instance == null)
                {
                    var go = new GameObject("MasterAudio");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<MasterAudio>();
                }
                return instance;
            }
            set => instance = value;
        }
        public static bool SoundsReady => Instance != null;

        public static bool PlaySoundAndForget(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null) =>
            PlaySound(sType, volumePercentage, pitch, delaySoundTime, variationName).SoundPlayed;

        public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, bool isChaining = false, bool isSingleSubscribedPlay = false) =>
            new PlaySoundResult { SoundPlayed = SoundsReady && !string.IsNullOrEmpty(sType) };

        public static void StopAllOfSound(string sType) { } // nothing plays on
    }
}
