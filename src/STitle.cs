/*
 * Runs the title screen, either fading a logo in and out first or going straight to the title
 * menu. Init picks the path: with a logo it fades it in and sets waitFrames, and each update then
 * counts waitFrames down before fadeOutLogo fades the logo out and sets toTitle and logEnd. After
 * that wait, StartNormal builds the title buttons from the system data and fades them in with the
 * background. A button click goes through buttonClick to DealSelect, which disposes this screen
 * and replaces OVal.scene with the chosen screen.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System.Collections.Generic;

public class STitle:SBase
{
	[DllImport("__Internal")]
	static extern void iOSAlertEndMes();
	
	/// <summary>
	/// Comes from build and gates the logo, the BGM start and all update logic; when false, update
	/// does nothing.
	/// </summary>
	private bool isRun;//是否自动播放动画
	private bool toTitle;//是否至标题界面
	private bool logEnd;//是否至logo动画结束
	
	private int fadeFrames;//过渡画面的帧数
	private int waitFrames;//整个界面需要停顿的帧数
	
	private DTitle data;
	private Texture2D[] bmps;
	private UButton[] btns;
	List<GameObject> fadeList;
	string[] types;	
	
	public STitle(bool IsRun):base(IsRun){
		if(IsRun)
			OVal.print(">>> STitle : 标题界面正在运行");
	}
	
	public override void build(object o) {
		// Throws if o is not a boxed bool.
		this.isRun=(bool)o;
	}
	
	public override void Init() {
		OVal.print(">>> STitle : 标题界面初始化");
		OVal.scene=this;
		OVal.canvas.Clear();
		data=OVal.data.system.Title;
		OAudio.StopBGS();
		OAudio.StopVoice();
		
		//是否存在标题动画并且是初始化则有运行标题动画
		if(data.showLogo && data.logoImage.strName.Length>0 && isRun){
			// Logo path: 40-frame fade in, then an 80-frame wait before the 40-frame fade out
			// starts.
			fadeFrames=40;
			StartLogo();
		} else {
			fadeFrames=20;
			StartNormal();
		}
	}
	
	void StartLogo()
	{
		//播放标题动画
		UCanvas.SetBackground(OBitmap.LoadBitmap("Game/Graphics/UI/"+data.logoImage.strName));
		FadeScene(0,255,fadeFrames);
		// Holds the logo for the fade-in plus the same length again, e.g. 40*2=80 frames.
		waitFrames=fadeFrames*2;
	}
	void StartNormal()
	{
		// Cleared here so the next update goes to fadeOutLogo instead of calling StartNormal
		// again; logEnd stays true, so that call does nothing.
		toTitle=false;
		//显示标题正常界面
		UCanvas.SetBackground(OBitmap.LoadBitmap("Game/Graphics/Background/"+data.titleImage.strName));
		if(btns!=null)
		{
			foreach(UButton b in btns)
			{
				if(b!=null)b.DestroyBtn();
			}
		}

		// Set when any defined button's normal image is at least 480x270; the buttons are then
		// built last to first instead of first to last.
		bool showShort=false;
		DButton[] buttons=OVal.data.system.Buttons;
		if(buttons!=null){
			for(int i=0; i<buttons.Length; i++){
				Texture2D[] bmps0 = new Texture2D[]{
					OBitmap.LoadBitmap("Game/Graphics/Button/"+buttons[i].dfnBtnNormal.strName),
					OBitmap.LoadBitmap("Game/Graphics/Button/"+buttons[i].dfnBtnHover.strName)
				};
				if(bmps0[0].height>=270 && bmps0[0].width>=480){
					showShort=true;
					break;
				}
			}
		}
		
		btns=new UButton[data.buttons.Length];
		// A title button's position in data.buttons picks its action, e.g. position 2 is CG.
		types=new string[]{"NewGame", "LoadGame", "CG", "BGM", "Setting", "Exit"};
		
		//载入按钮并设置
		if(showShort){
			for(int index=btns.Length-1;index>=0;index--)
			{
				DButton button=OVal.data.system.Buttons[data.buttons[index].iIndex];
				if(button.dfnBtnNormal.IsNull() || button.dfnBtnNormal.IsNull()){
					continue;
				}
				UButton b=new UButton(UCanvas.UIRoot);
				b.SetBtnLocation(data.buttons[index].x,data.buttons[index].y);
				bmps=new Texture2D[]{
					OBitmap.LoadBitmap("Game/Graphics/Button/"+button.dfnBtnNormal.strName),
					OBitmap.LoadBitmap("Game/Graphics/Button/"+button.dfnBtnHover.strName)
				};
				b.SetBtnBG(bmps);
				string clickType=types[index];
				
				// clickType and b are copied into loop locals so each listener keeps its own
				// button and action.
				b.btn.onClick.AddListener(()=>buttonClick(b, clickType));
				btns[index]=b;
			}
		} else {
			for(int index=0;index<btns.Length;index++)
			{
				DButton button=OVal.data.system.Buttons[data.buttons[index].iIndex];
				if(button.dfnBtnNormal.IsNull() || button.dfnBtnNormal.IsNull()){
					continue;
				}
				UButton b=new UButton(UCanvas.UIRoot);
				b.SetBtnLocation(data.buttons[index].x,data.buttons[index].y);
				bmps=new Texture2D[]{
					OBitmap.LoadBitmap("Game/Graphics/Button/"+button.dfnBtnNormal.strName),
					OBitmap.LoadBitmap("Game/Graphics/Button/"+button.dfnBtnHover.strName)
				};
				b.SetBtnBG(bmps);
				string clickType=types[index];

				b.btn.onClick.AddListener(()=>buttonClick(b,clickType));
				btns[index]=b;
			}
		}
		
		SetBGM();
		FadeScene(0,255,fadeFrames);
	}
	/// <summary>
	/// With a file set, BGM starts only when isRun; otherwise whatever is playing keeps playing.
	/// </summary>
	void SetBGM(){
		if(!data.bgm.FileName.IsNull()){
			if(isRun){
				OAudio.StartBGM(data.bgm.FileName.strName, data.bgm.Volume);
			}
		}else{
			OAudio.StopBGM();
		}
	}


	public override void update() {
		// Blocks every other update step while a logo fade or hold is still running.
		if(waitFrames>0){
			waitFrames--;
			return;
		}
		if(isRun){
			if(toTitle&&logEnd){
				//当动画结束后显示标题界面
				StartNormal();
			}else{
				fadeOutLogo();
			}
		}
	}
	
	public void buttonClick(UButton btn,string type)
	{
		if(btn.IsClickEffective()){
			OInput.SendValidClickToIOS();
			DealSelect(type);
		}else{
			// On a click that isn't effective, the nearest earlier button that is in range and
			// effective gets the action instead.
			for(int clickedIndex=0;clickedIndex<btns.Length;clickedIndex++){
				if(btns[clickedIndex] == btn){
					for(int i=clickedIndex-1;i>=0;i--){
						if(btns[i]!=null && btns[i].isInRange() && btns[i].IsClickEffective()){
							OInput.SendValidClickToIOS();
							DealSelect(types[i]);
							break;
						}
					}
					
					break;
				}
			}
		}
	}

	void DealSelect(string type){
		switch(type){
			case "NewGame":
				// The story variables are replaced before jumping to the start story, so a new
				// game starts from fresh values.
				SGame.PostURL(4002);
				OVal.system.vars=new DGameVariables(false);
				OVal.logic.JumpStory(OVal.data.system.StartStoryId);
				dispose();
				OVal.scene=new SGame();
				OAudio.BgmFade(2);
				break;	
			case "LoadGame":
				dispose();
				OVal.scene=new SFile(true,false);
				break;	
			case "CG":
				dispose();
				OVal.scene=new SCG(true);
				break;	
			case "BGM":
				dispose();
				OVal.scene=new SBGM(true);
				break;

			case "Setting":
				dispose();
				OVal.scene=new SSystem(true);
				break;	
			case "Exit":
				iOSAlertEndMes();
				break;
		}
	}
	
	public void fadeOutLogo()
	{
		//当有动画并且还没有结束的时候并且还没有让动画结束
		//启动过渡，让动画结束
		if(data.showLogo&&data.logoImage.strName.Length>0&&!logEnd&&!toTitle){
			FadeScene(255,0,fadeFrames);
			waitFrames=fadeFrames;
			toTitle=true;
			logEnd=true;
		}
	}
	
	public void FadeScene(int start,int end,int frames)
	{
		// Collects the background and any buttons built so far; during the logo there are none.
		fadeList=new List<GameObject>();
		fadeList.Add(UCanvas.senceBG.gameObject);
		if(btns!=null){
			foreach(UButton btn in btns)
			{
				if(btn!=null)fadeList.Add(btn.btn.gameObject);
			}
		}
		UCanvas.FadeInit(fadeList,start,end,frames);
	}
	
	public override void dispose() {
		if(btns!=null){
			foreach(UButton btn in btns)
			{
				if(btn!=null)btn.DestroyBtn();
			}
		}
		
		UCanvas.UIInit();
	}
}
