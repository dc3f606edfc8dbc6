/*
 * Thumbnail image data for a save, held as strings.
 */
namespace Assets.A.Module.Cloud
{
    public class DThumbnail
    {
        public string base64;

        public string screenShot;
    }
}
