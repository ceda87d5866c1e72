/*
 * Holds serialized fields only: source objects, a result object, a default mesh name and three
 * flags.
 */
using UnityEngine;

[System.Serializable]
public class SimpleMeshCombine : MonoBehaviour {
	public GameObject[] combinedGameOjects;
	public GameObject combined;
    public string meshName = "Combined_Meshes" ;
    public bool _advanced ;
    public bool _savedPrefab ;
    public bool _generateLightmapUV ;
}
