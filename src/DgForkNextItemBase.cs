/*
 * Base for fork-screen items. It caches child nodes by name on the first NextAutoTime call, and it
 * holds a five-second countdown coroutine that pulses a number label each second and then loads
 * the Dungeon scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core.BigInt;
using Table;
using Table.Sheet;

public class DgForkNextItemBase : MonoBehaviour
{
	protected Dictionary<string, App.UI.UnityNode> nodes;

	public void NextAutoTime()
	{
		if (nodes == null)
		{
			nodes = Global.Manager.UI.Util.GetAllChild(transform);
		}
	}

	/// <summary>
	/// Each loop takes one second: the number shows at size 72 over a translucent background for
	/// 0.5 s, then at size 60 over a clear one. After the fifth pass the counter hides and the
	/// scene loads.
	/// </summary>
	private IEnumerator NextTime()
    {
		int time = 5;

		nodes["GOCounterGrp"].GameObject.SetActive(true);
		while (true)
        {
			nodes["LBNumber"].Label.text = time.ToString();
			nodes["LBNumber"].Label.fontSize = 72;
			nodes["SPBg"].Sprite.color = new Color32(255, 255, 255, 180);

			yield return new WaitForSeconds(0.5f);

			nodes["LBNumber"].Label.text = time.ToString();
            nodes["LBNumber"].Label.fontSize = 60;
            nodes["SPBg"].Sprite.color = new Color32(255, 255, 255, 0);

            yield return new WaitForSeconds(0.5f);

			time--;
			if (time == 0)
			{
				nodes["GOCounterGrp"].GameObject.SetActive(false);
				Global.Manager.UI.Panel.LoadScene("Dungeon", false);
				break;
			}
        }
    }
}
