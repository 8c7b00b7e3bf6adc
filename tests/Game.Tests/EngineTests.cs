using UnityEngine;
using Xunit;

// A MonoBehaviour of src/ run through the engine stand-in's life cycle.
[Collection("engine")]
public class EngineTests
{
    [Fact]
    public void AutoRotateTurnsByItsRateEachFrame()
    {
        Engine.Reset();
        var go = new GameObject("spinner", typeof(AutoRotate));
        Engine.Run(30);
        Assert.Equal(Time.deltaTime * 30 * 100f, go.transform.localEulerAngles.z, 2);
    }
}
