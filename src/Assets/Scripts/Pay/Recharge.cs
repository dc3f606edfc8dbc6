/*
 * Drives the flower recharge panel. Start picks the Chinese or English panel by LocalLang.curLang
 * and wires each amount button to store the amount parsed from its name and show it on the submit
 * button. On submit, that amount is mapped to a flower count and handed to the Android platform
 * layer. OVal.isPaying gates every listener, so while a payment is pending, no selection, submit
 * or close has any effect. OnEnable resets the panel to the 120 default and its first button each
 * time it is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Runtime.InteropServices;
public class Recharge : MonoBehaviour
{
    [DllImport("__Internal")]    //本机调用方法声明
    private static extern void PayFlowerWithAppStore(string money);
    private Button [] buttons;
    private Button submitButton;
    private Button close;
    private Image image;
    /// <summary>
    /// Amount chosen on the panel; 120 is the default that OnEnable restores.
    /// </summary>
    float currentMoney = 120f;
    void Start()
    {
        if (LocalLang.curLang != LangType.EN) {
            
            buttons = GameObject.Find("Canvas/recharge/select").GetComponentsInChildren<Button>();
            submitButton = GameObject.Find("Canvas/recharge/submit").GetComponent<Button>();
            close = GameObject.Find("Canvas/recharge/close").GetComponent<Button>();
        }
        else {
            buttons = GameObject.Find("Canvas/recharge_en/select").GetComponentsInChildren<Button>();
            submitButton = GameObject.Find("Canvas/recharge_en/submit").GetComponent<Button>();
            close = GameObject.Find("Canvas/recharge_en/close").GetComponent<Button>();
        }

        for (int i = 0; i < buttons.Length; i++)
        {
			// Declared inside the loop so each listener captures its own button rather than the
			// last one.
			Button btn = buttons [i];
            btn.onClick.AddListener(delegate ()
            {
				if(!OVal.isPaying)
				{
					// The amount is whatever follows the first '+' in the button name, so "m+180"
					// gives 180. A name with no '+' is parsed whole, and a failed parse leaves
					// currentMoney at 0.
					int addpos = btn.name.IndexOf('+');
					float.TryParse(btn.name.Substring(addpos+1), out currentMoney);
                    if (LocalLang.curLang != LangType.EN)
                    {
                        submitButton.GetComponentInChildren<Text>().text = "立即支付NT$" + currentMoney.ToString();
                    }
                    else {
                        submitButton.GetComponentInChildren<Text>().text = "NT$" + currentMoney.ToString();
                    }

				}
            });
        }
		float currentFlower = 0;
        submitButton.onClick.AddListener(delegate ()
        {
			if (!OVal.isPaying) {
				// Amount to flowers: 120 gives 10, 180 gives 15, 210 gives 18, and any other
				// value, including 0 from a failed parse, gives 28.
				if (currentMoney == 120f) {
					currentFlower = 10;
				} else if (currentMoney == 180f) {
					currentFlower = 15;
				} else if (currentMoney == 210f) {
					currentFlower = 18;
				} else {
					currentFlower = 28;
				}
				SubmitPay (currentFlower.ToString());
			}

        });
        close.onClick.AddListener(delegate ()
        {
			if (!OVal.isPaying) {
				Hide ();
			}

        });
    }
    public void SubmitPay(string num)
    {
		Debug.LogError (num);
        try{
			// Set before the platform call so the panel's listeners ignore clicks until something
			// else clears it; exceptions from the call are discarded.
			OVal.isPaying = true;
			AndroidIndepPlatform.GetInstance().userGoToPayBuyUnity(num);
        }catch{
			
		}
    }
    IEnumerator WaitPaySuccess() {
		PayFlowerWithAppStore (currentMoney.ToString ());
        yield return 0;
    }
    /// <summary>
    /// Hides the panel and returns to the SCUI scene recorded in OVal.CUIFromIndex.
    /// </summary>
    public void Hide() {
        transform.gameObject.SetActive(false);
        OVal.scene = new SCUI(OVal.CUIFromIndex);
    }
    /// <summary>
    /// Unity calls OnEnable before Start on first activation, so this method looks the panel
    /// objects up itself instead of using the fields that Start fills.
    /// </summary>
    void OnEnable()
    {
        if (LocalLang.curLang != LangType.EN)
        {
            if (LocalLang.preLang == LangType.TW)
            {
                image = GameObject.Find("Canvas/recharge").GetComponent<Image>();
                Texture2D texture = (Texture2D)Resources.Load("鲜花充值_tw2");
                image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }
            else
            {
                image = GameObject.Find("Canvas/recharge").GetComponent<Image>();
                Texture2D texture = (Texture2D)Resources.Load("鲜花充值");
                image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }
        }
        else {
            image = GameObject.Find("Canvas/recharge_en").GetComponent<Image>();
            Texture2D texture = (Texture2D)Resources.Load("鲜花充值_en");
            image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
        currentMoney = 120f;

		OVal.print (currentMoney);
        if (LocalLang.curLang != LangType.EN)
        {
            GameObject.Find("Canvas/recharge/submit").GetComponent<Button>().GetComponentInChildren<Text>().text = "立即支付NT$" + currentMoney.ToString();
            Button currentSelectButton = GameObject.Find("Canvas/recharge/select").GetComponentsInChildren<Button>()[0];
			OVal.print (currentSelectButton);
            if (currentSelectButton != null)
            {
                // Clearing the current selection first moves the highlight to the first amount
                // button even if another button was left selected.
                EventSystem.current.SetSelectedGameObject(null);
                currentSelectButton.Select();
            }
        }
        else {
            GameObject.Find("Canvas/recharge_en/submit").GetComponent<Button>().GetComponentInChildren<Text>().text = "NT$" + currentMoney.ToString();
            Button currentSelectButton = GameObject.Find("Canvas/recharge_en/select").GetComponentsInChildren<Button>()[0];
			OVal.print (currentSelectButton);
            if (currentSelectButton != null)
            {
                EventSystem.current.SetSelectedGameObject(null);
                currentSelectButton.Select();
            }
        }

    }

    
}
