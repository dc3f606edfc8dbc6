/*
 * Loading screen. Init stacks a background, a progress bar, an animated image and a tip image
 * under Canvas/UIRoot, choosing images and offsets by OVal.iosToUnityGameWidth. Each update reads
 * load progress from OMain and UFont, stretches the bar, advances the animation frame and sets the
 * finish flag once UFont reports the bitmap font ready. Callers poll Finish and then call dispose.
 * The class has no constructor of its own, so the parameterless SBase constructor runs Init after
 * the field initializers have set nowPicture to 1.
 */
using UnityEngine;
using System;

class SLoading : SBase
{
    private URawImage loadingTx;//loading动画
    private URawImage loadingBack;//进度条背景
    private URawImage loadingScroll;//进度条
    private URawImage loadingTips;//显示读条界面的tips
    /// <summary>
    /// Full width of the bar image, read before the bar is first shrunk; all later widths are
    /// fractions of it.
    /// </summary>
    private float startLength;
    private Boolean isFinish = false;
    private float progressRatio;
    /// <summary>
    /// Current animation frame, cycling through 1, 2 and 3; it forms part of the image name.
    /// </summary>
    private int nowPicture = 1;

    public override void Init()
    {
        isFinish = false;
        GameObject uiRoot = GameObject.Find("Canvas/UIRoot");
        Vector3 tmp = uiRoot.transform.position;

        //add back ground  "back_pro_back.png"
        this.loadingBack = new URawImage(uiRoot);
        if (OVal.iosToUnityGameWidth == 540)
        {
            this.loadingBack.SetRImgPic(OBitmap.LoadBitmap("back_pro_back1.png"));
        }
        else {
            this.loadingBack.SetRImgPic(OBitmap.LoadBitmap("back_pro_back.png"));
        }
        
        this.loadingBack.SetRImgLocation(0, 0);
        this.loadingBack.SetDisplay(true);
        
        //add scroll  "scorllbar_pro.png"
        this.loadingScroll = new URawImage(uiRoot);
        if (OVal.iosToUnityGameWidth == 540)
        {
            this.loadingScroll.SetRImgPic(OBitmap.LoadBitmap("scorllbar_pro1.png"));
        }
        else
        {
            this.loadingScroll.SetRImgPic(OBitmap.LoadBitmap("scorllbar_pro.png"));
        }
        
        // Bar offsets are fractions of the background size plus fixed pixel shifts, with one set
        // per listed width and a fallback for any other width.
        if (OVal.iosToUnityGameWidth == 960)
        {
            this.loadingScroll.SetRImgLocation(Convert.ToInt32(this.loadingBack.Width * 0.44) - 20, Convert.ToInt32(this.loadingBack.Height * 0.49));
        }
        else if (OVal.iosToUnityGameWidth == 1280)
        {
            this.loadingScroll.SetRImgLocation(Convert.ToInt32(this.loadingBack.Width * 0.57) + 40 - 50, Convert.ToInt32(this.loadingBack.Height * 0.88) - 120);
        }
        else if (OVal.iosToUnityGameWidth == 540)
        {
            this.loadingScroll.SetRImgLocation(Convert.ToInt32(this.loadingBack.Width * 0.42) - 20, Convert.ToInt32(this.loadingBack.Height * 0.001));
        }
        else
        {
            this.loadingScroll.SetRImgLocation(Convert.ToInt32(this.loadingBack.Width * 0.35) + 50 + 20, Convert.ToInt32(this.loadingBack.Height * 0.55) - 30);
        }

        this.loadingScroll.SetDisplay(true);
        this.startLength = this.loadingScroll.Width;
        // The bar starts at 6% of its full width before any progress is read.
        this.loadingScroll.SetSize(this.startLength * 0.06f, this.loadingScroll.Height);

        //add tx
        this.loadingTx = new URawImage(uiRoot);
        if (LocalLang.curLang == LangType.EN)
        {
            this.loadingTx.SetRImgPic(OBitmap.LoadBitmap("r" + nowPicture + "(1)_en.png"));
        }
        else
        {
            this.loadingTx.SetRImgPic(OBitmap.LoadBitmap("r" + nowPicture + "(1).png"));
        }
        if (OVal.iosToUnityGameWidth == 540)
        {
            this.loadingTx.SetRImgLocation(Convert.ToInt32(-this.loadingBack.Width/2.7), Convert.ToInt32(this.loadingBack.Height / 4.7));
        }
        else { 
        this.loadingTx.SetRImgLocation(0, 0);
        }
        this.loadingTx.SetDisplay(true);

        //add tips
        this.loadingTips = new URawImage(uiRoot);

        if (OVal.iosToUnityGameWidth == 540)
        {
            this.loadingTips.SetRImgPic(OBitmap.LoadBitmap("TIP_shu.png"));
            this.loadingTips.SetRImgLocation(0, 0);
        }
        else { 
        // Next(1, 6) picks a tip number from 1 to 5.
        System.Random ran = new System.Random();
        if (LocalLang.curLang == LangType.EN)
        {
            this.loadingTips.SetRImgPic(OBitmap.LoadBitmap("tips_" + ran.Next(1, 6) + "_en.png"));
        }
        else
        {
            this.loadingTips.SetRImgPic(OBitmap.LoadBitmap("tips_" + ran.Next(1, 6) + ".png"));
        }
        }
        this.loadingTips.SetRImgLocation(0, 0);
        this.loadingTips.SetDisplay(true);
    }
    public override void update()
    {
        int progress = OMain.GetInstance().GetCurProgress();
        Debug.Log("============================"+ progress);
        // Below 60, the OMain percentage maps straight to the ratio, so 45 gives 0.45. From 60 on,
        // font read progress moves the bar from about 0.6 to 1.0, so 0.5 gives about 0.8.
        if (progress < 60) {
            progressRatio = progress * 0.01f;
        }
        else {
            progressRatio = 0.59999996f + UFont.GetReadProgress() * 0.4f;
        }
        
        // Ratios outside the open range 0 to 1 leave the bar at its previous width.
        if (progressRatio > 0 && progressRatio < 1)
        {

            this.loadingScroll.SetSize(this.startLength * progressRatio, this.loadingScroll.Height);
        }
        RotatePic();
        if (UFont.BitmapFontReady)
        {
            isFinish = true;
        }
    }
    /// <summary>
    /// Steps the frame from 1 to 2 to 3 and back to 1 on every call, then reloads the image for the
    /// new frame.
    /// </summary>
    public void RotatePic() {
        if (this.nowPicture == 1)
        {
            this.nowPicture++;

        }
        else if (this.nowPicture == 2)
        {
            this.nowPicture++;

        }
        else
        {
            this.nowPicture = 1;
        }
        //清理图片
        if (loadingTx.rImg.texture != null)
        {
            loadingTx.rImg.texture = null;
        }
        if (LocalLang.curLang == LangType.EN)
        {
            this.loadingTx.SetRImgPic(OBitmap.LoadBitmap("r" + nowPicture + "(1)_en.png"));
        }
        else {
            this.loadingTx.SetRImgPic(OBitmap.LoadBitmap("r" + nowPicture + "(1).png"));
        }
    }
    /// <summary>
    /// True once update has seen UFont.BitmapFontReady; only Init sets it back to false.
    /// </summary>
    public Boolean Finish() {
        return this.isFinish;
    }
    public override void dispose()
    {
        
        // Each of the four images is hidden and then destroyed.
        this.loadingTx.SetDisplay(false);
        this.loadingTx.DestroyRImg();
        this.loadingBack.SetDisplay(false);
        this.loadingBack.DestroyRImg();
        this.loadingScroll.SetDisplay(false);
        this.loadingScroll.DestroyRImg();
        this.loadingTips.SetDisplay(false);
        this.loadingTips.DestroyRImg();
    }
}
