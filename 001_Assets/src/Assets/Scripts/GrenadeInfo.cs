/// <summary>
/// Serializable pair of a grenade name and its HUD texture.
/// </summary>
[System.Serializable]
public class GrenadeInfo
{
    public string grenName;
    public UnityEngine.Texture grenHudTexture;
}
