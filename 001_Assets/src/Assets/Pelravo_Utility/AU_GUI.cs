/*
 * Unity component holding GUI scaling and screen state, plus a public connection manager
 * reference.
 */
using UnityEngine;

[System.Serializable]
public class AU_GUI : MonoBehaviour
{
    private int _windowValue;
    private float _regularScaleX;
    private float _regularScale;
    private bool _updateMode = true;
    
    private float _screenFactor;
    private float _screenScale;
    private float _screenX;

    /// <summary>
    /// Starts at 1, while the other screen fields default to zero.
    /// </summary>
    private float _screenY = 1;

    public AU_ConnectionManager cm;
    private bool _showGUI = false;
}
