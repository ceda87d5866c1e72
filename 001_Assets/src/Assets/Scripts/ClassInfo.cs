/// <summary>
/// Serializable data holding a class name and int arrays for primary and secondary weapons and
/// grenades.
/// </summary>
[System.Serializable]
public class ClassInfo
{
    public string className;
    public int[] primaryWeapons;
    public int[] secondaryWeapons;
    public int[] primaryGren;
    public int[] secondaryGren;
}
