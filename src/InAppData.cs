using UnityEngine;
using UnityEngine.Purchasing;

namespace QuavaRa
{
    /// <summary>
    /// Value is the coin count of a consumable, or the NonConsumableType of a non-consumable.
    /// </summary>
    [System.Serializable]
    public class InAppData
    {
        public enum NonConsumableType
        {
            Characters
        }

        [SerializeField]
        private ProductType _type;
        [SerializeField]
        private int _value;

        public ProductType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public int Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }

    [System.Serializable]
    public class InAppDataWithId : InAppData
    {
        [SerializeField]
        private string _id;

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
    }

    [System.Serializable]
    public class WheelItem
    {
    }

    /// <summary>
    /// Holds one string for Android and one for iOS; Value gives the running platform's.
    /// </summary>
    [System.Serializable]
    public class PlatformDependentData
    {
        [SerializeField]
        private string _android;
        [SerializeField]
        private string _iOS;

        public PlatformDependentData(string android, string iOS)
        {
            _android = android;
            _iOS = iOS;
        }

        public string Value
        {
            get { return Application.platform == RuntimePlatform.IPhonePlayer ? _iOS : _android; }
        }
    }
}
