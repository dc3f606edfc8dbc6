/*
 * Polls Unity mouse and touch input once per frame in InputProcess and publishes it as static
 * fields: position in canvas units, the down, move, up, pressing and long-press flags, and Escape
 * as the back button. On release it also runs close buttons of the current SCUI, SSystem, SFile or
 * SReplay scene. OnTouchClick lets one reader consume each release.
 */
using System;
using UnityEngine;
using System.Timers;
using Assets.A.Module.Cloud;

public class OInput
{
	public static bool OnPressing;
	public static bool OnTouchDown;
	public static bool OnTouchLong;
	public static bool OnTouchMove;
	public static bool OnTouchUp;
	public static float TouchX;
	public static float TouchLDX;
	public static float TouchRDX;
	public static float TouchY;
	public static float TouchDY;
	public static int iSliceDistance = 150;
	
	public static bool BackButton;
	public static bool HomeButton;
	public static bool MenuButton;
	public static int mouseHoldDownFrame;
	/// <summary>
	/// The i touch number .
	/// </summary>
	public static int iTouchNum;

    [System.Runtime.InteropServices.DllImport("__Internal")]
    public static extern void IsValidClick();

    public static void SendValidClickToIOS()
    {
        try
        {
            IsValidClick();
        }
        catch (Exception ex)
        {
            OVal.print(ex.Message);
        }
    }

	/// <summary>
	/// U除非触摸的状态 U
	/// </summary>
	/// <returns></returns>
	public static bool OnTouchClick() {
		// Consumes the release flag and sets the coordinates to -1, so only the first caller in a
		// frame sees the click; InputProcess clears the flag again at the start of each frame.
		if (OnTouchUp) {
			TouchX = -1;
			TouchY = -1;
			OnTouchUp = false;
			return true;
		}
		return false;
	}

	/// <summary>
	/// 触控解析U
	/// </summary>
	/// <param name="isSkipFrame">帧U</param>
	public static void InputProcess(ref bool isSkipFrame)
    {
		float cavasZoom = OVal.GameCavasZoom;;
		float TouchTemX = Input.mousePosition.x / cavasZoom;
		//Note at ScreenToWorld,the y coordinate is incerted so we dont have to uxit inside Scene.cs
		float TouchTemY = (Screen.height - Input.mousePosition.y - OVal.marginTB2) / cavasZoom;
		TouchX = TouchTemX;
		TouchY = TouchTemY;
		OnTouchUp = false;
		// 安卓的返回键（Unity 报作 Escape）；返回键和右键（SCUI 的退出）的这一帧要更新场景，场景才看得到
		BackButton = Input.GetKeyDown(KeyCode.Escape);
		if (BackButton || Input.GetMouseButtonUp(1))
			isSkipFrame = false;
		if (Input.GetMouseButtonDown(0)){
			isSkipFrame = false;
			OnTouchUp = false;
			OnTouchDown = true;
			float TouchTemXR = TouchTemX;
			TouchRDX = TouchTemXR;
			TouchLDX = TouchTemXR;
			TouchX = TouchTemXR;
			// The press position is kept in TouchLDX, TouchRDX and TouchDY as the origin for
			// drags.
			TouchY = TouchDY = TouchTemY;
			OnTouchMove = true;
            if (Application.platform != RuntimePlatform.IPhonePlayer)
            {
                iTouchNum = 1;
            }
		}
        if (Input.GetMouseButtonUp(0))
        {
			isSkipFrame = false;
			OnTouchUp = true;
			OnTouchDown = false;
			OnTouchMove = false;
			mouseHoldDownFrame = 0;
			OnPressing = false;
            if (Application.platform != RuntimePlatform.IPhonePlayer)
            {
                iTouchNum = 0;
            }
            if (OnTouchLong && OVal.bStartEventRecord)
            {
                OVal.bStartEventRecord = false;
                OVal.SaveEventTimeRecord();             
            }
			OnTouchLong = false;
			if (OVal.scene != null)
			{
				if (OVal.scene is SCUI) 
				{
					SCUI scene = OVal.scene as SCUI;
					DCustomUiItem[] items = scene.GetScuiItems ();
					if (items.Length > 0) 
					{
						var list = scene.GetScuiButtons ();
						// Buttons are tested from last to first, and only the first hit runs; in
						// SSystem any hit runs "cmdClose".
						for (int i = list.Count - 1; i >= 0; i--) 
						{
							if (list [i].isInRange ()) 
							{
								scene.cmdButton (list [i]);
								break;
							}
						}
					} 
				} 
				else if (OVal.scene is SSystem) 
				{
					SSystem scene = OVal.scene as SSystem;
					var list = scene.GetSsystemButtons ();
					for (int i = list.Count - 1; i >= 0; i--) 
					{
						if (list [i].isInRange ()) 
						{
							scene.ButtonClick ("cmdClose");
							break;
						}
					}
				}
				else if (OVal.scene is SFile) 
				{
					SFile scene = OVal.scene as SFile;
					if(scene.BtnClose.isInRange ()){
						scene.CloseBtnClick ();
					}
				}
				else if (OVal.scene is SReplay) 
				{
					SReplay scene = OVal.scene as SReplay;
					if(scene.BtnClose.isInRange ()){
						scene.CloseBtnClick ();
					}
				}
			}
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            int iOldNum = iTouchNum;
            iTouchNum = Input.touchCount;
            // On iPhone the count comes from touchCount, and a change between two nonzero counts
            // resets TouchLDX to 0.
            if (iOldNum != iTouchNum && iOldNum != 0 && iTouchNum != 0)
            {
                TouchLDX = 0;
            }
        }


		if (Input.GetMouseButton(0)){
			isSkipFrame = false;
			// 1/10 时间，大触发状态
			mouseHoldDownFrame++;
			// At 60 frames per second OnPressing turns on at the 7th held frame (more than 6) and
			// OnTouchLong at the 49th (more than 48).
			if (mouseHoldDownFrame > OVal.GameFPS * 0.1f){
				OnPressing = true;
			}
			// 8/10时间，大触摸和长时间
			if (mouseHoldDownFrame > OVal.GameFPS * 0.8f){
				OnTouchLong = true;
			}
		}

        
	}
}
