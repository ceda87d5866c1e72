// Stand-in for the cInput key-binding library: the game's actions, each with two keys (defaults below), the axes
// built from them, ChangeKey (the next key pressed becomes the binding) and ResetInputs. Keys come from UnityEngine.Input.
using System.Collections.Generic;
using UnityEngine;

public static class cInput
{
	static readonly string[,] defaults =
	{
		{ "up", "W", "UpArrow" }, { "down", "S", "DownArrow" }, { "left", "A", "LeftArrow" }, { "right", "D", "RightArrow" },
		{ "run", "LeftShift", "RightShift" }, { "crouch", "C", "LeftControl" }, { "jump", "Space", "None" },
		{ "fire", "Mouse0", "None" }, { "aim", "Mouse1", "None" }, { "reload", "R", "None" },
		{ "primaryw", "Alpha1", "None" }, { "secondaryw", "Alpha2", "None" }, { "melee", "V", "None" },
		{ "primaryg", "G", "None" }, { "secondaryg", "F", "None" }, { "sboard", "Tab", "None" }, { "menu", "Escape", "None" },
		{ "reticle", "Z", "None" }, { "color", "X", "None" },
		{ "RotateUp", "Keypad8", "None" }, { "RotateDown", "Keypad2", "None" }, { "RotateLeft", "Keypad4", "None" }, { "RotateRight", "Keypad6", "None" },
	};
	static readonly Dictionary<string, string[]> keys = new Dictionary<string, string[]>();
	static string waitingAction;
	static int waitingSlot;

	static cInput()
	{
		ResetInputs();
		Input.onKeyDown += key =>
		{
			if (waitingAction == null) return;
			keys[waitingAction][waitingSlot - 1] = key;
			waitingAction = null;
		};
	}

	public static void ResetInputs()
	{
		keys.Clear();
		for (int i = 0; i < defaults.GetLength(0); i++) keys[defaults[i, 0]] = new[] { defaults[i, 1], defaults[i, 2] };
		waitingAction = null;
	}

	// The next key pressed becomes key number 'slot' (1 or 2) of the action.
	public static void ChangeKey(string action, int slot) { waitingAction = action; waitingSlot = slot; }
	public static string GetText(string action, int slot) { return keys[action][slot - 1]; }

	static bool Any(string action, System.Func<string, bool> test)
	{
		string[] k;
		if (!keys.TryGetValue(action, out k)) { Debug.Log("cInput: no action " + action); return false; }
		return test(k[0]) || test(k[1]);
	}
	public static bool GetKey(string action) { return Any(action, Input.GetKey); }
	public static bool GetKeyDown(string action) { return Any(action, Input.GetKeyDown); }
	public static bool GetKeyUp(string action) { return Any(action, Input.GetKeyUp); }

	// Horizontal and Vertical come from the movement actions; mouse axes from what the host or a test set.
	public static float GetAxisRaw(string axis)
	{
		if (axis == "Horizontal") return (GetKey("right") ? 1 : 0) - (GetKey("left") ? 1 : 0);
		if (axis == "Vertical") return (GetKey("up") ? 1 : 0) - (GetKey("down") ? 1 : 0);
		return Input.GetAxis(axis);
	}
	public static float GetAxis(string axis) { return GetAxisRaw(axis); }
}
