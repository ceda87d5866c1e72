/// <summary>
/// Serializable weapon entry with a name and HUD texture, plus an int array and current and index
/// values for each of silencer, scope and skin.
/// </summary>
[System.Serializable]
public class WeaponInfo
{
    public string wepName;
    public UnityEngine.Texture wepHudTexture;
    public int[] wepSilencer;
    public int currentSilencer;
    public int silencerIndex;
    public int[] wepScope;
    public int currentScope;
    public int scopeIndex;
    public int[] wepSkin;
    public int currentSkin;
    public int skinIndex;
}
