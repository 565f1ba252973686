using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class SceneAndPavingTests : SignedInTest
{

    [Fact]
    public void SceneFiltersListTheScenesAndATileOpensTheViewer()
    {
        StartServer();
        SyncToMain().Menu_Click(Btn("Scene"));
        RunUntil(() => ActiveScene() == "Scene");
        var scene = Headless.FindObject<SceneController>();
        var page = scene.SPage;
        // Shown gives the visible tiles, which are only those that pass the current filters.
        Assert.Equal(new[] { "201", "202", "203" }, Shown(page));
        Assert.Equal(new[] { "6701", "6702" }, Names(scene.StyleList));
        Assert.Equal(new[] { "6711", "6712" }, Names(scene.SpaceList));
        Assert.Equal(new[] { "6691", "6692" }, Names(scene.ColorList));
        Assert.Equal("现代客厅", Tile(page, "201").transform.Find("SceneText").GetComponent<Text>().text);
        Assert.Same(page.IcoList[1], Tile(page, "201").transform.Find("Ico").GetComponent<Image>().sprite);
        Assert.NotNull(Tile(page, "201").transform.Find("SceneImage").GetComponent<Image>().sprite);

        scene.StyleList.Find("6701").GetComponent<Toggle>().isOn = true;
        // The filters combine: style 6701 gives 201 and 203, adding color 6692 leaves 203, and
        // space 6712 leaves none.
        Assert.Equal(new[] { "201", "203" }, Shown(page));
        scene.ColorList.Find("6692").GetComponent<Toggle>().isOn = true;
        Assert.Equal(new[] { "203" }, Shown(page));
        scene.SpaceList.Find("6712").GetComponent<Toggle>().isOn = true;
        Assert.Empty(Shown(page));
        scene.SpaceList.Find("6711").GetComponent<Toggle>().isOn = true;
        // The chosen space entry becomes non-interactable while the other stays clickable.
        Assert.False(scene.SpaceList.Find("6711").GetComponent<Toggle>().interactable);
        Assert.True(scene.SpaceList.Find("6712").GetComponent<Toggle>().interactable);

        // A scene with no products opens the viewer on its own panorama.
        page.Item_Click(Tile(page, "203"));
        var vr = Headless.FindObject<SceneVRCtontroller>();
        Assert.False(page.UICanvas.activeSelf);
        Assert.False(vr.Left.gameObject.activeSelf);
        RunUntil(() => vr.SkyBox.material.GetTexture("_FrontTex") != null);
        vr.Back();
        Headless.Step();
        Assert.True(page.UICanvas.activeSelf);
        AssertNoExceptions();
    }

    [Fact]
    public void PavingSeriesListTheirItemsAndTheCarouselPages()
    {
        StartServer();
        // Clearing these forces the paving menu and items to load from the server again.
        GlobalClass.PavingMenu = null;
        GlobalClass.Pavings = null;
        SyncToMain().Menu_Click(Btn("Paving"));
        RunUntil(() => ActiveScene() == "Paving");
        var paving = Headless.FindObject<PavingAtController>();
        RunUntil(() => paving.Xilie1List.childCount == 3);
        Assert.Equal(new[] { "6721", "6722", "6723" }, Names(paving.Xilie1List));
        Assert.Equal(new[] { "501" }, Shown(paving.PPage));
        Assert.Equal("工字铺", Tile(paving.PPage, "501").transform.Find("Button/Text").GetComponent<Text>().text);
        paving.Xilie1List.Find("6723").GetComponent<Toggle>().isOn = true;
        // An empty series shows a message that must be dismissed, and it empties the page.
        Assert.Equal("该系列暂无内容", WaitForMessage());
        PressOk();
        Assert.Empty(Shown(paving.PPage));
        paving.Xilie1List.Find("6722").GetComponent<Toggle>().isOn = true;
        Assert.Equal(new[] { "502" }, Shown(paving.PPage));
        paving.Xilie1List.Find("6721").GetComponent<Toggle>().isOn = true;
        Assert.Equal(new[] { "501" }, Shown(paving.PPage));

        // The carousel's timer runs out while it is still empty.
        Headless.Step((int)(5 / Headless.FrameTime) + 20);
        paving.Item_Click(Tile(paving.PPage, "501"));
        var adv = paving.Adv;
        Assert.True(paving.ImagePanel.activeSelf);
        Assert.Equal(new[] { "0", "1" }, Names(adv.ImageList));
        Assert.Equal(new[] { "0", "1" }, Names(adv.FocusList));
        RunUntil(() => adv.ImageList.GetChild(1).GetComponent<Image>().sprite != null);

        // By itself after 5 s, by drag, by dot.
        Headless.Step((int)(5 / Headless.FrameTime) + 20);
        Assert.Equal(1, adv.Index);
        Assert.Equal(Vector2.zero, ((RectTransform)adv.ImageList.GetChild(1)).anchoredPosition);
        var item = adv.ImageList.GetChild(1).GetComponent<AdvertisingItem>();
        // From index 1, a leftward drag pages to 0; with two images the carousel wraps.
        item.OnBeginDrag(new PointerEventData(null) { delta = new Vector2(-20, 0) });
        item.OnDrag(new PointerEventData(null) { delta = new Vector2(-20, 0) });
        item.OnEndDrag(new PointerEventData(null));
        Headless.Step(20);
        Assert.Equal(0, adv.Index);
        // Turning on a dot's toggle moves the carousel to that index.
        adv.FocusList.GetChild(1).GetComponent<Toggle>().isOn = true;
        Headless.Step(20);
        Assert.Equal(1, adv.Index);

        // A tap shows the image full size.
        adv.ImageList.GetChild(1).GetComponent<AdvertisingItem>().OnPointerClick(new PointerEventData(null));
        Assert.Same(adv.ImageList.GetChild(1).GetComponent<Image>().sprite, Headless.FindObject<uguiShowProduct>().ProductImage.sprite);
        paving.Close();
        Headless.Step();
        Assert.False(paving.ImagePanel.activeSelf);
        // Closing the panel destroys the carousel's images, so reopening rebuilds them from index
        // 0.
        Assert.Equal(0, adv.ImageList.childCount);
        // Opened again, it starts at its first image and pages on by itself.
        paving.Item_Click(Tile(paving.PPage, "501"));
        Assert.Equal(0, adv.Index);
        Headless.Step((int)(5 / Headless.FrameTime) + 20);
        Assert.Equal(1, adv.Index);
        // A drag that starts straight down pages on, as a leftward one does.
        item = adv.ImageList.GetChild(1).GetComponent<AdvertisingItem>();
        // A drag that starts straight down also pages on, and the new image ends at the zero
        // position.
        item.OnBeginDrag(new PointerEventData(null) { delta = new Vector2(0, -20) });
        item.OnDrag(new PointerEventData(null) { delta = new Vector2(0, -20) });
        item.OnEndDrag(new PointerEventData(null));
        Headless.Step(20);
        Assert.Equal(0, adv.Index);
        Assert.Equal(Vector2.zero, ((RectTransform)adv.ImageList.GetChild(0)).anchoredPosition);
        AssertNoExceptions();
    }

    [Fact]
    public void ThePanoramaPageClosesOrOpensTheProductsPanel()
    {
        StartServer();
        SyncToMain();
        SceneQJ.Show("index.html?name=qj");
        Headless.Step(2);
        var view = Headless.FindObject<UniWebView>();
        // Show builds a file URL under FilesPath and folder 65 and keeps the query string.
        Assert.Equal("file://" + FilesPath + "/65/index.html?name=qj", view.Url);
        // SceneName=Close removes both the page and its web view.
        view.Load("uniwebview://LoadScene?SceneName=Close");
        Headless.Step(2);
        Assert.Null(Headless.FindObject<SceneQJ>());
        Assert.Null(Headless.FindObject<UniWebView>());

        SceneQJ.Show("index.html?name=qj");
        Headless.Step(2);
        // Any other SceneName is taken as a product id and opens that product's panel in place of
        // the page.
        Headless.FindObject<UniWebView>().Load("uniwebview://LoadScene?SceneName=101");
        Headless.Step(2);
        Assert.Null(Headless.FindObject<SceneQJ>());
        var panel = Headless.FindObject<ProductContent>();
        Assert.Equal("101", panel.ProductId);
        // Closing the product's panel opens the page again.
        panel.Close();
        Headless.Step(3);
        Assert.NotNull(Headless.FindObject<SceneQJ>());

        SceneQJ.Show("none.html");
        Headless.Step(2);
        // A page whose file is absent shows the "缺少文件" message.
        Assert.Equal("缺少文件", ShownMessage());
        AssertNoExceptions();
    }
}
