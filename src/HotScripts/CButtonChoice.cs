using System;
using UnityEngine;

/// <summary>
/// 按钮图片类选项
/// </summary>
public class CButtonChoice : CChoiceBase
{
    /// <summary>创建按钮图片选项（事件 204）：每项 "按钮号,x,y[,文字]"，按钮号为 DSystem.Buttons 的下标</summary>
    public override void InitChoiceButton(string[] list)
    {
        for (int i = 0; i < list.Length; i++)
        {
            // Split into at most four parts so the text may contain commas: "3,100,200,Yes, go"
            // gives the text "Yes, go". Fewer than three parts, or a non-number, throws.
            string[] item = list[i].Split(new char[] { ',' }, 4);
            DButton info = OVal.data.system.Buttons[Convert.ToInt32(item[0])];
            UButtonFont btn = new UButtonFont(UCanvas.ChoiceManage);
            btn.SetBG(new Texture2D[2]
            {
                OBitmap.LoadBitmap("Game/Graphics/Button/" + info.dfnBtnNormal.strName),
                OBitmap.LoadBitmap("Game/Graphics/Button/" + info.dfnBtnHover.strName)
            });
            btn.SetLocation(Convert.ToInt32(item[1]), Convert.ToInt32(item[2]));
            if (item.Length > 3)
            {
                btn.SetText(item[3], OVal.data.system.FontUiColor);
                btn.SetTextCenter();
            }
            btn.SetDisplay(true);
            listUBtn.Add(btn);
        }
        m_bWaiting = true;
    }

    public override void Update()
    {
        // 没有打开的选项
        if (!m_bWaiting)
        {
            return;
        }
        // 点击：从最上面的按钮找，点在按钮图片的不透明处才算选中，否则什么也不选
        if (!OInput.OnTouchUp)
        {
            return;
        }
        // Searched from the last added button, so the top one wins where buttons overlap.
        // iChoiceIndex is the item's position in list.
        for (int i = listUBtn.Count - 1; i >= 0; i--)
        {
            if (listUBtn[i].isInRange() && listUBtn[i].IsClickEffective())
            {
                OInput.SendValidClickToIOS();
                iChoiceIndex = i;
                CloseChoice();
                return;
            }
        }
    }
}
