/*
 * Builds a settings screen from configuration data: single buttons, two-button toggle pairs for
 * screen mode and auto-run, and volume sliders. Each control's listener passes a fixed command key
 * to ButtonClick or SliderMove. Init creates the controls and fades them in. Closing or returning
 * to the title starts a fade-out with isExit set. update then waits for the canvas fade to finish
 * before dispose destroys the controls and picks the next scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class SSystem:SBase
{

	
	/// <summary>
	/// These keys are also the case labels in ButtonClick and SliderMove, so each listener's
	/// captured key selects its action there.
	/// </summary>
	private const string KEY_CLOSE="cmdClose";
	private const string KEY_TITLE="cmdTitle";
	private const string KEY_FULL="cmdFull";
	private const string KEY_WIN="cmdWin";
	private const string KEY_AUTO_ON="cmdAutoOn";
	private const string KEY_AUTO_OFF="cmdAutoOff";
	private const string KEY_BGM="cmdBGM";
	private const string KEY_SE="cmdSE";
	private const string KEY_VOICE="cmdVoice";

	private bool isTittle;
	private DSetting data;

	UButton btnClose;
	UButton btnTitle;
	
	UButton[] ckbtns_Screen;
	UButton[] ckbtns_Auto;

	List<USlider> sliders;

	Texture2D[] bmps;
	Texture2D[] bmpsSlider;

	List<GameObject> fadeList;
	bool isExit;
	bool isBackTitle;
	
	/// <summary>
	/// The constructor body does not set isTittle; only build assigns it, from the boxed flag.
	/// </summary>
	public SSystem(bool isTittle):base(isTittle){
	}

	public override void build(object o) {
		this.isTittle=(bool)o;
	}

	/// <summary>
	/// The close button is always created here, and FadeScene and dispose use it without a null
	/// check. btns must be assigned before SetBtn runs, or buttons are only logged instead of
	/// collected.
	/// </summary>
	public override void Init() {
		btns= new List<UButton>();
		this.data=OVal.data.system.Setting;

		if (isTittle) {
			UCanvas.SetTempBackground( OBitmap.LoadBitmap("Game/Graphics/Background/"+OVal.data.system.Title.titleImage.strName));
		}
		// The background is replaced only when a UI image name is configured.
		if (data.BackImage.strName.Length>0) {
			UCanvas.SetBackground( OBitmap.LoadBitmap("Game/Graphics/UI/"+data.BackImage.strName));
		}
		
		if(data.ShowTitle){
			btnTitle=SetBtn(data.TitleButton,KEY_TITLE);
		}
		if(data.ShowFull){
			// Index 0 (full screen) starts checked and index 1 (window) unchecked.
			ckbtns_Screen=new UButton[2];
			ckbtns_Screen[0]=SetCheckBtn(data.FullButton,KEY_FULL,true);
			ckbtns_Screen[1]=SetCheckBtn(data.WinButton,KEY_WIN,false);
		}
		if(data.ShowAuto){
			ckbtns_Auto=new UButton[2];
			// Both buttons start from the current autoRun value, so exactly one of them is
			// checked.
			ckbtns_Auto[0]=SetCheckBtn(data.AutoOn,KEY_AUTO_ON,OVal.system.autoRun);
			ckbtns_Auto[1]=SetCheckBtn(data.AutoOFF,KEY_AUTO_OFF,!OVal.system.autoRun);
		}

		btnClose=SetBtn(data.CloseButton,KEY_CLOSE);

		if(data.ShowBGM||data.ShowSE||data.ShowVoice){
			sliders=new List<USlider>();
			// Every slider shares these two textures: index 0 is passed to SetSliderPic first and
			// index 1 second. Each slider's maximum is 100.
			bmpsSlider=new Texture2D[]{
				OBitmap.LoadBitmap("Game/Graphics/UI/"+data.BarNone.strName),
				OBitmap.LoadBitmap("Game/Graphics/UI/"+data.BarMove.strName)
			};
			if(data.ShowBGM)
				sliders.Add(SetSlider(bmpsSlider,data.BGMX,data.BGMY,OVal.system.BgmV,100,KEY_BGM));
			if(data.ShowSE)
				sliders.Add(SetSlider(bmpsSlider,data.SEX,data.SEY,OVal.system.SeV,100,KEY_SE));
			if(data.ShowVoice)
				sliders.Add(SetSlider(bmpsSlider,data.VoiceX,data.VoiceY,OVal.system.VoiceV,100,KEY_VOICE));
		}
		
		// The fade goes from 0 to 255 with isExit false, so update keeps polling the back key.
		FadeScene(0,255,false);
	}
	
	List<UButton> btns;
	public List<UButton> GetSsystemButtons(){
		return btns;
	}
	
	/// <summary>
	/// Loads the normal image, then the hover image. If the normal image fails to load, it returns
	/// null without creating a control. Only buttons made here are added to btns.
	/// </summary>
	public UButton SetBtn(DButtonIndex button,string cmdType){
		bmps=new Texture2D[2];
		bmps[0]=OBitmap.LoadBitmap("Game/Graphics/Button/"+OVal.data.system.Buttons[button.iIndex].dfnBtnNormal.strName);
		bmps[1]=OBitmap.LoadBitmap("Game/Graphics/Button/"+OVal.data.system.Buttons[button.iIndex].dfnBtnHover.strName);
		if(bmps[0]==null){
			return null;
		}
		UButton btn=new UButton(UCanvas.UIRoot);
		btn.SetBtnBG(bmps);
		btn.SetBtnLocation(button.x, button.y);
		if(btns==null){
			Debug.Log("null");
		}else{
			btns.Add(btn);
		}
		btn.btn.onClick.AddListener(()=>ButtonClick(cmdType));
		return btn;
	}
	
	public UButton SetCheckBtn(DButtonIndex button,string cmdType,bool selected){
		// The image order is the reverse of SetBtn: hover first, then normal.
		bmps=new Texture2D[2];
		bmps[0]=OBitmap.LoadBitmap("Game/Graphics/Button/"+OVal.data.system.Buttons[button.iIndex].dfnBtnHover.strName);
		bmps[1]=OBitmap.LoadBitmap("Game/Graphics/Button/"+OVal.data.system.Buttons[button.iIndex].dfnBtnNormal.strName);
		if(bmps[0]==null){
			return null;
		}
		UButton btn=new UButton(UCanvas.UIRoot);
		btn.SetBtnBG(bmps);
		btn.SetBtnLocation(button.x, button.y);
		btn.SetChecked(selected);
		btn.btn.onClick.AddListener(()=>ButtonClick(cmdType));
		return btn;
	}

	public USlider SetSlider(Texture2D[] txs,int left,int top,float value,float maxValue,string type){
		USlider slider=new USlider(UCanvas.UIRoot);
		slider.SetSliderPic(txs[0],txs[1]);
		slider.SetLocation(left,top);
		slider.SetValue(value, maxValue , 0);
		slider.slider.onValueChanged.AddListener((float v)=>SliderMove(type,v));
		return slider;
	}
	
	/// <summary>
	/// The value is truncated to an int, so 57.8 stores 57. The BGM slider also sets BGS volume.
	/// Unknown keys are ignored.
	/// </summary>
	public void SliderMove(string type,float value){		
		switch(type){
			case KEY_BGM:
				OAudio.SetBgmVolumeGame((int)value);
				OAudio.SetBgsVolumeGame((int)value);
				OVal.system.BgmV=(int)value;
				break;
			case KEY_SE:
				OAudio.SetSeVolumeGame((int)value);
				OVal.system.SeV=(int)value;
				break;
			case KEY_VOICE:
				OAudio.SetVoiceVolumeGame((int)value);
				OVal.system.VoiceV=(int)value;
				break;
		}
	}
	
	public void ButtonClick(string type){
		switch(type){
			case KEY_CLOSE:
				backScene();
				break;
			case KEY_TITLE:
				isBackTitle=true;
				backScene();
				break;
			case KEY_FULL:
				// Setting both buttons of a pair keeps exactly one checked.
				ckbtns_Screen[0].SetChecked(true);
				ckbtns_Screen[1].SetChecked(false);
				break;
			case KEY_WIN:
				ckbtns_Screen[0].SetChecked(false);
				ckbtns_Screen[1].SetChecked(true);
				break;
			case KEY_AUTO_ON:
				OVal.system.autoRun=true;
				ckbtns_Auto[0].SetChecked(true);
				ckbtns_Auto[1].SetChecked(false);
				break;
			case KEY_AUTO_OFF:
				OVal.system.autoRun=false;
				ckbtns_Auto[0].SetChecked(false);
				ckbtns_Auto[1].SetChecked(true);
				break;
		}
	}

	/// <summary>
	/// Once an exit fade has started, back-key input is no longer read. dispose runs only after
	/// UCanvas reports the fade has ended.
	/// </summary>
	public override void update() {
		if(isExit&&!UCanvas.isFade){
			dispose();
		}else{
			updateKey();
		}
	}
	
	public void updateKey() {
		if(OInput.BackButton) {
			OInput.TouchLDX=0;
			backScene();
		}
	}
	void backScene(){
		FadeScene(255,0,true);
	}

	public void FadeScene(int start,int end,bool isExit){
		// The list is rebuilt on each call, so it holds only the optional controls that were
		// actually created.
		fadeList=new List<GameObject>();
		fadeList.Add(UCanvas.senceBG.gameObject);
		fadeList.Add(btnClose.btn.gameObject);
		if(btnTitle!=null){
			fadeList.Add(btnTitle.btn.gameObject);
		}
		if(ckbtns_Screen!=null&&ckbtns_Screen[0]!=null){
			fadeList.Add(ckbtns_Screen[0].btn.gameObject);
		}
		if(ckbtns_Screen!=null&&ckbtns_Screen[1]!=null){
			fadeList.Add(ckbtns_Screen[1].btn.gameObject);
		}
		if(ckbtns_Auto!=null&&ckbtns_Auto[0]!=null){
			fadeList.Add(ckbtns_Auto[0].btn.gameObject);
		}
		if(ckbtns_Auto!=null&&ckbtns_Auto[1]!=null){
			fadeList.Add(ckbtns_Auto[1].btn.gameObject);
		}

		if(data.ShowBGM||data.ShowSE||data.ShowVoice){
			foreach(USlider slider in sliders){
				fadeList.Add(slider.slider.gameObject);
			}
		}
		
		UCanvas.FadeInit(fadeList,start,end,5);
		// The flag is set after FadeInit, so update checks isFade for this new fade.
		this.isExit=isExit;
	}
	

	public override void dispose() {
		btnClose.DestroyBtn();
		if(btnTitle!=null){
			btnTitle.DestroyBtn();
		}
		if(ckbtns_Screen!=null&&ckbtns_Screen[0]!=null){
			ckbtns_Screen[0].DestroyBtn();
		}
		if(ckbtns_Screen!=null&&ckbtns_Screen[1]!=null){
			ckbtns_Screen[1].DestroyBtn();
		}
		if(ckbtns_Auto!=null&&ckbtns_Auto[0]!=null){
			ckbtns_Auto[0].DestroyBtn();
		}
		if(ckbtns_Auto!=null&&ckbtns_Auto[1]!=null){
			ckbtns_Auto[1].DestroyBtn();
		}
		
		if(data.ShowBGM||data.ShowSE||data.ShowVoice){
			foreach(USlider slider in sliders){
				slider.DestroySlider();
			}
		}
		
		// After a title request, the canvas is cleared unless the screen came from the title. The
		// next scene is then SStart when SkipTitle is set, otherwise STitle. Without a title
		// request, if OVal.isEnd is false the screen returns to the title, the custom UI at
		// CUIFromIndex, or SGame. If OVal.isEnd is true, no scene is set here.
		UCanvas.UIInit();
		
		if(isBackTitle){
			if(!isTittle){
				OVal.canvas.Clear();
			}
			if(OVal.data.system.SkipTitle){
				OVal.scene=new SStart();
			}else{
				OVal.scene=new STitle(false);
			}
		}else if(!OVal.isEnd){
			if(isTittle){
				OVal.scene=new STitle(false);
			}else{
				if(OVal.CUIFromIndex!=-1){
					OVal.scene=new SCUI(OVal.CUIFromIndex);
				}else{
					OVal.scene=new SGame();
				}
			}
		}
	}
	

}
