using UnityEngine;
using Xunit;

public class RoomTests : RoomTest
{
    [Fact]
    public void EnteringTheRoomSetsUpItsEditor()
    {
        var ui = OpenRoom();
        Assert.NotNull(ui);
        foreach (var e in Headless.Exceptions) System.Console.WriteLine(e);
        AssertNoExceptions();
    }
}
