// Stand-in for Thinksquirrel's camera-shake package (Thinksquirrel.CShake.CameraShake): the component's Shake and IsShaking.
// A shake runs over the engine's frames: each of its shakes takes the time to cover its amount at the given speed,
// the amount decays by the decay rate per second, and it ends after its number of shakes or once below the stop distance.
// Nothing is drawn, so the camera-matrix shake moves no object.
using System;
using UnityEngine;

namespace Thinksquirrel.CShake
{
    public class CameraShake : MonoBehaviour
    {
        public enum ShakeType { CameraMatrix }

        int shakesLeft;
        float amount, stopDistance, speed, decay, shakeTime;

        public bool IsShaking() => shakesLeft > 0;

        public void Shake(ShakeType shakeType, int numberOfShakes, Vector3 shakeAmount, Vector3 rotationAmount, float distance,
            float speed, float decay, float falloff, bool bias)
        {
            shakesLeft = numberOfShakes;
            amount = shakeAmount.magnitude;
            stopDistance = distance;
            this.speed = speed;
            this.decay = decay;
            shakeTime = 0f;
        }

        void Update()
        {
            if (shakesLeft <= 0) return;
            amount *= MathF.Pow(Mathf.Clamp01(decay), Time.deltaTime);
            shakeTime += Time.deltaTime;
            float span = speed > 0f ? amount / speed : 0f;
            while (shakesLeft > 0 && shakeTime >= span)
            {
                shakesLeft = span > 0f ? shakesLeft - 1 : 0;
                shakeTime -= span;
            }
            if (amount < stopDistance) shakesLeft = 0;
        }
    }
}
