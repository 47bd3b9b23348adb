/*
 * After BeginWatching finds a drive, polls that drive's free space every 10 seconds. Once the
 * space falls to the threshold, it sends a named message to a target object and stops. Pressing
 * Escape cancels the polling while it runs.
 */
using UnityEngine;

public class CVRWatcher : MonoBehaviour {
    public static CVRWatcher Instance;
    GameObject msgTarget;
    string msgToSend;

    bool _iswatching;
    long targetFreeSpace;
    string driveToWatch;

    System.IO.DriveInfo driveObject;

    CVRWatcher () { Instance=this; }

    // Use this for initialization
    void Start () {
        _iswatching = false;
        driveObject = null;
        msgTarget = null;
        msgToSend = string.Empty;
        driveToWatch = string.Empty;
        // 524288000 bytes is 500 MiB (500 x 1024 x 1024), the default threshold.
        targetFreeSpace = 524288000L;
    }

    // Update is called once per frame
    void Update () {
        if (_iswatching && Input.GetKeyUp (KeyCode.Escape)) {
            CancelInvoke ("Watcher");
            _iswatching=false;
        }
    }

    public void BeginWatching (string drive, GameObject target, string message)
    {
        // This overload discards the result; the four-argument overload returns whether a drive
        // matched.
        BeginWatching (drive, target, message, 524288000L);
    }

    public bool BeginWatching (string drive, GameObject target, string message, long freespaceInBytes)
    {
        driveToWatch = drive;
        msgTarget = target;
        msgToSend = message;
        targetFreeSpace = freespaceInBytes;

        System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives ();
        for (int i = 0; i < drives.Length; i++)
        {
            System.IO.DriveInfo driveInfo = drives [i];

            // Matching compares the full drive name exactly, such as a root like "C:\" on Windows.
            // With no match, nothing is scheduled and IsWatching keeps its earlier value.
            if (driveInfo.Name == driveToWatch)
            {
                driveObject = driveInfo;
                // The first check runs 10 seconds after this call.
                InvokeRepeating ("Watcher", 10, 10);
                _iswatching = true;
                break;
            }
        }

        return IsWatching;
    }

    void Watcher ()
    {
        Debug.Log (string.Format ("Available Space: {0}", driveObject.AvailableFreeSpace));
        // Free space at or below the threshold counts as reached.
        if (driveObject.AvailableFreeSpace <= targetFreeSpace) {
            CancelInvoke ("Watcher");
            _iswatching = false;
            msgTarget.SendMessage (msgToSend);
        }
    }

    public bool IsWatching
    {
        get {
            return _iswatching;
        }
    }

    public long TargetFreeSpace
    {
        get {
            return targetFreeSpace;
        }
        set {
            targetFreeSpace = value;
        }
    }

    public string WatchingDrive
    {
        get {
            return driveToWatch;
        }
    }
}
