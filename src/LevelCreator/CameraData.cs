/*
 * A serializable pair of flags, FlipX and FlipY, with no behaviour.
 */
namespace QuavaRa.LevelCreator
{
    [System.Serializable]
    public class CameraData
    {
        public bool FlipX;
        public bool FlipY;
    }
}
