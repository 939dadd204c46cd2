/*
 * Routes framework messages by function name to static methods of FacadeHandler. DefaultHandler
 * forwards Handle, HandleGet and HandleReturn to the dispatcher with FacadeHandler as the target
 * type. FacadeHandler's static constructor installs it as the message handler, so routing starts
 * once the class is first touched.
 */
using UnityEngine;
using PROTOCOL;
using Teldetec.Framework.Message;

namespace GameMessage.Private
{
	class DefaultHandler : IMsgHandler
	{
		public bool Handle(string functionName, params object[] msg)
		{
			return Teldetec.Framework.Message.Dispatcher.DispatchStatic(functionName, typeof(FacadeHandler), msg);
		}

		public void HandleGet<T>(string functionName, ref T obj, params object[] msg) where T : class
		{
			obj = Dispatcher.DispatchRef<T>(null, typeof(FacadeHandler), functionName, msg);
		}

		public T HandleReturn<T>(string functionName, params object[] msg)
		{
			return Dispatcher.DispatchReturn<T>(null, typeof(FacadeHandler), functionName, msg);
		}
	}

	public class FacadeHandler
	{
		static FacadeHandler()
		{
			// 디폴트 핸들러 설정
			Teldetec.Framework.Message.MsgHandler.SetMsgHandler(new GameMessage.Private.DefaultHandler());
		}
		//// 딱히 할 일은 없지만 초기화를 촉발하기 위해서 필요한 함수.
		public static void Init()
		{
		}

		/// <summary>
		/// Reached by name through DefaultHandler; returns true after the game network singleton
		/// disconnects.
		/// </summary>
		public static bool OnDisconnect()
		{
			PROTOCOL.BaseNet_Game.GetInstance().Disconnect();
			return true;
		}

		public static bool OnQuit()
		{
			PROTOCOL.BaseNet_Game.GetInstance().QuitProcess();
			return true;
		}

		//	테스트 함수
		public static bool OnTest()
		{
			NDebug.Log("FacadeHandler Test()");
			return true;
		}
	}
}
