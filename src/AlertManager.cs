/*
 * Polls the server for timed alerts and shows each one at most once in an AlertItemWindow. Init
 * creates the host GameObject, and Start loads the ids of alerts already opened from PlayerPrefs.
 * Update sends a new request when none is in flight and five minutes have passed, and
 * OnRequestComplete replaces the alert list with the response. Each frame the first unopened alert
 * whose start-to-end window covers the current UTC time goes to Trigger. Trigger records its id,
 * persists the newest 15 ids and shows the window.
 */
using System;

using UnityEngine;
using System.Collections.Generic;

public class AlertManager : StaticScript
{
    public class AlertItem : IJSONEntity
    {
        public string _id;
        public string title;
        public string body;
        public string captain;

        public string leftLabel;
        public string rightLabel;

        public string leftAction;
        public string rightAction;

        public MongoDate start = new MongoDate(0);
        public MongoDate end = new MongoDate(0);

        public void PopulateFromJSON(JSONWrapper json)
        {
            // Missing text fields fall back to "???", while button labels and actions stay null
            // when absent.
            _id = json.GetString("_id", "???");

            title = json.GetString("title", "???");
            body = json.GetString("body", "???");
            captain = json.GetString("captain", "???");

            json.Get("start", ref start);
            json.Get("end", ref end);

            leftLabel = json.GetString("leftLabel", null);
            rightLabel = json.GetString("rightLabel", null);

            leftAction = json.GetString("leftAction", null);
            rightAction = json.GetString("rightAction", null);
        }

        override public string ToString()
        {
            return "[AlertItem _id:" + _id + " start:" + start + " end:" + end + " ]";
        }
    }

    List<AlertItem> alerts = new List<AlertItem>(); // all incoming alerts
    /// <summary>
    /// Set 100 days in the past so the first Update already passes the five-minute check and loads
    /// at once.
    /// </summary>
    DateTime lastUpdate = DateTime.UtcNow.AddDays(-100); // local
    bool isLoading;

    public static void Init()
    {
        GameObject go = new GameObject("AlertManager");
        go.AddComponent<AlertManager>();
    }

    static System.Predicate<AlertItem> eg;

    /// <summary>
    /// Ids of alerts already shown, oldest first, kept in step with the comma-joined PlayerPrefs
    /// value.
    /// </summary>
    List<string> opened = new List<string>(); // opened alerts

    public string lastOpened
    {
        get
        {
            return PlayerPrefs.GetString("AlertItemsOpened", string.Empty);
        }
        set
        {
            PlayerPrefs.SetString("AlertItemsOpened", value);
        }
    }

    void Start()
    {
        // An empty stored value splits into a list holding one empty string.
        opened = new List<string>(lastOpened.Split(','));
    }

    void Update()
    {
        // The isLoading flag keeps a second request from being sent while one is still pending.
        if (!isLoading)
        {
            if (lastUpdate < DateTime.UtcNow.AddMinutes(-5))
            {
                Reload();
            }
        }

        // Only the first alert not yet opened whose start-to-end window covers the current UTC time
        // is considered each frame.
        AlertItem item = alerts.Find(o => !opened.Contains(o._id) && (DateTime)o.start <= DateTime.UtcNow && (DateTime)o.end >= DateTime.UtcNow);

        if (item != null)
        {
            Trigger(item);
        }
    }

    void Trigger(AlertItem item)
    {
        // Guards against showing an alert whose id is already recorded.
        if (opened.Contains(item._id))
        {
            return;
        }

        // When windows can't open, nothing is recorded, so the same alert is tried again next
        // frame.
        if (GameWindow.CanOpenAlertWindows())
        {
            opened.Add(item._id);

            // Keeps only 15 ids: adding a 16th drops index 0, the oldest.
            if(opened.Count > 15)
            {
                opened.RemoveAt(0);
            }

            lastOpened = string.Join(",", opened.ToArray());

            // Removing the alert keeps Find from returning it again after its id is dropped from
            // the capped list.
            alerts.Remove(item);

            AlertItemWindow.Show(item);
        }
    }

    void Reload()
    {
        isLoading = true;
        // The timer starts when the request is sent, so the five-minute interval counts from the
        // send.
        lastUpdate = DateTime.UtcNow;

        SpaceClient.Send(new AlertInfoRequest(), OnRequestComplete);
    }

    private void OnRequestComplete(AlertInfoRequest request, ClientError error)
    {
        // Cleared whatever the outcome; the list is replaced only when a JSON body came back, so
        // on failure the old alerts remain.
        isLoading = false;

        if (request.json != null)
        {
            alerts.Clear();
            request.json.Get("alerts", ref alerts);
        }
    }
}
