/*
 * Turns an animated body into a physics ragdoll when RagdollActive is called, then removes it. The
 * root CharacterController and the animation are switched off, and the limb colliders are resized.
 * Every child collider is made solid on layer 11, and the body is detached and its rigidbodies
 * freed with solAnims' velocity. The weapon is dropped, child scripts are disabled, and a timed
 * destroy is scheduled.
 */
using UnityEngine;
using System.Collections;

[System.Serializable()] public class RemoteRagdoll : MonoBehaviour
{
	public bool ragdoll;
	public float destryAfter=10;
	public Animation anim;

	public GameObject weapon;
	public NetworkPlayerAnimations solAnims;


	public Collider lul;
	public Collider rul;
	public Collider lua;
	public Collider rua;
	public Collider head;
	public Collider pelvis;

	void Start(){
	
	}

	public void RagdollActive(){
		// The root's CharacterController is turned off first so it stops pushing against the freed
		// limbs.
		CharacterController cc = (CharacterController)transform.root.GetComponent(typeof(CharacterController));
		if (cc){cc.enabled=false;}
		(lul as CapsuleCollider).radius=0.1f;
		(rul as CapsuleCollider).radius=0.1f;
		(lua as CapsuleCollider).radius = 0.06675241f;
		(rua as CapsuleCollider).radius=0.06675246f;
		(head as SphereCollider).radius=0.13f;
		
		Vector3 pelvisSize= (pelvis as BoxCollider).size;
		pelvisSize.x=0.3f;
		(pelvis as BoxCollider).size=pelvisSize;
		
		anim.enabled=false;
		
		Component[] colliders;
		colliders=gameObject.GetComponentsInChildren(typeof(Collider));
		foreach(Collider collider in colliders) {
			collider.isTrigger=false;
			collider.gameObject.layer=11;
		}

		ragdoll=true;
		// Unparenting lets the ragdoll stay where it fell rather than follow its former parent.
		this.gameObject.transform.parent=null;
		Component[] rigidbodies;
		rigidbodies=gameObject.GetComponentsInChildren(typeof(Rigidbody));
		foreach(Rigidbody rigidbody in rigidbodies) {
			rigidbody.isKinematic=false;
			rigidbody.useGravity=true;
			// Every part gets the same solAnims.vel, so the body keeps moving the way it was
			// moving.
			rigidbody.velocity = solAnims.vel;
		}
		
		if(weapon){
			((Rigidbody)weapon.GetComponent(typeof(Rigidbody))).isKinematic=false;
			((Rigidbody)weapon.GetComponent(typeof(Rigidbody))).useGravity=true;
			StartCoroutine(((DeleteFromScene)weapon.GetComponent(typeof(DeleteFromScene))).HideDestroy());
			weapon.transform.parent=null;
		}

		
		Component[] monoscripts;
		monoscripts=gameObject.GetComponentsInChildren(typeof(MonoBehaviour));
		foreach(MonoBehaviour monoscript in monoscripts) {
			// GetComponentsInChildren also returns this object's own components, so this script is
			// disabled too.
			monoscript.enabled=false;
		}
		
		StartCoroutine(HideDestroy());
	}

	IEnumerator HideDestroy(){
		Destroy(gameObject, destryAfter);
		
		// With the default 10 seconds, the colliders turn into triggers at 9.7 s, so for the last
		// 0.3 s the parts stop colliding before the destroy.
		yield return new WaitForSeconds(destryAfter-0.3f);
		
		Component[] colliders;
		colliders=gameObject.GetComponentsInChildren(typeof(Collider));
		foreach(Collider collider in colliders) {
			collider.isTrigger=true;
		}
	}
}
