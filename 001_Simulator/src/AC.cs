using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class AC {
	
	/// <summary>
	/// value를 접근할 시 int를 바꿔야된다 
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct ACFloat {
		/// <summary>
		/// f and i overlay the same four bytes, so XOR on i scrambles the float's bit pattern in
		/// place, while ack is stored after them.
		/// </summary>
		[FieldOffset(0)]
		public float f;
		[FieldOffset(0)]
		public int i;
		[FieldOffset(4)]
		public int ack;
		
		public ACFloat(float v, int k = 0) {
			i = 0;
			f = v;
			ack = k;
			i = i ^ ack;
		}
		
		public float value {
			get {
				// The getter unmasks i, copies the float, then masks it again, so the stored bits
				// are never left readable after a read.
				i = i ^ ack;
				float t = f;
				i = i ^ ack;
				return t;
			}
			set {
				// The plain float is written first and then masked with a fresh key.
				f = value;
				ack = Instance.NewKey;
				i = i ^ ack;
			}
		}
	}
	
	public struct ACInt32 {
		public int i;
		public int ack;
		
		public ACInt32(int v) {
			i = v;
			ack = Instance.NewKey;
			i = i ^ ack;
		}
		
		public int value {
			get {
				// For example, with value 5 and ack 1030, the stored i is 1027, and 1027 ^ 1030
				// gives back 5.
				return (i ^ ack);
			}
			set {
				ack = Instance.NewKey;
				i = value ^ ack;
			}
		}
		
		public void Add(int cnt) {
			value = value + cnt;
		}
	}
	
	public struct ACInt64 {
		public long i;
		public int ack;
		
		public ACInt64(int v) {
			i = v;
			ack = Instance.NewKey;
			i = i ^ ack;
		}
		
		public long value {
			get {
				return (i ^ ack);
			}
			set {
				ack = Instance.NewKey;
				i = value ^ ack;
			}
		}
		
		public void Add(int cnt) {
			value = value + cnt;
		}
	}
	
	public enum ACTYPE {
		NONE,
		MEM,
		MAP,
		MAX,
	}
	
	public interface IAC {
		
		int ack {
			get;
		}
		
		void InitCloneCAC(int nk);
		void UpdateACK(int nk);
		void UpdateCACK(int nk);
		bool Invalid();
	}

	public bool ischecked { get; private set; }
	
	static AC _instance;
	public static AC Instance {
		get {
			if(_instance == null) {
				_instance = new AC();
			}
			
			return _instance;
		}
	}

	public int CntMH { get; set; }
	
	int UPDATELIMIT = 57;
	int cntUpdate = 0;

	List<IAC> aclist = new List<IAC>();
	public int Count { get { return aclist.Count; } }
	
	public void ClearAll() {
		CntMH = 0;
		aclist.Clear();		
	}
	
	public void UpdateInvoke() {
		// Rekeys at most UPDATELIMIT entries per call, starting from the cursor. With 120 entries,
		// calls cover 0–56, then 57–113, then 114–119, and the cursor then wraps to 0.
		int su = cntUpdate;
		cntUpdate += UPDATELIMIT;
		
		if(cntUpdate >= aclist.Count) {
			cntUpdate = aclist.Count;
		}
		
		for(; su < cntUpdate; ++su) {
			aclist[su].UpdateACK(NewKey);
			aclist[su].UpdateCACK(NewKey);
		}
		
		if(cntUpdate >= aclist.Count) {
			cntUpdate = 0;
		}
	}
	
	public void Check(IAC o) {
		// ReportAC sets ischecked, so only the first invalid object triggers a report.
		if(!ischecked && o.Invalid()) {
			AC.Instance.ReportAC(ACTYPE.MEM);
		}
	}
	
	public void AddACO(IAC o) {
		// The object gets its first key before it joins the rekey rotation.
		o.InitCloneCAC(NewKey);
		aclist.Add(o);
	}
	
	public void DelACO(IAC o) {
		// Steps the cursor back one, floored at zero, because Remove shifts later entries down.
		if(--cntUpdate < 0) cntUpdate = 0;
		aclist.Remove(o);
	}
	
	public void ReportAC(ACTYPE t) {
		PROTOCOL.GAME.GS_AC_CONTROL_INFO_NFY packet = new PROTOCOL.GAME.GS_AC_CONTROL_INFO_NFY();
		packet.Type = (byte)t;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_AC_CONTROL_INFO_NFY, packet);
		ischecked = true;
	}
	

	/// <summary>
	/// Keys range from 1024 to Int32.MaxValue - 2, because the int overload of Random.Range
	/// excludes its maximum.
	/// </summary>
	public int NewKey { get { return UnityEngine.Random.Range(1024, Int32.MaxValue - 1); } }
	
}
