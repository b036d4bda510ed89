/*
 * Positions a speech-bubble tooltip inside its parent UIPanel. It sizes the bubble sprite to the
 * label and converts the panel's world corners into local space. It then shifts or flips the
 * bubble where it would cross the panel's edges.
 */
using UnityEngine;
using System.Collections.Generic;

using Core.Utils;

public class BubbleTooltip : MonoBehaviour
{
	public Vector3 Position {get; set;}
	public float Height {get; set;}
	public float Width {get; set;}
	public bool IsAdjustHeight {get; set;}

	static List<BubbleTooltip>			pList = new List<BubbleTooltip>();
	
	float objectWidth;
	float objectHeight;

	void OnDisable() {
		pList.Remove(this);
	}

	public void ShowMessage(string text, GameObject target, Vector3 pos, Vector2 bgSize)
	{	
		UILabel objectLabel = transform.Find("Label").GetComponent<UILabel>();
		UISprite objectSprite = transform.Find("Bubble").GetComponent<UISprite>();
		objectLabel.text = text;
		
		objectWidth = objectLabel.width;
		// The bubble is 20 units taller than the label text.
		objectHeight = objectLabel.height + 20;
		objectSprite.SetDimensions((int)objectWidth, (int)objectHeight);

		UIPanel window;
		window = NGUITools.FindInParents<UIPanel>(gameObject);

		Vector3[] objecWindowBounds = window.worldCorners;
		for (int i = 0; i < 4; ++i)
		{
			Vector3 v = objecWindowBounds[i];
			v = transform.InverseTransformPoint(v);
			objecWindowBounds[i] = v;
		}

		Quaternion bubblesRotation = Quaternion.identity;

		// x축
		if (pos.x+bgSize.x > objecWindowBounds[2].x)
		{
			// Past the right edge (corner 2 in NGUI's corner order), the bubble moves left by its
			// width and up by its height, and is flipped. Example: pos.x 100, width 50 and an edge
			// at 120 move x to 50.
			pos += new Vector3(-1.0f*bgSize.x, bgSize.y, 0);
			bubblesRotation = new Quaternion(0,180,0,0);
		}
	
		if (pos.x-bgSize.x < objecWindowBounds[0].x)
		{
			pos += new Vector3(+bgSize.x, bgSize.y, 0);
		}

		//y축
		if (pos.y > objecWindowBounds[1].y)
		{
			bubblesRotation = new Quaternion(0,180,0,0);
		}

		gameObject.transform.localRotation = bubblesRotation;
		gameObject.transform.localPosition = pos;
	}
}
