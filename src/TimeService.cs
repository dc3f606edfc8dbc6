/*
 * Keeps a game clock started from a server time, moving it forward by real time each frame through
 * TimeUpdate. Tick raises OnTimer about once a second with the seconds gathered, and every
 * VERIFYTIME seconds asks OMain for the server time again unless EnableVerify turned that off.
 */
using UnityEngine;
using System;

public class TimeService {

	static TimeService mInstance;
	public static float VERIFYTIME = 300; //5分钟校准时间
	public static event Action<float> OnTimer;
	
	private float elapsedTime;
	private float deltaTime;

	private DateTime serverTime;
	private DateTime nowTime;
	private int timeStamp;
	private float realTime;

	/// <summary>
	/// Created lazily on first access and shared by all callers.
	/// </summary>
	public static TimeService Instance
	{
		get{
			if(null == mInstance){
				mInstance = new TimeService();
			}
			return mInstance;
		}
	}
	
	private bool enableVerify = true;
	
	public void VerifyWithServer(int year , int month , int day , int hour , int min , int sec , int timestate)
	{
		// Starts the clock at the given server time and restarts both counters, so the next
		// OnTimer and check count from here.
		serverTime = new DateTime(year , month , day , hour , min , sec);
		nowTime=serverTime;
		timeStamp=timestate;
		elapsedTime = 0;
		deltaTime = 0;
	}
	
	public void ResetTime()
	{
		deltaTime = 0;
		elapsedTime = 0;
	}
	
	public void TimeUpdate()
	{
		//计算和上一帧一共经历了多少时间
		float time = Time.realtimeSinceStartup;
		// realTime starts at 0, so the first call's delta is the whole time since startup.
		float realDeltaTime = time - realTime;
		realTime = time;
		Tick(realDeltaTime);
	}
	
	
	private void Tick(float realDeltaTime)
	{
			nowTime = nowTime.AddSeconds(realDeltaTime);
			deltaTime += realDeltaTime;
			if(deltaTime >= 1)
			{
				if(OnTimer!=null){
					// Receives the gathered time, e.g. 0.4-second frames fire at 1.2, not exactly
					// 1.
					OnTimer(deltaTime);
				}
				deltaTime = 0;
			}
			elapsedTime += realDeltaTime;
			if(enableVerify && elapsedTime >= VERIFYTIME)
			{
				elapsedTime = 0;
				OMain.GetInstance().GetServertime();
			}
	}
	
	public DateTime GetNowTime()
	{
		return nowTime;
	}
	
	public int GetTimeStamp()
	{
		return timeStamp;
	}
	
	public void EnableVerify(bool enable)
	{
		enableVerify = enable;
	}
}
