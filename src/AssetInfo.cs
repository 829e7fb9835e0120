/// <summary>
/// A serializable holder for one asset name, with no behavior.
/// </summary>
[System.Serializable]
public class AssetInfo
{
        public string name;
}
