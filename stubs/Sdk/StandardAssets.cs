// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects): BlurOptimized, the camera blur
// whose settings CameraDirectionManager tweens. Nothing is drawn; the settings are kept.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour
    {
        public int downsample = 1;
        public float blurSize = 3f;
        public int blurIterations = 2;
    }
}
