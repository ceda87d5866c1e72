using UnityEngine;

[System.Serializable]
public class RotateAround : MonoBehaviour
{

	/// <summary>
	/// Degrees per second around world up through the object's own position; a negative value spins
	/// the other way.
	/// </summary>
	public float rotSpeed = 15.0f;
	private Transform myTransform;

	public virtual void Awake ()
	{
		// Cache the transform for optimization
		myTransform = this.transform;
	}
	
	public virtual void Update ()
	{
		// Spin the object around its own position by rotSpeed degrees per second.
		myTransform.RotateAround (myTransform.position, Vector3.up, rotSpeed * Time.deltaTime);
		
	}
}
