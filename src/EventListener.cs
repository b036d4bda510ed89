using System;
using System.Collections.Generic;


/*
  * EventListener 사용법을 적어두겠습니다.
  * TestListener()라는 함수가 대리자가 된다고 가정하겠습니다.
  * 
  * 1. 사용법
  * 매개변수가 없는 TestListener함수는 그냥 등록(EventListener.RegistEvent()) / 제거(EventListener.RemoveEvent())만 하시면 됩니다.
  * 매개변수가 있는 TestListener함수는 어떤분의 버전으로 함수를 만드실것인지를 보시고 그 버전번호에 맞는 등록/제거를 하시면 됩니다.
  * (TestListener()함수가 매개변수가 있는 버전인경우)
  * 매개변수를 0개가지는, 1개를 가지는, 2개를 가지는, 3개를 가지는 버전이 있습니다.
  * 여러분은 등록 함수들 중에서 EventListener.RegistEvent( EventListener.OneParameterFunc NewListener ) 함수를 사용하시면 되며(매개변수 1개 버전),
  * OneParameterFunc 형식의 함수를 만들면 됩니다. 
  * 다시 말하면~
  * static void TestListener( object o )
  * {
  * 처리작업;
  * }
  * 이런식으로한개의 매개변수를 가진 함수를 자기가만들고...대리자로 등록해줍니다. EventListener.RegistEvent( TestListener); 아시겠죠?
  * TestListener()함수에서 처리해야할 일만 해주면 됩니다.
  * */


public class EventListener
{

	/// <summary>
	/// While false, every method below returns at once. Registrations made in that time are lost,
	/// not queued.
	/// </summary>
	public static bool bLive = true;

	/// 대리자의 이름, 대리자를 매핑시킨 매핑테이블
	public static Dictionary<string, NoParameterFunc> EventContainner =	new Dictionary<string, NoParameterFunc>();						//	매개 변수가 없는 이벤트를 가르킨다
	/// <summary>
	/// Each arity has its own table, so one name can exist in several. A trigger only reaches the
	/// table matching its argument count.
	/// </summary>
	public static Dictionary<string, OneParameterFunc> EventContainnerParameter1 = new Dictionary<string, OneParameterFunc>();			//	매개 변수가 하나만 있는 이벤트를 가르킨다
	public static Dictionary<string, TwoParameterFunc> EventContainnerParameter2 = new Dictionary<string, TwoParameterFunc>();			//	매개 변수가 2개가 있는 이벤트를 가르킨다
	public static Dictionary<string, ThreeParameterFunc> EventContainnerParameter3 = new Dictionary<string, ThreeParameterFunc>();			//	매개 변수가 3개가 있는 이벤트를 가르킨다


	/// <summary>
	/// 대리자 선언문
	/// </summary>
	public delegate void NoParameterFunc();															//	대리자는 무조건 Delegate를 사용합니다
	/// <summary>
	/// Listeners are keyed by their method's name, not by object. Two methods named TestListener on
	/// different classes share one key and fire together.
	/// </summary>
	public delegate void OneParameterFunc( object o );												//	Parameter도 최대 3개까지 있게 만들었습니다
	public delegate void TwoParameterFunc( object o1, object o2 );										//	Parameter도 최대 3개까지 있게 만들었습니다
	public delegate void ThreeParameterFunc( object o1, object o2, object o3 );										//	Parameter도 최대 3개까지 있게 만들었습니다


	/// <summary>
	/// 대리자 등록
	/// </summary>
	public static void RegistEvent( NoParameterFunc NewListener )
	{
		if ( bLive == false )
		{
			return;
		}

		// A null listener throws NullReferenceException here, before any table is touched.
		if ( EventContainner.ContainsKey( NewListener.Method.Name.ToString() ) == true )
		{
			// Combine appends, so registering the same delegate twice makes it run twice per
			// trigger. Listeners run in registration order.
			EventContainner
				[NewListener.Method.Name.ToString()] = (NoParameterFunc)System.Delegate.Combine( EventContainner
				[NewListener.Method.Name.ToString()],
				(NoParameterFunc)NewListener );
		}


		else
		{
			// The event name is the listener's method name. Triggering "TestListener" reaches
			// every listener whose method is called TestListener.
			EventContainner.Add( NewListener.Method
				.Name.ToString(), (NoParameterFunc)NewListener );


		}
	}

	//	매개변수 1개 형식으로 대리자 작업을 등록한것 
	public static void RegistEvent( OneParameterFunc NewListener )
	{
		if ( bLive == false )
		{
			return;
		}

		if ( EventContainnerParameter1.ContainsKey( NewListener.Method.Name.ToString() ) == true )
		{
			EventContainnerParameter1
				[NewListener.Method.Name.ToString()] = (OneParameterFunc)System.Delegate.Combine( EventContainnerParameter1
				[NewListener.Method.Name.ToString()],
				(OneParameterFunc)NewListener );
		}


		else
		{
			EventContainnerParameter1.Add( NewListener.Method
				.Name.ToString(), (OneParameterFunc)NewListener );


		}
	}


	//	매개변수 2개 형식으로 대리자 작업을 등록한것 
	public static void RegistEvent( TwoParameterFunc NewListener )
	{
		if ( bLive == false )
		{
			return;
		}

		if ( EventContainnerParameter2.ContainsKey( NewListener.Method.Name.ToString() ) == true )
		{
			EventContainnerParameter2
				[NewListener.Method.Name.ToString()] = (TwoParameterFunc)System.Delegate.Combine( EventContainnerParameter2
				[NewListener.Method.Name.ToString()],
				(TwoParameterFunc)NewListener );
		}


		else
		{
			EventContainnerParameter2.Add( NewListener.Method
				.Name.ToString(), (TwoParameterFunc)NewListener );


		}
	}



	//	매개변수 3개 형식으로 대리자 작업을 등록한것 
	public static void RegistEvent( ThreeParameterFunc NewListener )
	{
		if ( bLive == false )
		{
			return;
		}

		if ( EventContainnerParameter3.ContainsKey( NewListener.Method.Name.ToString() ) == true )
		{
			EventContainnerParameter3
				[NewListener.Method.Name.ToString()] = (ThreeParameterFunc)System.Delegate.Combine( EventContainnerParameter3
				[NewListener.Method.Name.ToString()],
				(ThreeParameterFunc)NewListener );
		}


		else
		{
			EventContainnerParameter3.Add( NewListener.Method
				.Name.ToString(), (ThreeParameterFunc)NewListener );


		}
	}

	/// <summary>
	/// 대리자 제거
	/// </summary>
	public static void RemoveEvent( NoParameterFunc RemoveListener )
	{
		if ( bLive == false )
		{
			return;
		}

		if ( EventContainner.ContainsKey( RemoveListener.Method.Name.ToString() ) == true )
		{
			// Remove takes out only the last matching entry. When none are left it stores null and
			// keeps the key. That is why triggers check for null, and why a later RegistEvent can
			// combine onto the null entry.
			EventContainner
				[RemoveListener.Method.Name.ToString()] = (NoParameterFunc)System.Delegate.Remove( EventContainner
				[RemoveListener.Method
				.Name.ToString()],
				(NoParameterFunc)RemoveListener );
		}
	}

	//	매개변수 1개 형식으로 대리자 작업을 제거한것 
	public static void RemoveEvent( OneParameterFunc RemoveListener )
	{
		if ( bLive == false )
		{
			return;
		}

		if ( EventContainnerParameter1.ContainsKey( RemoveListener.Method.Name.ToString() ) == true )
		{
			EventContainnerParameter1
				[RemoveListener.Method.Name.ToString()] = (OneParameterFunc)System.Delegate.Remove( EventContainnerParameter1
				[RemoveListener.Method
				.Name.ToString()],
				(OneParameterFunc)RemoveListener );
		}
	}

	//	매개변수 2개 형식으로 대리자 작업을 제거한것 
	public static void RemoveEvent( TwoParameterFunc RemoveListener )
	{
		if ( bLive == false )
		{
			return;
		}

		if ( EventContainnerParameter2.ContainsKey( RemoveListener.Method.Name.ToString() ) == true )
		{
			EventContainnerParameter2
				[RemoveListener.Method.Name.ToString()] = (TwoParameterFunc)System.Delegate.Remove( EventContainnerParameter2
				[RemoveListener.Method
				.Name.ToString()],
				(TwoParameterFunc)RemoveListener );
		}
	}

	//	매개변수 3개 형식으로 대리자 작업을 제거한것 
	public static void RemoveEvent( ThreeParameterFunc RemoveListener )
	{
		if ( bLive == false )
		{
			return;
		}

		if ( EventContainnerParameter3.ContainsKey( RemoveListener.Method.Name.ToString() ) == true )
		{
			EventContainnerParameter3
				[RemoveListener.Method.Name.ToString()] = (ThreeParameterFunc)System.Delegate.Remove( EventContainnerParameter3
				[RemoveListener.Method
				.Name.ToString()],
				(ThreeParameterFunc)RemoveListener );
		}
	}


	/// <summary>
	/// Drops every listener under this method name in this arity's table, not just the one passed
	/// in.
	/// </summary>
	public static void ClearEvent( NoParameterFunc RemoveListener )
	{
		if ( bLive == false )
		{
			return;
		}

		if ( EventContainner.ContainsKey( RemoveListener.Method.Name.ToString() ) == true )
		{
			EventContainner.Remove( RemoveListener.Method.Name.ToString() );
		}
	}

	//	매개변수 1개 형식으로 대리자 작업을 제거한것 
	public static void ClearEvent( OneParameterFunc RemoveListener )
	{
		if ( bLive == false )
		{
			return;
		}

		if ( EventContainnerParameter1.ContainsKey( RemoveListener.Method.Name.ToString() ) == true )
		{

			EventContainnerParameter1.Remove( RemoveListener.Method.Name.ToString() );
		}
	}

	//	매개변수 2개 형식으로 대리자 작업을 제거한것 
	public static void ClearEvent( TwoParameterFunc RemoveListener )
	{
		if ( bLive == false )
		{
			return;
		}

		if ( EventContainnerParameter2.ContainsKey( RemoveListener.Method.Name.ToString() ) == true )
		{
			EventContainnerParameter2.Remove( RemoveListener.Method.Name.ToString() );
		}
	}

	//	매개변수 3개 형식으로 대리자 작업을 제거한것 
	public static void ClearEvent( ThreeParameterFunc RemoveListener )
	{
		if ( bLive == false )
		{
			return;
		}

		if ( EventContainnerParameter3.ContainsKey( RemoveListener.Method.Name.ToString() ) == true )
		{
			EventContainnerParameter3.Remove( RemoveListener.Method.Name.ToString() );
		}
	}

	/// <summary>
	/// Removes the name from all four tables, whatever the arity.
	/// </summary>
	public static void ClearEvent( string RemoveListenerName )
	{												//	대리자 작업의 이름을 입력하면 해당대리자에 딸려있는 것들을 삭제 처리합니다
		if ( bLive == false )
		{
			return;
		}

		if ( EventContainner.ContainsKey( RemoveListenerName ) == true )
		{
			EventContainner.Remove( RemoveListenerName );
		}

		if ( EventContainnerParameter1.ContainsKey( RemoveListenerName ) == true )
		{
			EventContainnerParameter1.Remove( RemoveListenerName );
		}

		if ( EventContainnerParameter2.ContainsKey( RemoveListenerName ) == true )
		{
			EventContainnerParameter2.Remove( RemoveListenerName );
		}

		if ( EventContainnerParameter3.ContainsKey( RemoveListenerName ) == true )
		{
			EventContainnerParameter3.Remove( RemoveListenerName );
		}
	}

	public static void ClearAllEvent()
	{									//	대리자 작업을 남김없이 제거합니다.
		if ( bLive == false )
		{
			return;
		}

		// The tables are replaced after clearing, so a reference held to an old table stays valid
		// but empty.
		EventContainner.Clear();
		EventContainner = new Dictionary<string, NoParameterFunc>();

		EventContainnerParameter1.Clear();
		EventContainnerParameter1 = new Dictionary<string, OneParameterFunc>();

		EventContainnerParameter2.Clear();
		EventContainnerParameter2 = new Dictionary<string, TwoParameterFunc>();

		EventContainnerParameter3.Clear();
		EventContainnerParameter3 = new Dictionary<string, ThreeParameterFunc>();
	}




	/// <summary>
	///  이벤트 트리거(발동)
	/// </summary>
	public static void TriggerEvent( string EventName )
	{
		if ( bLive == false )
		{
			return;
		}

		// Keys left holding null after RemoveEvent are skipped here.
		if ( EventContainner.ContainsKey( EventName ) == true && EventContainner[EventName] != null )
		{
			// The delegate is read once and then invoked. Registrations or removals made by a
			// listener during the call only affect later triggers. An exception in one listener
			// stops the ones after it.
			EventContainner[EventName]();
		}
	}

	public static void TriggerEvent( string EventName, object Parameter )
	{										//	대리자 작업을 발동시키는데 매개변수가 1개인 버전입니다
		if ( bLive == false )
		{
			return;
		}

		if ( EventContainnerParameter1.ContainsKey( EventName ) == true && EventContainnerParameter1[EventName] != null )
		{
			EventContainnerParameter1[EventName]( Parameter );
		}
	}

	public static void TriggerEvent( string EventName, object Parameter1, object Parameter2 )
	{						//	대리자 작업을 발동시키는데 매개변수가 2개인 버전입니다
		if ( bLive == false )
		{
			return;
		}

		if ( EventContainnerParameter2.ContainsKey( EventName ) == true && EventContainnerParameter2[EventName] != null )
		{
			EventContainnerParameter2[EventName]( Parameter1, Parameter2 );
		}
	}

	public static void TriggerEvent( string EventName, object Parameter1, object Parameter2, object Parameter3 )
	{		//	대리자 작업을 발동시키는데 매개변수가 3개인 버전입니다
		if ( bLive == false )
		{
			return;
		}

		if ( EventContainnerParameter3.ContainsKey( EventName ) == true && EventContainnerParameter3[EventName] != null )
		{
			EventContainnerParameter3[EventName]( Parameter1, Parameter2, Parameter3 );
		}
	}
}
