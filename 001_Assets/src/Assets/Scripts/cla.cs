[System.Serializable]
public class cla
{
    public string className;
    public int[] primaryWeapons;
    public int[] secondaryWeapons;
    public int[] primaryGren;
    public int[] secondaryGren;
}
