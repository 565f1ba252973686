/*
 * Drives the static message box in a headless run. A second Show while a box is open adds no box.
 * A button's callback runs only after later steps, and only for the first click. A box destroyed
 * by a scene load does not block the next message.
 */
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

        // A box is already open, so this Show must leave exactly one box after the step.
        UguiMessageBox.Show("提示", "second");
        Headless.Step();
        Assert.Single(Headless.FindObjects<UguiMessageBox>());

        box.OkButton_Click();
        Headless.Step();
        // The callback has not run within the click's step; RunUntil keeps stepping until the box
        // reports the button.
        Assert.Null(pressed);
        RunUntil(() => pressed != null);
        Assert.Equal(UguiMessageButton.Ok, pressed);
        Headless.Step();
        Assert.Null(MessageBox());
        Assert.False(UguiMessageBox.IsShow);
        AssertNoExceptions();
    }

    [Fact]
    public void OnlyTheFirstOfTwoClicksCounts()
    {
        var pressed = new System.Collections.Generic.List<UguiMessageButton>();
        UguiMessageBox.Show("提示", "确定删除？", UguiMessageButtonStyle.OkAndCanel, b => pressed.Add(b));
        var box = MessageBox();
        box.OkButton_Click();
        box.CanelButton_Click();
        // The second click comes before the box is gone; the extra twenty steps give any late
        // callback time to show up in the list.
        RunUntil(() => MessageBox() == null);
        Headless.Step(20);
        Assert.Equal(new[] { UguiMessageButton.Ok }, pressed);
        AssertNoExceptions();
    }

    [Fact]
    public void ABoxGoneWithItsSceneLetsTheNextOneShow()
    {
        StartServer();
        StartApp();
        UguiMessageBox.Show("提示", "first");
        // The screen changes under the open box, as an ended session returns to Login.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Login");
        // The scene load destroys the open box, and Login_Click must still get its own message
        // shown.
        Headless.Step(3);
        Assert.Null(MessageBox());
        Headless.FindObject<LoginController>().Login_Click();
        Assert.Equal("请输入用户名", ShownMessage());
    }
}
