/// <summary>
/// 文本框设置：文本框（Talk）、名字框（Name）、表情样式、选项按钮
/// </summary>
public class DMessageBox
{
    public DTalkBox Talk;
    public DNameBox Name;
    public int FaceStyle;
    public int ChoiceButtonIndex;
    public DMessageBox(OReadData read)
    {
        // Each block begins with an int that is read and discarded. The read order must match the
        // file exactly.
        read.ReadInt();
        this.Talk = new DTalkBox(read);
        this.Name = new DNameBox(read);
        this.FaceStyle = read.ReadInt();
        this.ChoiceButtonIndex = read.ReadInt();
    }

    /// <summary>表情画在文本框内（带边框）</summary>
    public bool FaceInMessageBox()
    {
        // Every other FaceStyle value leaves the face outside the box.
        return FaceStyle == 1;
    }

    /// <summary>文本框；按钮依次为 Save, Load, Menu, Replay, Auto</summary>
    public class DTalkBox
    {
        public DFileName backImage;
        public int backX;
        public int backY;
        public int textX;
        public int textY;
        public DFileName FaceBorderImage;
        public int FaceBorderX;
        public int FaceBorderY;
        public DButtonIndex[] buttons;
        public DTalkBox(OReadData read)
        {
            // Leading int discarded. Fields must be read in file order.
            read.ReadInt();
            this.backImage = new DFileName(read);
            this.backX = read.ReadInt();
            this.backY = read.ReadInt();
            this.textX = read.ReadInt();
            this.textY = read.ReadInt();
            this.FaceBorderImage = new DFileName(read);
            this.FaceBorderX = read.ReadInt();
            this.FaceBorderY = read.ReadInt();
            // Button count, then that many buttons.
            int buttonCount = read.ReadInt();
            this.buttons = new DButtonIndex[buttonCount];
            for (int i = 0; i < buttonCount; i++)
            {
                this.buttons[i] = new DButtonIndex(read);
            }
        }
    }

    /// <summary>名字框</summary>
    public class DNameBox
    {
        public DFileName backImage;
        public int backX;
        public int backY;
        public int textX;
        public int textY;
        public bool isCenter;
        public DNameBox(OReadData read)
        {
            // Leading int discarded. The final field is a 1-byte bool.
            read.ReadInt();
            this.backImage = new DFileName(read);
            this.backX = read.ReadInt();
            this.backY = read.ReadInt();
            this.textX = read.ReadInt();
            this.textY = read.ReadInt();
            this.isCenter = read.ReadBool();
        }
    }
}
