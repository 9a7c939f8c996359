/*
 * A serializable pair of x and y flip flags, both set through the constructor.
 */
namespace QuavaRa.LevelCreator
{
    [System.Serializable]
    public class Flipped
    {
        public bool x;
        public bool y;

        public Flipped(bool x, bool y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
