using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlanTests : RoomTest
{
    /// <summary>Chooses the product list's first product as its toggle does and runs until its texture is selected.</summary>
    static Texture2D ChooseProduct(int index = 0)
    {
        var load = LoadProduct.LoadProductObject;
        var tog = load.ProductList.GetChild(index).GetComponent<Toggle>();
        // The item's face icon is hidden in its prefab, shown only for a product with faces.
        tog.transform.Find("MainPanel/NFaceIco").gameObject.SetActive(false);
        tog.isOn = true;
        RunUntil(() => TextureController.UserTexture.SelectTexture != null && TextureController.UserTexture.SelectTexture.name == tog.name);
        return TextureController.UserTexture.SelectTexture;
    }

    /// <summary>Drops the selected product on a surface as the hit under the pointer gives it.</summary>
    static void Drop(GameObject surface)
    {
        typeof(TextureController).GetField("MoveGO", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(TextureController.UserTexture, surface);
        TextureController.UserTexture.EndProductDrag();
        Headless.Step(2);
    }

    static readonly Vector3[] Corners = { new Vector3(-1, 0.01f, -1), new Vector3(1, 0.01f, -1), new Vector3(1, 0.01f, 1) };

    /// <summary>Opens the strip tool, gives the drawer three points on the floor as the brush would, and opens the save window.</summary>
    static BodaxianController Draw()
    {
        var bdx = BodaxianController.Init;
        UIController.UIObject.Bodaxian();
        bdx.CreatBodaxianSumbit();
        DrawWaveLineController.Init.Reset(Corners.ToList(), Vector3.up, false);
        bdx.Save_Click();
        return bdx;
    }

    /// <summary>Opens a room, chooses a product and saves a 100 mm strip "波打线1" from it.</summary>
    static BodaxianController SaveStrip()
    {
        ChooseProduct();
        var bdx = Draw();
        Assert.Equal("波打线1", bdx.NameInputField.text);
        bdx.WidthInputField.text = "100";
        bdx.SaveBodaxian();
        Headless.Step(2);
        return bdx;
    }

    [Fact]
    public void BorderStripsAreDrawnSavedListedEditedReskinnedAndDeleted()
    {
        var ui = OpenRoom();
        ui.Bodaxian();
        Assert.Equal("请先选择一款产品", WaitForMessage());
        PressOk();
        var bdx = SaveStrip();
        var strip = bdx.Canvas3D.transform.Find("波打线1");
        Assert.Equal(new[] { "波打线1" }, bdx.BodaxianList.Select(b => b.Name));
        Assert.Null(DrawWaveLineController.Init);
        // Two segments of 2 m, 0.1 m wide, joined at their corner into one mesh.
        Assert.Equal(8, strip.GetComponent<MeshFilter>().mesh.vertices.Length);
        Assert.Equal(0, strip.childCount);
        Assert.Same(TextureController.UserTexture.SelectTexture, strip.GetComponent<MeshRenderer>().material.mainTexture);

        Draw().NameInputField.text = "波打线1";
        bdx.SaveBodaxian();
        Assert.Equal("名称已存在", WaitForMessage());
        PressOk();
        Assert.Single(bdx.BodaxianList);
        bdx.QuitEdit();
        Assert.Equal("您确定要退出自定义波打线功能吗？", WaitForMessage());
        PressOk();
        Headless.Step(2);
        Assert.Null(DrawWaveLineController.Init);
        Assert.DoesNotContain(bdx.Canvas3D.transform.Cast<Transform>(), t => t.name == "Point");

        bdx.ShowBodaxianListWindows();
        var item = bdx.BodaxianUIList.GetChild(0).gameObject;
        Assert.Equal("波打线1", item.transform.Find("Name").GetComponent<Text>().text);
        bdx.EditBodaxian(item);
        Headless.Step(2);
        Assert.Equal(Corners, DrawWaveLineController.Init.GetPointsPositions());
        Assert.False(strip);
        bdx.Save_Click();
        Assert.Equal(new[] { "波打线1", "100" }, new[] { bdx.NameInputField.text, bdx.WidthInputField.text });
        bdx.WidthInputField.text = "200";
        bdx.SaveBodaxian();
        Headless.Step(2);
        strip = bdx.Canvas3D.transform.Find("波打线1");
        Assert.Equal(200, bdx.BodaxianList[0].Height);

        var other = ChooseProduct(1);
        Drop(strip.gameObject);
        Assert.Same(other, strip.GetComponent<MeshRenderer>().material.mainTexture);
        bdx.ShowBodaxianListWindows();
        bdx.DeleteBodaxian(bdx.BodaxianUIList.GetChild(0).gameObject);
        Headless.Step(2);
        Assert.Empty(bdx.BodaxianList);
        Assert.False(strip);
        AssertNoExceptions();
    }
}
