// Stand-in for Master Audio (DarkTonic.MasterAudio): the MasterAudio component and the static calls the game makes.
// Nothing is heard: a sound plays once the scene's MasterAudio object has woken, and the volume is kept.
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

        /// The MasterAudio object of the scene, once one has woken; null before.
        public static MasterAudio Instance { get; set; }
        public static bool SoundsReady => Instance != null;

        void Awake()
        {
            if (Instance == null) Instance = this;
        }

        public static bool PlaySoundAndForget(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null) =>
            PlaySound(sType, volumePercentage, pitch, delaySoundTime, variationName).SoundPlayed;

        public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, bool isChaining = false, bool isSingleSubscribedPlay = false) =>
            new PlaySoundResult { SoundPlayed = SoundsReady && !string.IsNullOrEmpty(sType) };

        public static void StopAllOfSound(string sType) { } // nothing plays on
    }
}
