/*
 * Holds the replay message lines restored from a save frame's RePlay section.
 */
namespace Assets.A.Module.Cloud
{
    public class DGameReplay
    {
        public string[] ReplayMessage;
    }
}
