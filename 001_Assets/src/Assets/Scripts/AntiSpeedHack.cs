/// <summary>
/// Starting five seconds after Start and then every ten seconds, compares elapsed DateTime.Now time
/// with elapsed Environment.TickCount. A check counts as suspect when the tick delta exceeds 1.3
/// times the clock delta. The count is never reset. After more than five suspect checks, it sends
/// BanPlayer with 2 to the game object and sets Flagged, which stops all further checks.
/// </summary>
public class AntiSpeedHack : UnityEngine.MonoBehaviour
{
    private System.DateTime LastTimeCheck = default(System.DateTime);
    private long LastTickCount;
    private int SkippedChecks;
    private bool Flagged;
    public virtual void Start()
    {
        Flagged = false;
        LastTimeCheck = System.DateTime.Now;
        LastTickCount = System.Environment.TickCount;
        InvokeRepeating("CheckSpeedHack", 5, 10);
    }
    public virtual void CheckSpeedHack()
    {
        if (Flagged)
        {
            return;
        }
        System.TimeSpan dtimeDelta = System.DateTime.Now - LastTimeCheck;
        LastTimeCheck = System.DateTime.Now;
        long tickDelta = (System.Environment.TickCount - LastTickCount);
        LastTickCount = System.Environment.TickCount;
        if (!(dtimeDelta.TotalMilliseconds * 1.3f >= tickDelta))
        {
            SkippedChecks++;
        }
        if (SkippedChecks > 5 && !Flagged)
        {
            InformOthers();
        }
    }
    public virtual void InformOthers()
    {
        gameObject.SendMessage("BanPlayer", 2);
        Flagged = true;
    }
}
