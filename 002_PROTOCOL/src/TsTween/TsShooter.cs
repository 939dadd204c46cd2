using UnityEngine;
using System;

using TsTween;


namespace TsTween
{	
	#region IPathFunc
	/// <summary>
	/// Shared by editor and runtime shooters so both expose the same path function.
	/// </summary>
	public interface IPathFunc
	{
		PathFunc PathFunc { get; set; }
	}
	#endregion

	#region IEditShooter - for Editor
	/// <summary>
	/// 주인공을 목표방향으로 발사하기 위해서 필요한 파라메터들을 유니티 에디터에서 얻어오기위한 인터페이스
	/// </summary>
	public interface IEditShooter
		: IPathFunc
	{
		void Play();

		void Stop();

		void Update();

		Transform DestTrans { get; set; }
		
		void CloneFunctorFrom( IEditShooter src );

		/// <summary>
		/// Unlike CloneFunctorFrom, this returns a result, so callers can tell whether the copy
		/// took place.
		/// </summary>
		bool CopyFrom( IEditShooter src );
	}
	#endregion
	
	#region IShooter
	/// <summary>
	/// 주인공을 목표방향으로 발사하기 위해서 필요한 파라메터를 외부에서 제어할 수 있게끔 하기위한 인터페이스
	/// </summary>
	public interface IShooter
	{
		/// <summary>
		/// Events hold their subscribers alive, so owners detach handlers before the shooter
		/// outlives them.
		/// </summary>
		event System.Action OnFinish;
		event System.Action<float> OnUpdate;
		
		Vector3 Departure { get; set; }
		Vector3 Destination { get; set; }
		float Duration { get; set; }
		
		void Fire();
	}
	#endregion
}
