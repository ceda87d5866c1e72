[System.Serializable]
public class gre
{
    public string grenName;
    public UnityEngine.Texture grenHudTexture;
}
