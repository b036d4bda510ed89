/*
 * A floating alert with an icon and a text that moves up and fades out. Play runs Init when a
 * tween is missing, sets the sprite and text, and restarts both tweens. When the position tween
 * ends, it hides the object and clears the playing flag, keeping the object for reuse.
 */
using UnityEngine;
using Core.Utils;

public class WeaponBoxAlram : MonoBehaviour
{
    private bool isPlaying;
    public bool IsPlaying
    {
        get
        {
            return isPlaying;
        }
    }

    private UISprite icon;
    private UILabel label;

    private TweenPosition moveUp;
    private TweenAlpha sizeDown;

    public void Init()
    {
        // Needs children named "Icon" and "Label" and both tweens on this object.
        icon = transform.Find("Icon").GetComponent<UISprite>();
        label = transform.Find("Label").GetComponent<UILabel>();

        moveUp = transform.GetComponent<TweenPosition>();
        sizeDown = transform.GetComponent<TweenAlpha>();

        moveUp.onFinished.Add(new EventDelegate(() =>
        {
            isPlaying = false;
            transform.gameObject.SetActive(false);
        }));
    }

    /// <summary>
    /// Sets the playing flag without starting the tweens; only a tween finish started by Play
    /// clears it again.
    /// </summary>
    public void isPaly()
    {
        isPlaying = true;
    }

    public void Play(string text, string spriteName)
    {
        if (moveUp == null || sizeDown == null)
        {
            Init();
        }

        // Tweens restart from their start values, so a call during playback starts the motion
        // over.
        moveUp.ResetToBeginning();
        sizeDown.ResetToBeginning();

        icon.spriteName = spriteName;
        label.text = text;
        
        isPlaying = true;

        moveUp.PlayForward();
        sizeDown.PlayForward();
    }
}
