/*
 * One level of a saved story position: depth, story id, position and indent stack. SubStory links
 * to the next nested level, so a chain of DLogic objects describes nested stories, and allDepth
 * records how deep that chain goes.
 */
namespace Assets.A.Module.Cloud
{
    public class DLogic
    {
        public int allDepth;

        public int Depth;

        public int StoryId;

        public int Pos;

        public int IsHaveSub;

        public string[] IndentStacks;

        public DLogic SubStory;

        public DLogic(int depth, int storyId, int pos, int isHaveSub, string[] indentStacks, DLogic subStory)
        {
            Depth = allDepth;
            Depth = depth;
            StoryId = storyId;
            Pos = pos;
            IsHaveSub = isHaveSub;
            IndentStacks = indentStacks;
            SubStory = subStory;
        }

        public DLogic()
        {
            Depth = allDepth;
        }
    }
}
