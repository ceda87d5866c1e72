using UnityEngine;

// The class loadout customisation that the in-game menus open: each class's primary and secondary weapon with their
// silencer, scope and skin, and its two grenades, saved as PlayerPrefs "<class>CustomIndex", ten numbers in
// WeaponManager.ClassConfig's order, for ClassHandler.SkinConfig to give the next spawn.
[System.Serializable]
public class Customization : MonoBehaviour
{
	public ClassInfo[] classes;
	public WeaponInfo[] weapons;
	public GrenadeInfo[] grenades;
	public int selected;
	public bool show;
	int currentClass;
	int primary, secondary, nade, nade2;

	void Start()
	{
		for (int i = 0; i < classes.Length; i++)
		{
			if (PlayerPrefs.HasKey(i + "CustomIndex"))
				continue;
			currentClass = i;
			primary = classes[i].primaryWeapons[0];
			secondary = classes[i].secondaryWeapons[0];
			nade = classes[i].primaryGren[0];
			nade2 = classes[i].secondaryGren[0];
			ResetAttachments();
			SaveCurrentWeapons();
		}
	}

	void ResetAttachments()
	{
		foreach (WeaponInfo w in weapons)
			SetAttachments(w, First(w.wepSilencer), First(w.wepScope), First(w.wepSkin));
	}

	static int First(int[] options) { return options.Length > 0 ? options[0] : 0; }

	static void SetAttachments(WeaponInfo w, int silencer, int scope, int skin)
	{
		w.currentSilencer = silencer;
		w.silencerIndex = System.Math.Max(0, System.Array.IndexOf(w.wepSilencer, silencer));
		w.currentScope = scope;
		w.scopeIndex = System.Math.Max(0, System.Array.IndexOf(w.wepScope, scope));
		w.currentSkin = skin;
		w.skinIndex = System.Math.Max(0, System.Array.IndexOf(w.wepSkin, skin));
	}

	public void LoadCurrentWeapons(int classIndex)
	{
		currentClass = classIndex;
		selected = 0;
		string[] code = PlayerPrefs.GetString(classIndex + "CustomIndex").Split(',');
		ResetAttachments();
		primary = int.Parse(code[0]);
		SetAttachments(weapons[primary], int.Parse(code[1]), int.Parse(code[2]), int.Parse(code[3]));
		secondary = int.Parse(code[4]);
		SetAttachments(weapons[secondary], int.Parse(code[5]), int.Parse(code[6]), int.Parse(code[7]));
		nade = int.Parse(code[8]);
		nade2 = int.Parse(code[9]);
	}

	public void SaveCurrentWeapons()
	{
		WeaponInfo a = weapons[primary];
		WeaponInfo b = weapons[secondary];
		int[] code = { primary, a.currentSilencer, a.currentScope, a.currentSkin, secondary, b.currentSilencer, b.currentScope, b.currentSkin, nade, nade2 };
		PlayerPrefs.SetString(currentClass + "CustomIndex", string.Join(",", System.Array.ConvertAll(code, c => c.ToString())));
		show = false;
	}

	public void CustomMenuSelection()
	{
		GUILayout.BeginVertical();
		GUILayout.Label("<b>" + classes[currentClass].className + "</b>");
		if (selected == 0)
			primary = WeaponChoice(classes[currentClass].primaryWeapons, primary);
		else if (selected == 1)
			secondary = WeaponChoice(classes[currentClass].secondaryWeapons, secondary);
		else
		{
			GUILayout.Label("PRIMARY GRENADE: " + grenades[nade].grenName);
			foreach (int g in classes[currentClass].primaryGren)
				if (GUILayout.Button(grenades[g].grenName, GUILayout.Width(150), GUILayout.Height(30))) nade = g;
			GUILayout.Label("SECONDARY GRENADE: " + grenades[nade2].grenName);
			foreach (int g in classes[currentClass].secondaryGren)
				if (GUILayout.Button(grenades[g].grenName, GUILayout.Width(150), GUILayout.Height(30))) nade2 = g;
		}
		GUILayout.EndVertical();
	}

	// The weapons a class may carry in one slot, and the attachments of the chosen one, each button taking the next option.
	int WeaponChoice(int[] choices, int current)
	{
		GUILayout.Label("WEAPON: " + weapons[current].wepName);
		foreach (int w in choices)
			if (GUILayout.Button(weapons[w].wepName, GUILayout.Width(150), GUILayout.Height(30))) current = w;
		WeaponInfo chosen = weapons[current];
		if (chosen.wepSilencer.Length > 0 && GUILayout.Button("SILENCER " + chosen.currentSilencer, GUILayout.Width(150), GUILayout.Height(30)))
			SetAttachments(chosen, Next(chosen.wepSilencer, chosen.silencerIndex), chosen.currentScope, chosen.currentSkin);
		if (chosen.wepScope.Length > 0 && GUILayout.Button("SCOPE " + chosen.currentScope, GUILayout.Width(150), GUILayout.Height(30)))
			SetAttachments(chosen, chosen.currentSilencer, Next(chosen.wepScope, chosen.scopeIndex), chosen.currentSkin);
		if (chosen.wepSkin.Length > 0 && GUILayout.Button("SKIN " + chosen.currentSkin, GUILayout.Width(150), GUILayout.Height(30)))
			SetAttachments(chosen, chosen.currentSilencer, chosen.currentScope, Next(chosen.wepSkin, chosen.skinIndex));
		return current;
	}

	static int Next(int[] options, int index) { return options[(index + 1) % options.Length]; }

	void OnGUI()
	{
		if (!show)
			return;
		GUI.DrawTexture(new Rect(Screen.width - 260, 60, 250, 100), weapons[primary].wepHudTexture);
		GUI.DrawTexture(new Rect(Screen.width - 260, 170, 250, 100), weapons[secondary].wepHudTexture);
		GUI.DrawTexture(new Rect(Screen.width - 260, 280, 50, 50), grenades[nade].grenHudTexture);
		GUI.DrawTexture(new Rect(Screen.width - 200, 280, 50, 50), grenades[nade2].grenHudTexture);
	}
}
