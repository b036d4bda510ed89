/*
 * On Start, registers a click handler on its own GameObject; each click loads the bubble tooltip
 * UI resource, adds an instance under UIRoot and has it show a fixed message at this object's
 * local position, sized from its UISprite.
 */
using UnityEngine;

public class ClickBtn : MonoBehaviour {
    public Transform UIRoot;   
    void Start()
    {
        SetEvent();
    }
    public void SetEvent()
    {
        UIEventListener.Get(this.gameObject).onClick = this.SetBubble;
    }
    public void SetBubble(GameObject go)
    {
        var draggablePanel = Global.Manager.Resource.LoadUiResource("UI/BubbleTooltip", true);
        var clickObject = NGUITools.AddChild(UIRoot.gameObject, draggablePanel);
        var pos = transform.localPosition;
        var sprite = transform.GetComponent<UISprite>();
        var spriteSize = sprite.localSize;
        clickObject.GetComponent<BubbleTooltip>().ShowMessage("test", clickObject, pos, spriteSize);
        
    }
}
