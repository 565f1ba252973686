using UnityEngine;
using Xunit;

public class MessageBoxTests : AppTest
{
    [Fact]
    public void OkAndCanelBoxClosesAfterItsTweenAndCallsBackOk()
    {
        UguiMessageButton? pressed = null;
        UguiMessageBox.Show("提示", "确定删除？", UguiMessageButtonStyle.OkAndCanel, b => pressed = b);
        var box = MessageBox();
        Assert.NotNull(box);
        Assert.Equal("确定删除？", box.Message.text);
        Assert.True(box.ButtonListDouble.activeSelf);
        Assert.False(box.ButtonListOne.activeSelf);

        UguiMessageBox.Show("提示", "second");
        Headless.Step();
        Assert.Single(Headless.FindObjects<UguiMessageBox>());

        box.OkButton_Click();
        Headless.Step();
        Assert.Null(pressed);
        RunUntil(() => pressed != null);
        Assert.Equal(UguiMessageButton.Ok, pressed);
        Headless.Step();
        Assert.Null(MessageBox());
        Assert.False(UguiMessageBox.IsShow);
        AssertNoExceptions();
    }
}
