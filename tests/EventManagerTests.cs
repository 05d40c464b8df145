using System.Collections.Generic;
using Xunit;

/// <summary>
/// EventManager as the game uses it: Regist in RegistEvent, UnRegist in UnRegistEvent, Send from
/// services. Its listeners are static, so each test uses event names of its own.
/// </summary>
public class EventManagerTests
{
    [Fact]
    public void SendReachesListenersWithTheirArguments()
    {
        List<string> calls = new List<string>();
        System.Action<long, bool> second = null;
        System.Action<long, bool> first = (id, flag) =>
        {
            calls.Add("first " + id + " " + flag);
            // Like Effect.RemoveObj recycling and unregistering during "removeObj".
            EventManager.UnRegist("test.ObjectDie", second);
        };
        second = (id, flag) => calls.Add("second " + id + " " + flag);
        System.Action<long> otherTypes = id => calls.Add("other " + id);

        EventManager.Regist("test.ObjectDie", first);
        EventManager.Regist("test.ObjectDie", second);
        EventManager.Regist("test.ObjectDie", otherTypes);

        // Nobody listens to this one: nothing happens and nothing throws.
        EventManager.Send("test.Nobody", 5L, true);
        EventManager.Send("test.Nobody");

        // The listener unregistered during the Send is not called afterwards; the one registered
        // with other argument types is not reached.
        EventManager.Send("test.ObjectDie", 7L, true);
        Assert.Equal(new[] { "first 7 True" }, calls);

        EventManager.UnRegist("test.ObjectDie", first);
        EventManager.Send("test.ObjectDie", 8L, false);
        Assert.Equal(new[] { "first 7 True" }, calls);

        EventManager.Send("test.ObjectDie", 9L);
        Assert.Equal(new[] { "first 7 True", "other 9" }, calls);
        EventManager.UnRegist("test.ObjectDie", otherTypes);
    }
}
