/*
 * Relays drag events from one carousel image to its Advertising parent, passing the GameObject's
 * name parsed as an index along with the raw pointer delta. Clicks act on Type: "1" calls the
 * stored callback with Content, "0" opens Content as a URL, and any other value does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class AdvertisingItem : MonoBehaviour, IBeginDragHandler,IDragHandler, IEndDragHandler, IPointerClickHandler {
    public Advertising AdverParent;
    string Type;
    string Content;
    public UnityAction<string> _Click;
    /// <summary>
    /// True from OnBeginDrag until OnEndDrag, so a click during a drag does not act.
    /// </summary>
    private bool IsDrag;

    public void SetInformation(string _type, string _content, UnityAction<string> click)
    {
        Type = _type;
        Content = _content;
        _Click = click;
    } 

    public void OnBeginDrag(PointerEventData eventData)
    {
        IsDrag = true;
		AdverParent.ItemBeginDrag(int.Parse(name), eventData.delta);
    }

	public void OnDrag(PointerEventData eventData)
    {
		AdverParent.ItemDrag(int.Parse(name), eventData.delta);
    }

	public void OnEndDrag(PointerEventData eventData)
    {
        IsDrag = false;
        AdverParent.ItemEndDrag(int.Parse(name));
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (IsDrag) return;
        switch (Type)
        {
            case "1":
                if(_Click!=null)
                    _Click(Content);
                break;
            case "0":
                Application.OpenURL(Content);
                break;
        }
    }
}
