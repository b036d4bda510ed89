/*
 * Prepares a bold, size-30 GUI text style using a font loaded from Resources when the component
 * wakes. The nested Item pairs a position with a text string.
 */
using UnityEngine;

using App;
using Table;
using static Global;

public class StillImage : MonoBehaviour 
{
    private GUIStyle pStyle;

    void Awake()
    {
        pStyle = new GUIStyle();
        pStyle.font = Resources.Load<Font>("Font/THEjunggt160");
        pStyle.fontSize = 30;
        pStyle.fontStyle = FontStyle.Bold;

    }

    public void ShowImage(Table.Sheet.StillImage.Item item)
    {
    }

    void OnGUI()
    {
    }

    public class Item
    {
        public Vector3 pos;

        public string text;
    }
}
