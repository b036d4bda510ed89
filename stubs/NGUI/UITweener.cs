// Stand-in for the NGUI kit's UITweener (NGUI can't be had here; see README): moves a value from its start to its end
// over duration seconds of the player loop's Time.deltaTime, after delay; a tween played once stops at the end,
// disables itself and runs its onFinished list.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;

	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted = false;
	float mDelayLeft = 0f;
	float mAmountPerDelta = 1f;
	float mFactor = 0f;

	// The change of the factor a second, with the sign of the direction played in.
	float amountPerDelta
	{
		get
		{
			float amount = duration == 0f ? 1000f : Mathf.Abs(1f / duration);
			return mAmountPerDelta < 0f ? -amount : amount;
		}
	}

	// A tween enabled in its view starts with its object.
	void Start()
	{
		if (!mStarted)
			DoUpdate();
	}

	void Update()
	{
		DoUpdate();
	}

	void OnDisable()
	{
		mStarted = false;
	}

	void DoUpdate()
	{
		float delta = Time.deltaTime;
		if (!mStarted)
		{
			delta = 0f;
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			if (mDelayLeft > 0f)
				return;
			delta = -mDelayLeft;
			mDelayLeft = 0f;
		}

		mAmountPerDelta = amountPerDelta;
		mFactor += duration == 0f ? mAmountPerDelta : mAmountPerDelta * delta;

		if (style == Style.Loop)
		{
			if (mFactor > 1f)
				mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mAmountPerDelta = -mAmountPerDelta;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mAmountPerDelta = -mAmountPerDelta;
			}
		}

		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			OnUpdate(mFactor);
			enabled = false;

			// The delegates run from a copy: they may clear or fill onFinished; the ones that were there stay.
			List<EventDelegate> finished = onFinished;
			onFinished = new List<EventDelegate>();
			EventDelegate.Execute(finished);
			foreach (EventDelegate del in finished)
				EventDelegate.Add(onFinished, del);
		}
		else
			OnUpdate(mFactor);
	}

	// Sets the tweened value for the factor (0: start, 1: end).
	protected abstract void OnUpdate(float factor);

	public void AddOnFinished(EventDelegate.Callback del)
	{
		EventDelegate.Add(onFinished, del);
	}

	public void AddOnFinished(EventDelegate del)
	{
		EventDelegate.Add(onFinished, del);
	}

	public void RemoveOnFinished(EventDelegate del)
	{
		onFinished.Remove(del);
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	public void Play(bool forward)
	{
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward)
			mAmountPerDelta = -mAmountPerDelta;
		if (!enabled)
		{
			enabled = true;
			mStarted = false;
		}
		DoUpdate();
	}

	// Goes back to the start of the direction it plays in.
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mAmountPerDelta < 0f ? 1f : 0f;
		OnUpdate(mFactor);
	}

	public virtual void SetEndToCurrentValue() { }
}
