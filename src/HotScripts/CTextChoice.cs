using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class CTextChoice : CChoiceBase
{
	private Texture2D bmp1;

	private Texture2D bmp2;

	private USlider timeBar;

	private int choiceSpace;

	private bool isBottomImg;

	private URawImage backGSprite;

	private int backG_x;

	private int backG_y;

	private string backGIn;

	private bool customPos;

	private string[] cachList = null;

	private List<string> cachExList = null;

	private Hashtable cachHash = null;

	public CTextChoice()
	{
		DButton buttonInfo = OVal.data.system.Buttons[OVal.data.system.MessageBox.ChoiceButtonIndex];
		if (buttonInfo.dfnBtnNormal.strName != null && buttonInfo.dfnBtnNormal.strName.Length > 0)
		{
			bmp1 = OBitmap.LoadBitmap("Game/Graphics/Button/" + buttonInfo.dfnBtnNormal.strName);
		}
		else
		{
			bmp1 = new Texture2D(200, 100, TextureFormat.Alpha8, true);
		}
		if (buttonInfo.dfnBtnHover.strName != null && buttonInfo.dfnBtnHover.strName.Length > 0)
		{
			bmp2 = OBitmap.LoadBitmap("Game/Graphics/Button/" + buttonInfo.dfnBtnHover.strName);
		}
		else
		{
			bmp2 = new Texture2D(200, 100, TextureFormat.Alpha8, true);
		}
		if (bmp1 != null)
		{
			choiceSpace = bmp1.height / 4;
		}
		timeBar = null;
	}

	public override void InitChoiceButton(string[] list)
	{
		if (list != null)
		{
			if (list.Length > 0)
			{
				CachCurList(list);
				int totalHeight = bmp1.height * list.Length + (list.Length - 1) * choiceSpace;
				int areaHeight = (!OVal.canvas.message.IsShow()) ? OVal.data.GHeight : (OVal.data.GHeight - OVal.canvas.message.GetHeight());
				int startY = (areaHeight - totalHeight) / 2;
				int row = 0;
				for (int i = 0; i < list.Length; i++)
				{
					UButtonFont btn = new UButtonFont(UCanvas.ChoiceManage);
					btn.SetBG(new Texture2D[2] { bmp1, bmp2 });
					btn.SetLocation((OVal.data.GWidth - bmp1.width) / 2, startY + row * (bmp1.height + choiceSpace));
					btn.SetText(TextChange(list[i]), OVal.data.system.FontUiColor);
					btn.SetTextCenter();
					int choiceIndex = row;
					btn.iIndex = choiceIndex;
					btn.btn.onClick.AddListener(delegate
					{
						ChoiceClick(btn, choiceIndex);
					});
					btn.SetDisplay(true);
					listUBtn.Add(btn);
					row++;
				}
				m_bWaiting = true;
				return;
			}
		}
	}

	public void CachCurList(string[] list)
	{
		if (list == null)
		{
			return;
		}
		if (list.Length > 0)
		{
			cachList = new string[list.Length];
			for (int i = 0; i < list.Length; i++)
			{
				cachList[i] = list[i];
			}
		}
	}

	public void CachCurHash(Hashtable list)
	{
		if (list == null)
		{
			return;
		}
		if (list.Count > 0)
		{
			cachHash = new Hashtable();
			foreach (object key in list.Keys)
			{
				cachHash.Add(key, list[key]);
			}
		}
	}

	public void CachCurEX(List<string> list)
	{
		if (list == null)
		{
			return;
		}
		if (list.Count > 0)
		{
			cachExList = new List<string>();
			for (int i = 0; i < list.Count; i++)
			{
				cachExList.Add(list[i]);
			}
		}
	}

	public void ReFresh()
	{
		if (cachList != null)
		{
			RefreshChoiceButton(cachList);
			cachExList = null;
		}
		if (cachHash != null)
		{
			RefreshChoiceEX(cachHash, 0, 0);
			cachExList = null;
		}
		if (cachExList != null && listUBtn != null && listUBtn.Count > 0)
		{
			for (int i = 0; i < cachExList.Count; i++)
			{
				listUBtn[i].SetText(cachExList[i], OVal.data.system.FontUiColor);
			}
		}
	}

	public void RefreshChoiceButton(string[] list)
	{
		if (list == null)
		{
			return;
		}
		if (list.Length <= 0)
		{
			return;
		}
		int totalHeight = bmp1.height * list.Length + (list.Length - 1) * choiceSpace;
		int areaHeight = (!OVal.canvas.message.IsShow()) ? OVal.data.GHeight : (OVal.data.GHeight - OVal.canvas.message.GetHeight());
		int startY = (areaHeight - totalHeight) / 2;
		for (int i = 0; i < list.Length; i++)
		{
			UButtonFont uButtonFont = listUBtn[i];
			uButtonFont.SetBG(new Texture2D[2] { bmp1, bmp2 });
			uButtonFont.SetText(TextChange(list[i]), OVal.data.system.FontUiColor);
			uButtonFont.SetTextCenter();
			uButtonFont.SetDisplay(true);
		}
		m_bWaiting = true;
	}

	public void RefreshChoiceEX(Hashtable list, int x, int y)
	{
		if (list == null)
		{
			return;
		}
		if (list.Count <= 0)
		{
			return;
		}
		int totalHeight = bmp1.height * list.Count + (list.Count - 1) * choiceSpace;
		int areaHeight = (!OVal.canvas.message.IsShow()) ? OVal.data.GHeight : (OVal.data.GHeight - (int)((float)OVal.canvas.message.GetHeight() * OVal.zoomSceneF));
		int startY = (areaHeight - totalHeight) / 2;
		foreach (DictionaryEntry item in list)
		{
			string text = TextChange((string)item.Value);
			int key = (int)item.Key;
			UButtonFont uButtonFont = btnDic[key];
			uButtonFont.SetBG(new Texture2D[2] { bmp1, bmp2 });
			uButtonFont.SetText(text, OVal.data.system.FontUiColor);
			uButtonFont.SetTextCenter();
			uButtonFont.SetDisplay(true);
		}
		m_bWaiting = true;
	}

	public void SetuptChoiceEX(Hashtable list, int x, int y)
	{
		if (list == null)
		{
			return;
		}
		if (list.Count <= 0)
		{
			return;
		}
		CachCurHash(list);
		int totalHeight = bmp1.height * list.Count + (list.Count - 1) * choiceSpace;
		int areaHeight = (!OVal.canvas.message.IsShow()) ? OVal.data.GHeight : (OVal.data.GHeight - (int)((float)OVal.canvas.message.GetHeight() * OVal.zoomSceneF));
		int startY = (areaHeight - totalHeight) / 2;
		int row = 0;
		foreach (DictionaryEntry item in list)
		{
			string text = TextChange((string)item.Value);
			UButtonFont uButtonFont = new UButtonFont(UCanvas.UIRoot);
			uButtonFont.SetBG(new Texture2D[2] { bmp1, bmp2 });
			uButtonFont.SetLocation((x != -2001) ? x : ((OVal.data.GWidth - bmp1.width) / 2), ((y != -2001) ? y : startY) + row * (bmp1.height + choiceSpace));
			uButtonFont.SetText(text, OVal.data.system.FontUiColor);
			uButtonFont.SetTextCenter();
			int key = (int)item.Key;
			uButtonFont.iIndex = key;
			uButtonFont.btn.onClick.AddListener(delegate
			{
				ChoiceClick(uButtonFont, key);
			});
			uButtonFont.SetDisplay(true);
			listUBtn.Add(uButtonFont);
			btnDic.Add(key, uButtonFont);
			row++;
		}
		m_bWaiting = true;
	}

	public void SetuptChoiceEX2(List<string> list, List<int> listIndex, List<string> listSetting, int x, int y, bool isBottomImg, string bimgPath, int b_x, int b_y, string bimgTx, bool comPos)
	{
		this.isBottomImg = isBottomImg;
		if (this.isBottomImg)
		{
			if (backGSprite != null)
			{
				backGSprite.Dispose();
				backGSprite = null;
			}
			backGSprite = new URawImage(UCanvas.UIRoot);
			backGSprite.SetRImgPic(OBitmap.LoadBitmap("Game/Graphics/UI/" + bimgPath));
			backG_x = b_x;
			backG_y = b_y;
			backGIn = bimgTx;
			backGSprite.SetRImgLocation(backG_x, backG_y);
			backGSprite.SetDisplay(true);
		}
		customPos = comPos;
		if (!customPos)
		{
			if (list != null)
			{
				if (list.Count > 0)
				{
					CachCurEX(list);
					int totalHeight = bmp1.height * list.Count + (list.Count - 1) * choiceSpace;
					int areaHeight = (!OVal.canvas.message.IsShow()) ? OVal.data.GHeight : (OVal.data.GHeight - OVal.canvas.message.GetHeight());
					int startY = (areaHeight - totalHeight) / 2;
					int row = 0;
					int count = list.Count;
					for (int i = 0; i < count; i++)
					{
						string text = TextChange(list[i]);
						UButtonFont btn = new UButtonFont(UCanvas.UIRoot);
						btn.SetBG(new Texture2D[2] { bmp1, bmp2 });
						btn.SetLocation((x != -2001) ? x : ((OVal.data.GWidth - bmp1.width) / 2), ((y != -2001) ? y : startY) + row * (bmp1.height + choiceSpace));
						btn.SetText(text, OVal.data.system.FontUiColor);
						btn.SetTextCenter();
						int key = listIndex[i];
						btn.iIndex = key;
						btn.btn.onClick.AddListener(delegate
						{
							ChoiceClick(btn, key);
						});
						btn.SetDisplay(true);
						listUBtn.Add(btn);
						row++;
					}
					m_bWaiting = true;
					return;
				}
			}
		}
		else
		{
			if (list == null)
			{
				return;
			}
			if (list.Count <= 0)
			{
				return;
			}
			int customCount = list.Count;
			CachCurEX(list);
			for (int j = 0; j < customCount; j++)
			{
				string name = TextChange(list[j]);
				SetCustomButton(listSetting[j], j, name, listIndex);
			}
			m_bWaiting = true;
			return;
		}
	}

	private void SetCustomButton(string setting, int i, string name, List<int> listIndex)
	{
		string[] fields = setting.Split(',');
		int buttonIndex = Convert.ToInt32(fields[0]);
		Texture2D normalTex = OBitmap.LoadBitmap("Game/Graphics/Button/" + OVal.data.system.Buttons[buttonIndex].dfnBtnNormal.strName);
		Texture2D hoverTex = OBitmap.LoadBitmap("Game/Graphics/Button/" + OVal.data.system.Buttons[buttonIndex].dfnBtnHover.strName);
		int px = Convert.ToInt32(fields[1]);
		int py = Convert.ToInt32(fields[2]);
		bool centerText = fields[3].Equals("1");
		UButtonFont btn = new UButtonFont(UCanvas.UIRoot);
		btn.SetBG(new Texture2D[2] { normalTex, hoverTex });
		btn.SetLocation(px, py);
		btn.SetText(name, OVal.data.system.FontUiColor);
		if (centerText)
		{
			btn.SetTextCenter();
		}
		int key = listIndex[i];
		btn.iIndex = key;
		btn.btn.onClick.AddListener(delegate
		{
			ChoiceClick(btn, key);
		});
		btn.SetDisplay(true);
		listUBtn.Add(btn);
	}

	public void SetupTimeBar(string image1, string image2, int timeNow, int Max, int x, int y)
	{
		timeBar = new USlider(UCanvas.Sliders);
		timeBar.SetSliderPic(OBitmap.LoadBitmap("Game/Graphics/Other/" + image1), OBitmap.LoadBitmap("Game/Graphics/Other/" + image2));
		timeBar.SetValue(timeNow, Max, 0f);
		timeBar.SetLocation(x, y);
		timeBar.SetEnable(false);
		timeBar.SetDisplay(true);
	}

	public void UpdateTimeBar(int timeMax, int timeNow)
	{
		if (timeBar == null)
		{
			return;
		}
		timeBar.SetValue(timeNow, timeMax, 0f);
	}

	public void CloseTimeBar()
	{
		if (timeBar == null)
		{
			return;
		}
		timeBar.SetDisplay(false);
	}

	public override void Dispose()
	{
		base.Dispose();
		try
		{
			if (timeBar != null)
			{
				timeBar.SetDisplay(false);
				timeBar.DestroySlider();
				timeBar = null;
			}
			bmp1 = null;
			bmp2 = null;
			if (backGSprite != null)
			{
				backGSprite.Dispose();
				backGSprite = null;
			}
		}
		catch (Exception ex)
		{
			OVal.print(ex);
		}
	}

	public override void Update()
	{
		if (!m_bWaiting)
		{
			return;
		}
	}

	private void ChoiceClick(UButtonFont btn, int index)
	{
		if (btn.IsClickEffective())
		{
			OInput.SendValidClickToIOS();
			iChoiceIndex = index;
			CloseChoice();
		}
		else
		{
			int btnPos = listUBtn.FindIndex((UButtonFont i) => i == btn);
			for (int k = btnPos - 1; k >= 0; k--)
			{
				if (listUBtn[k].isInRange() && listUBtn[k].IsClickEffective())
				{
					OInput.SendValidClickToIOS();
					iChoiceIndex = listUBtn[k].iIndex;
					CloseChoice();
					break;
				}
			}
		}
	}

	public override void CloseChoice()
	{
		m_bWaiting = false;
		foreach (UButtonFont item in listUBtn)
		{
			if (item != null)
			{
				item.DestroyBtn();
			}
		}
		if (timeBar != null)
		{
			timeBar.DestroySlider();
			timeBar = null;
		}
		if (backGSprite != null && isBottomImg)
		{
			backGSprite.DestroyRImg();
			backGSprite = null;
		}
		if (cachList != null)
		{
			cachList = null;
		}
		if (cachHash != null)
		{
			cachHash = null;
		}
		listUBtn.Clear();
		btnDic.Clear();
	}

	private string TextChange(string str)
	{
		string result = string.Empty;
		str = str.Replace("/", "\\");
		str = CMessage.TextAnalysis(str);
		while (true)
		{
			if (str.Length > 0)
			{
				string ch = str.Substring(0, 1);
				str = str.Substring(1);
				switch (ch.ToCharArray()[0])
				{
				case (char)DMessageCtrlKeyCode.n:
					result += "|n";
					break;
				case (char)DMessageCtrlKeyCode.c:
				{
					string[] parts = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+[，,][0-9| ]+[，,][0-9| ]+)]");
					str = parts[1];
					result += parts[0];
					break;
				}
				case (char)DMessageCtrlKeyCode.v:
				{
					string[] parts = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+)]");
					str = parts[1];
					int varIndex = Convert.ToInt32(parts[0]);
					result += OVal.system.vars.GetVar(varIndex - 1);
					break;
				}
				case (char)DMessageCtrlKeyCode.x:
				{
					string[] parts = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+)]");
					str = parts[1];
					int varIndex = Convert.ToInt32(parts[0]);
					result += OVal.system.varsEx.GetExVar(varIndex - 1);
					break;
				}
				case (char)DMessageCtrlKeyCode.t:
				{
					string[] parts = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+)]");
					str = parts[1];
					int stringIndex = Convert.ToInt32(parts[0]);
					result += CMessage.MadeString(OVal.system.strGame.GetString(stringIndex - 1), 0, 210);
					break;
				}
				default:
					result += ch;
					break;
				}
				continue;
			}
			break;
		}
		return result;
	}
}
public class CWeather
{
	private GameObject weather;

	private GameObject wind;

	private GameObject rain;

	private GameObject snow;

	public int currentType;

	public CWeather()
	{
		weather = GameObject.Find("WeatherController");
		wind = weather.transform.GetChild(0).gameObject;
		rain = weather.transform.GetChild(1).gameObject;
		snow = weather.transform.GetChild(2).gameObject;
		weather.transform.position = new Vector3(0f, (float)OVal.GameHeight / 2f, 10f);
		wind.transform.localPosition = new Vector3((float)(OVal.GameHeight / 8), 0f, 0f);
	}

	public void Start(int type)
	{
		Stop();
		currentType = type;
		switch (type)
		{
		case 1:
			wind.SetActive(true);
			break;
		case 2:
			rain.SetActive(true);
			break;
		case 3:
			snow.SetActive(true);
			break;
		}
	}

	public void Stop()
	{
		currentType = -1;
		wind.SetActive(false);
		rain.SetActive(false);
		snow.SetActive(false);
	}
}
