/*
 * Attaches a name to a class; SingletonMonoBehaviour names the GameObject it creates with it.
 */
namespace QuavaRa
{
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class PrefabAttribute : System.Attribute
    {
        private readonly string _name;

        public string Name
        {
            get { return _name; }
        }

        public PrefabAttribute(string name)
        {
            _name = name;
        }
    }
}
