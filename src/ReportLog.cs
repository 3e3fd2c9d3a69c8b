/*
 * Collects recent log lines and sends automatic reports to a web endpoint. A single persistent
 * instance hooks Application.logMessageReceived in Awake and sends a StatsStart report straight
 * away. HandleException keeps the last 80 non-warning messages and uploads on the first exception
 * whose stack trace is not on its ignore list. Update sends or flags a timeout report when
 * startTimeoutCheck's limit passes without a call to updateTimeout. UpdloadReport builds the form
 * and attaches either the buffered logs or the crash text, depending on currentReason.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using UnityEngine.Networking;
using System;
using System.IO;

public class ReportLog : MonoBehaviour
{
    /// <summary>
    /// The reason is sent by name in the "reason" field, and it also decides which attachment, if
    /// any, goes with the upload.
    /// </summary>
    public enum Reason
    {
        None,
        Crashed,
        Exception,
        Timeout,
        StatsStart,
        Guybrush,
    }

    /// <summary>
    /// Seconds of real time allowed without an updateTimeout call before a timeout report.
    /// startTimeoutCheck overwrites it.
    /// </summary>
    float timeoutLimit = 15.0f;
    /// <summary>
    /// Once this is true, HandleException ignores every further message. Only the first qualifying
    /// exception triggers an upload. EnableLogSenderButton also sets it.
    /// </summary>
    public bool exception_found;

    public static ReportLog instance;

    /// <summary>
    /// Created lazily on the first buffered message, so it stays null until something other than a
    /// warning has been logged.
    /// </summary>
    CircularBuffer<string> logs;

    public Reason currentReason;

    void HandleException(string condition, string stackTrace, LogType type)
    {
        if (exception_found)
        {
            return;
        }

        // Warnings are dropped; every other log type is buffered.
        if (type == LogType.Warning)
        {
            return;
        }

        if (logs == null)
        {
            logs = new CircularBuffer<string>(80);
        }

        logs.Put(type.ToString() + " " + condition);
        // Only exceptions add their stack trace and can start an upload. Stack traces from the
        // name-generation calls and from the InputField caret call are buffered but never start
        // one.
        if (type == LogType.Exception)
        {
            logs.Put(stackTrace);

            if (!stackTrace.Contains("UICCMain.generateRandomName") && !stackTrace.Contains("UIComposition.OnClickGenerateRandomName"))
            {
                if (!stackTrace.Contains("SetDrawRangeToContainCaretPosition")) // es un error per com esta Unity fent el refactor del InputField.
                {
                    exception_found = true;
                    currentReason = Reason.Exception;
                    StartUpload();
                }
            }
        }
    }

    bool logsContains(string data)
    {
        if (logs != null)
        {
            string[] all = logs.ToArray();
            foreach (var l in all)
            {
                if (l != null && l.Contains(data))
                {
                    return true;
                }
            }
        }
        return false;
    }

    bool checkingTimeout;
    float lastActionTime;

    private void Update()
    {
        if (checkingTimeout)
        {
            // realtimeSinceStartup ignores the time scale, so pausing the game does not stop the
            // countdown. For example, with a limit of 15 and the last action at 100 s, the check
            // fires at 115 s and turns itself off.
            if (Time.realtimeSinceStartup - lastActionTime >= timeoutLimit)
            {
                checkingTimeout = false;
                // The preference defaults to 1, so the report is sent unless the preference was
                // set to something else. Otherwise the Timeout reason is only stored.
                if (PlayerPrefs.GetInt("SendReportsAutomatically", 1) == 1)
                {
                    currentReason = Reason.Timeout;
                    StartUpload();
                }
                else
                {
                    EnableLogSenderButton(Reason.Timeout);
                }
            }
        }
    }

    public void SendReport(Reason reason = Reason.None)
    {
        currentReason = reason;
        StartUpload();
    }

    public void startTimeoutCheck(float timeout)
    {
        timeoutLimit = timeout;
        // Starting a check resets the reference time, so the whole limit is counted from this
        // call.
        lastActionTime = Time.realtimeSinceStartup;
        checkingTimeout = true;
        Debug.Log("started");
    }

    public void stopTimeoutCheck()
    {
        checkingTimeout = false;
    }

    public void updateTimeout()
    {
        lastActionTime = Time.realtimeSinceStartup;
    }

    void Awake()
    {
        // The first instance survives scene loads. Any later copy destroys its object and returns
        // before subscribing, so the log handler is added only once.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
            return;
        }

        Application.logMessageReceived += HandleException;

        // The StatsStart report carries no log file.
        SendReport(Reason.StatsStart);
    }

    public void EnableLogSenderButton(Reason r)
    {
        exception_found = true;
        currentReason = r;
    }

    void StartUpload()
    {
        StartCoroutine(UpdloadReport());
    }

    /// <summary>
    /// Every report carries the user, language, system, version and game fields. Timeout, Exception
    /// and None attach the log buffer as logs.txt, but only if the buffer exists. Crashed attaches
    /// the last crash report text, or a count of reports if there is none. StatsStart and Guybrush
    /// send no file.
    /// </summary>
    IEnumerator UpdloadReport()
    {
        WWWForm form = new WWWForm();
        form.AddField("action", "level upload");
        // The user name stays "-" when the Steam helper is not initialized.
        string clientname = "-";
        string versioma = Application.version;
        if (MelroTia.SteamHelper.IsInitialized)
        {
            clientname = MelroTia.SteamHelper.VisualPlayerName;
        }
        
        form.AddField("user", clientname);
        form.AddField("email", "autoreport");
        form.AddField("description", "autoreport");
        form.AddField("lang", LocaleManager.currentLanguage);

        // graphicsMemorySize and systemMemorySize are in megabytes, so dividing by 1024 gives
        // gigabytes; for example, 8192 becomes 8.
        form.AddField("system", UnityEngine.SystemInfo.deviceType.ToString() + " " + UnityEngine.SystemInfo.deviceModel + " " + UnityEngine.SystemInfo.deviceName + "\n" +
            UnityEngine.SystemInfo.graphicsDeviceName + "/" + UnityEngine.SystemInfo.graphicsDeviceVersion + "/Memory=" + (UnityEngine.SystemInfo.graphicsMemorySize / 1024.0f).ToString() + "Gb\n" +
            UnityEngine.SystemInfo.operatingSystem + "\n" +
            UnityEngine.SystemInfo.processorType + "/RAM=" + (UnityEngine.SystemInfo.systemMemorySize / 1024.0f).ToString() + "Gb");

        form.AddField("version", versioma);
        form.AddField("game", Application.productName);
        form.AddField("reason", currentReason.ToString());

        string fileRemark = "";
        byte[] myData = new byte[0];

        if (currentReason == Reason.Timeout || currentReason == Reason.Exception || currentReason == Reason.None)
        {
            if (logs != null)
            {
                StringBuilder sb = new StringBuilder();
                sb.Clear();
                string[] all = logs.ToArray();

                foreach (var l in all)
                {
                    if (l != null)
                    {
                        sb.Append(l + "\n");
                    }
                }

                // ASCII encoding replaces every non-ASCII character with '?'.
                myData = System.Text.Encoding.ASCII.GetBytes(sb.ToString());

                fileRemark = "logs.txt";

                Debug.Log(fileRemark + " " + myData.Length);

                form.AddField("logs", "file");
                form.AddBinaryData("logs", myData, fileRemark, "application/yls");

            }

        }
        else if (currentReason == Reason.Crashed)
        {
            fileRemark = "logs.txt";

            if (CrashReport.lastReport != null)
            {
                myData = System.Text.Encoding.ASCII.GetBytes(CrashReport.lastReport.text);
            }
            else
            {
                myData = System.Text.Encoding.ASCII.GetBytes("No crash report num reports=" + CrashReport.reports.Length);
            }

            Debug.Log(fileRemark + " " + myData.Length);

            form.AddField("logs", "file");
            form.AddBinaryData("logs", myData, fileRemark, "application/yls");
        }

        UnityWebRequest uwr = UnityWebRequest.Post("https://reports.example/levelupload.php", form);
        uwr.certificateHandler = new CertHandler(new System.Uri(uwr.url).Host);
        yield return uwr.SendWebRequest();

        // A failure is only printed; the report is not retried.
        if (uwr.error != null)
        {
            print(uwr.error);
        }
        else
        {
            print("bye");
        }
        uwr.Dispose();
    }

    public void SendAnalytics(string data)
    {
        StartCoroutine(cSendAnalytics(data));
    }

    /// <summary>
    /// Posts the product name and the caller's data string; the response is not read.
    /// </summary>
    IEnumerator cSendAnalytics(string data)
    {
        WWWForm form = new WWWForm();
        form.AddField("game", Application.productName);
        form.AddField("data", data);

        UnityWebRequest uwr = UnityWebRequest.Post("https://reports.example/analytics.php", form);
        uwr.certificateHandler = new CertHandler(new System.Uri(uwr.url).Host);
        yield return uwr.SendWebRequest();
        uwr.Dispose();
    }
}
