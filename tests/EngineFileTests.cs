using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EngineFileTests
{
    // A window starts inclusive and ends exclusive; the end is checked first, so one call can end an event and start the next.
    [Fact]
    public void AnimationTimeLine_EndsThenStartsInOneCall()
    {
        var line = SceneStandIn.Load(typeof(AnimationTimeLine)).GetComponent<AnimationTimeLine>();
        var log = new List<string>();
        line.SetAnimationStartDelegate((name, start, end) => log.Add("start " + name));
        line.SetAnimationEndDelegate((name, start, end) => log.Add("end " + name));
        line.AddAnimationEvent("a", 1f, 2f);
        line.AddAnimationEvent("b", 2f, 3f);
        line.UpdateTime(0.5f);
        line.UpdateTime(1f);
        line.UpdateTime(2f);
        Assert.Equal(new[] { "start a", "end a", "start b" }, log);
        Assert.True(line.animationObject.IsPlaying("b"));
    }
}
