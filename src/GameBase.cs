/*
 * Base for scene controllers. Start sets up the shared scene containers, the pool and audio only
 * when tables have finished loading, then calls OnGameStart once and OnGameTick every frame. The
 * loop ends when OnDisable clears _run, and OnDisable then calls OnLeave. Update routes mouse and
 * Escape input to the virtual hooks and the back button, and the drag helpers pan the battle
 * camera while a press lasts.
 */
using Core.Utils;

using UnityEngine;
using UnityEngine.SceneManagement;

using System;
using System.Collections;

using App.Net;
using App.Data;
using App.Enum;
using Table.Sheet;

public class GameBase : MonoBehaviour
{
	public int     Sound;

	protected bool _run;

	protected AudioSource bgPlay;
	protected GAME_MODE   eMode;

	private float delayTime;

	// Drag control
	protected IEnumerator IEMoveBackground = null;
	protected IEnumerator IECancleBackground = null;

	protected bool press = false;
    private IEnumerator Start()
    {
		press = false;
		// If tables are not loaded, setup, OnGameStart and the tick loop are all skipped, but
		// Update and OnDisable still call their hooks.
		_run = Table.Manager.Instance.State == TABLE_LOAD.END;
		string pScene = SceneManager.GetActiveScene().name;
		if(_run)
		{
			Global.Data.User.ResetEvent();
			// AppMain sets bLoad before preloading, so the first scene after that keeps the pool.
			// Clearing the flag here makes every later scene reset it.
			if(!Global.Manager.Resource.bLoad)
			{
				Global.Pool.Reset();
			}
			Global.Manager.Resource.bLoad = false;

			Global.Manager.Scene.UiPool = new GameObject(UIDEF_RES.UI_POOL);
			Global.Manager.Scene.GoLocal = new GameObject(ResDefine.LOCAL_OBJECT);
			Global.Manager.Scene.GoPool = GameManager.Inst.GoPool.gameObject;
			
			Global.Platform.Ads = GameManager.Inst.Ads;
			
			InitAudio();
			OnGameStart();

			// Pool expiry runs first once Global.Utils.Secs() exceeds its start value by 300, then
			// 30 after each check.
			long next = Global.Utils.Secs() + 300;
			while( _run )
			{
				// Each frame's exception is logged on its own so that one failure does not end the
				// loop.
				try
				{
					OnGameTick(Time.deltaTime);
					long nw = Global.Utils.Secs();
					if(next < nw)
					{
						next = nw + 30;
						GameManager.Inst.GoPool.CheckExpireObject();
					}
				}
				catch (Exception ex)
				{
					AppLogger.OnException(ex, false);
				}
				yield return null;
			}
		}
    }
    private void OnDisable()     
    {
		_run = false;
		OnLeave();	
    }

    private void Update()
    {

        if( Input.GetMouseButtonDown(0) ||Input.GetMouseButtonDown(1) ||Input.GetMouseButtonDown(2) ) 
        {
			OnMouseDown();
		}
     
        if (Input.GetMouseButtonUp(0))
        {
            OnMouseUp();
		} 

		// delayTime debounces a held Escape. It grows with frame time up to about 1, and firing
		// requires more than 0.3 and resets it to 0, so a held key fires roughly every 0.3
		// seconds.
		if( delayTime > 0.3f && Input.GetKey(KeyCode.Escape) )
		{
			Global.Manager.UI.Panel.BackBtnCtrl();
			delayTime = 0.0f;
		}

		if( delayTime < 1.0f )
		{
			delayTime += Time.deltaTime;
		}
    }

    protected void InitAudio()
    {
		// A Sound of 0 means no background music, and bgPlay stays null.
		if( Sound == 0 ) return;

		bgPlay = GameManager.Inst.InitBGM(Sound); 
    } 

    protected virtual void OnGameStart()
    {
    }

    protected virtual void OnGameTick( float tick )
    {
    }

    protected virtual void OnMouseDown()
    {
    }

    protected virtual void OnMouseUp()
    {
    }

    protected virtual void OnLeave()
    {
    }


	#region DragCamera / RageEvent / HealEvent
	
	protected void DragCameraMouseDown()
	{
		if( Global.Manager.UI.Panel.RageEvnet > 0 ) // RageEvent / HealEvent 상태에서는 움직임이 제한되어있다
		{
			return;
		}

		if( IEMoveBackground != null )
		{
			return;
		}
		
		IEMoveBackground = MoveBackground();
		StartCoroutine( IEMoveBackground );
	}

	protected void DragCameraMouseUp()
	{
		try
		{
			if(!press)
			{
				return;
			}
			// The cancel coroutine only clears its own field after half a second. A new drag
			// within that time stops it first.
			IECancleBackground = CancleMoveBackground();
			StopCoroutine(IEMoveBackground);
			StartCoroutine(IECancleBackground);
			IEMoveBackground = null;
			press = false;
		}
		catch( System.Exception ex )
		{
			AppLogger.OnException( ex , false );
		}
	}

	protected IEnumerator MoveBackground()
	{
		press = true;
		float prevXPos = Input.mousePosition.x;

		if( IECancleBackground != null )
		{
			StopCoroutine( IECancleBackground );
			IECancleBackground = null;
		}

		while( true )
		{
			float curXPos = Input.mousePosition.x; 

			// prevXPos is the x position at press time and is never updated. On every frame the
			// pointer is more than 100 pixels from it, the camera moves again, opposite the drag:
			// dragging right gives dir -1.
			if( Mathf.Abs(curXPos - prevXPos) > 100 )
			{
                float speed = Singleton<TableConst>.Instance.Camera_Drag_Speed;

				int dir = (curXPos > prevXPos) ? -1 : 1;
				Global.Manager.Battle.Now.DragMoveCamera( (speed * dir) );
			}

			yield return new WaitForEndOfFrame();
		 
		}
	}

	protected IEnumerator CancleMoveBackground()
	{
		yield return new WaitForSeconds(0.5f);
		IECancleBackground = null;
	}

	public void SetRageMode()
	{
		Global.Manager.Battle.Now.NewBeginRageMode();
	}
	
	public void SetHealMode()
	{
		Global.Manager.Battle.Now.NewBeginHealMode();
	}

	#endregion DragCamera / RageEvent / HealEvent
}
