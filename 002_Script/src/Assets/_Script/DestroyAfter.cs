/*
 * Removes its GameObject a set number of seconds after Start schedules it.
 */
using UnityEngine;

public class DestroyAfter : MonoBehaviour
{

    /// <summary>
    /// Delay in seconds, editable per instance in the Inspector.
    /// </summary>
    public float destroyAfter = 15;

    private void ScheduleDestroy()
    {
        Destroy(gameObject, destroyAfter);
    }

    // Use this for initialization
    void Start()
    {
        ScheduleDestroy();
    }
}
