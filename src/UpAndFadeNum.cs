/*
 * A one-shot floating label that moves up and fades out, then hides and releases its object to the
 * resource manager. Play runs Init when a tween is missing, sets the text and restarts both
 * tweens. The position tween's finish callback clears the playing flag.
 */
using UnityEngine;
using Core.Utils;
using Table;
using App.Enum;

public class UpAndFadeNum : MonoBehaviour
{
    /////////////////////////////////////////////////////////////
    //  VARIABLES
    /////////////////////////////////////////////////////////////
    private bool isPlaying;
    public bool IsPlaying { 
        get 
        {
            return isPlaying;
        }
    }

    private UILabel label;

    private TweenPosition moveUp;
    private TweenAlpha sizeDown;

    /////////////////////////////////////////////////////////////
    //  INIT
    /////////////////////////////////////////////////////////////
    public void Init()
    {
        // Needs a child named "Label" and both tweens on this same object.
        label = transform.Find("Label").GetComponent<UILabel>();

        moveUp = transform.GetComponent<TweenPosition>();
        sizeDown = transform.GetComponent<TweenAlpha>();

        // Only the position tween's end hides and releases the object; the alpha tween has no
        // callback.
        moveUp.onFinished.Add(new EventDelegate(() =>
        {
            isPlaying = false;
            transform.gameObject.SetActive(false);

            Global.Manager.Resource.Release(gameObject,true);
        }));
    }

    /////////////////////////////////////////////////////////////
    //  PLAY FUNCTION
    /////////////////////////////////////////////////////////////
    public void Play() { Play(1); } 
    /// <summary>
    /// The overload with no arguments passes 1. The text is a UI text followed by the level, e.g.
    /// level 3 ends in " + 3".
    /// </summary>
    public void Play(int level)
    {
        if (moveUp == null || sizeDown == null)
        {
            Init();
        }

        transform.gameObject.SetActive(true);
        label.text = Global.Manager.UI.Util.UIText("UI_Character_004") + " + " + level;

        isPlaying = true;

        // Resetting before PlayForward makes a replay start from the start pose rather than the
        // end.
        moveUp.ResetToBeginning();
        sizeDown.ResetToBeginning();

        moveUp.PlayForward();
        sizeDown.PlayForward();
    }
}
