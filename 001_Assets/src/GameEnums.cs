/*
 * Declares four serializable enums; FireMode, WeaponType and Zooming each start with None as their
 * zero default.
 */
using UnityEngine;

[System.Serializable]
public enum FireMode {
	None,
	Semi,
	Burst,
	Auto
}

[System.Serializable]
public enum WeaponType {
	None,
	Pistol,
	Rifle
}

[System.Serializable]
public enum Zooming {
	None,
	Simple,
	Scope
}

[System.Serializable]
public enum pickup {
	health,
	ammo
}
