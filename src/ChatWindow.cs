/*
 * Chat window with three channels, Global, Alliance and Elite, each identified by a feed type and
 * target pair. Switching channels clears the drawn items and shows the cached log or requests one.
 * Update polls every six seconds through UpdateNow, and HandleFeedUpdate merges each reply into a
 * static cache keyed by type and target and trims it to 50 items. The isLoading flag allows one
 * request at a time and blocks channel switches until the reply arrives. Display builds one prefab
 * instance per item, newest first, and inserts a welcome notice before an anchor item that is kept
 * until a new session.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChatWindow : BaseWindow
{
    public const string MenuGlobal = "Global";
    public const string MenuAlliance = "Alliance";
    public const string MenuElite = "Elite";
    /// <summary>
    /// Lifetime given to every cache entry written in HandleFeedUpdate.
    /// </summary>
    public const double CACHE_TTL = 600000d;

    public GameObject allianceChatContainer;
    public GameObject eliteChatContainer;
    public Button sendButton;
    public TextInputElement textInputButton;
    public ScrollArea container;
    public ChatFeedItemDisplay chatMessage;
    public GenericFeedItemDisplay genericFeedItem;
    /// <summary>
    /// feedType and feedTarget together pick the channel: "global"/"all", "global"/"elite", or
    /// "alliance" with the alliance name as target.
    /// </summary>
    public string feedType;
    public string feedTarget;
    /// <summary>
    /// Menu entry last chosen, reselected when the window is enabled again.
    /// </summary>
    private string lastSelect;

    public GameObject loader;

    private bool isLoading;

    private TimedEvent updateTime = new TimedEvent();
    /// <summary>
    /// Display objects currently shown; Clear destroys them, and UpdateNow shows the loader only
    /// while this list is empty.
    /// </summary>
    public List<GameObject> chatList = new List<GameObject>();

    void Awake()
    {
        feedType = "global";
        feedTarget = "all";
    }

    protected override void Start()
    {
        base.Start();

        ResetInput();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        sendButton.input.inputAction += HandleSendButtonInputAction;
        SessionHandler.onNewSession += HandleNewSession;

        // Construct menu
        menu.Add(MenuGlobal, PanelMenu.Position.TopLeft).inputAction += this.HandleGlobal;
        menu.Add(MenuAlliance, PanelMenu.Position.TopLeft).inputAction += this.HandleAlliance;
        menu.Add(MenuElite, PanelMenu.Position.TopLeft).inputAction += this.HandleElite;

        // The first opening goes to Global, and later openings reselect the channel the player
        // left.
        if (lastSelect == null)
        {
            SwapToGlobal();
        }
        else
        {
            menu.Select(lastSelect);
        }        
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        sendButton.input.inputAction -= HandleSendButtonInputAction;
        SessionHandler.onNewSession -= HandleNewSession;

        menu.Remove(MenuGlobal).inputAction -= this.HandleGlobal;
        menu.Remove(MenuAlliance).inputAction -= this.HandleAlliance;
        menu.Remove(MenuElite).inputAction -= this.HandleElite;
    }
    
    void Update()
    {
        // Once more than six seconds have passed since the last reset, a refresh is requested.
        // While a request is in flight UpdateNow returns before resetting, so this retries each
        // frame until the reply clears isLoading.
        if (updateTime.secondsSinceUpdate > 6d)
        {
            UpdateNow();
        }  
    }
    
    void ResetInput()
    {
        textInputButton.SetText("Touch to type", true);
    }

    public override void Refresh()
    {
        base.Refresh();

        UpdateNow();
    }

    void HandleNewSession()
    {
        // Clearing the anchor makes the next Display pick a new one, so the welcome notice shows
        // again after a new session.
        chatWarningAnchor = null;
    }

    /// <summary>
    /// Id of the item the welcome notice is placed in front of; being static, it survives closing
    /// and reopening the window.
    /// </summary>
    public static MongoID chatWarningAnchor = null;

    void DisableMessages()
    {
        allianceChatContainer.SetActive(false);
        eliteChatContainer.SetActive(false);
    }

    /// <summary>
    /// Elite needs a premium planet, and Global/all is always allowed. The alliance case requires a
    /// membership that is not pending, and it also sets the target to the alliance name as a side
    /// effect.
    /// </summary>
    bool CanDisplay()
    {
        if (this.feedType == "global" && this.feedTarget == "elite")
        {
            return SpaceClient.planet.IsPremium();
        }

        if (this.feedType == "global" && this.feedTarget == "all")
        {
            return true;
        }

        if (this.feedType == "alliance" && SpaceClient.planet.alliance != null && SpaceClient.planet.alliance.pending == false)
        {
            this.feedTarget = "" + SpaceClient.planet.alliance.name;

            return true;
        }

        return false;
    }

    void SwapToGlobal()
    {
        this.lastSelect = MenuGlobal;
        this.menu.Select(lastSelect);

        // Returns early when already on Global/all, keeping the drawn items. Otherwise the cache
        // is shown, and when nothing is cached, Display(null) gives "Could not load chat.".
        if (this.feedType == "global" && this.feedTarget == "all") return;

        this.feedType = "global";
        this.feedTarget = "all";

        Clear();
        DisableMessages();
        Display(LoadFromCache());
    }

    void SwapToAlliance()
    {
        this.lastSelect = MenuAlliance;
        this.menu.Select(lastSelect);

        if (this.feedType == "alliance") return;

        this.feedType = "alliance";

        Clear();

        DisableMessages();

        // A player without access sees the alliance notice container instead of a feed; with
        // access, a cached log is shown or a fetch begins.
        if (CanDisplay())
        {
            List<FeedItem> cached = LoadFromCache();

            if (cached != null)
            {
                this.Display(cached);
            }
            else
            {
                this.UpdateNow();
            }
        }
        else
        {
            allianceChatContainer.SetActive(true);
        }
    }

    void SwapToElite()
    {
        this.lastSelect = MenuElite;
        this.menu.Select(lastSelect);

        if (this.feedType == "global" && this.feedTarget == "elite") return;

        this.feedType = "global";
        this.feedTarget = "elite";

        Clear();

        DisableMessages();

        if (CanDisplay())
        {
            List<FeedItem> cached = LoadFromCache();

            if (cached != null)
            {
                this.Display(cached);
            }
            else
            {
                this.UpdateNow();
            }

        }
        else
        {
            eliteChatContainer.SetActive(true);
        }
    }

    void HandleElite(InputElement element, InputElement.InputAction action, IInput input)
    {
        // Presses that are not click releases are ignored, as are all switches while a request is
        // pending.
        if (!input.IsConsideredClick() || action != InputElement.InputAction.Release || isLoading) return;

        SwapToElite();
    }

    void HandleGlobal(InputElement element, InputElement.InputAction action, IInput input)
    {
        if (!input.IsConsideredClick() || action != InputElement.InputAction.Release || isLoading) return;

        SwapToGlobal();
    }

    void HandleAlliance(InputElement element, InputElement.InputAction action, IInput input)
    {
        if (!input.IsConsideredClick() || action != InputElement.InputAction.Release || isLoading) return;

        SwapToAlliance();
    }

    void HandleSendButtonInputAction(InputElement element, InputElement.InputAction action, IInput input)
    {
        // Sending needs access to the current channel. A message is only sent when the input
        // validates and is non-empty, and its reply goes through HandleFeedUpdate like a poll.
        if (!CanDisplay()) return;

        if (action != InputElement.InputAction.Release) return;

        if (textInputButton.Validate())
        {
            string message = textInputButton.GetText();

            if ( !string.IsNullOrEmpty (message) )
            {
                SpaceClient.Send<FeedRequest>(new FeedRequest(this.feedType, this.feedTarget, GetDateHint(), message), HandleFeedUpdate);
                ResetInput();
            }

        }
    }

    MongoDate GetDateHint()
    {
        // Uses the dateAdded of the first item in the cached log, or null when nothing is cached,
        // as on a first fetch.
        TTLData<List<FeedItem>> cached = ChatWindow.cache.Get(GetKey(this.feedType, this.feedTarget));

        if (cached != null && cached.data.Count > 0)
        {
            return cached.data[0].dateAdded;
        }

        return null;
    }

    void UpdateNow()
    {
        if (isLoading) 
        {
            return;
        }

        updateTime.Reset();

        // A channel the player cannot see is cleared and not requested. The timer was already
        // reset above, so this check repeats every six seconds.
        if (!CanDisplay())
        {
            Clear();
            return;
        }

        if (!SpaceClient.isLoggedIn)
        {
            return;
        }

        // The loader appears only when nothing is drawn, so background polls leave an existing log
        // uncovered.
        loader.SetActive(chatList.Count == 0);

        isLoading = true;

        SpaceClient.Send<FeedRequest>(new FeedRequest(this.feedType, this.feedTarget, GetDateHint()), HandleFeedUpdate);
    }

    public static TTLCollection<List<FeedItem>> cache = new TTLCollection<List<FeedItem>>(true);

    List<FeedItem> LoadFromCache()
    {
        TTLData<List<FeedItem>> cached = ChatWindow.cache.Get(GetKey(this.feedType, this.feedTarget));

        if (cached != null)
        {
            return cached.data;
        }

        return null;
    }

    void Clear()
    {
        chatList.ForEach((GameObject obj) => GameObject.Destroy(obj));
        chatList.Clear();
    }

    void Display(List<FeedItem> log)
    {
        if (log == null)
        {
            log = new List<FeedItem>();
            log.Add(new GenericFeedItem{ message = "Could not load chat." });
        }

        // Works on a copy so the sort and the notice insertion leave the cached list unchanged.
        List<FeedItem> newLog = new List<FeedItem>();
        newLog.AddRange(log);
        log = newLog;
        
        // Newest first by seconds; equal times compare as 0.
        log.Sort((FeedItem a, FeedItem b) => { return b.dateAdded.sec.CompareTo(a.dateAdded.sec); });

        loader.SetActive(false);

        Clear();

        float totalHeight = 0;

        // The newest item becomes the anchor only when none exists yet; an empty log leaves it
        // null.
        chatWarningAnchor = chatWarningAnchor == null ? log.Count > 0 ? log[0]._id : null : chatWarningAnchor;

        // The notice goes directly in front of the anchor item, and if the anchor is not in this
        // log, no notice is shown.
        for (int i = 0; i < log.Count; i++)
        {
            FeedItem feedItem = log[i];

            if (feedItem._id == chatWarningAnchor)
            {
                log.Insert(i, new GenericFeedItem{ message = " Welcome to the chat. Please be respectful to others. Offensive behaviour will result in a ban. " });
                break;
            }
        }

        // Only exact ChatFeedItem and GenericFeedItem types are drawn. Each item's height is added
        // before it is placed, so items 2 and 3 units tall sit at y 2 and 5, and the scroll extent
        // grows to match.
        foreach (FeedItem feedItem in log)
        {
            if (feedItem.GetType() == typeof(ChatFeedItem))
            {
                GameObject instance = GameObject.Instantiate( chatMessage.gameObject );

                ChatFeedItemDisplay display = instance.GetComponent<ChatFeedItemDisplay>();
                display.transform.parent = container.target;
                display.SetFeedItem((ChatFeedItem)feedItem);

                totalHeight += instance.GetComponent<BoxCollider>().size.y;

                display.transform.localPosition = new Vector3(0.1f, -0f + totalHeight, 0);
                
                chatList.Add(display.gameObject);

                container.contentExtents.y = 0f;
                container.contentExtents.height = totalHeight;
            }
            else if (feedItem.GetType() == typeof(GenericFeedItem))
            {
                GameObject instance = GameObject.Instantiate( genericFeedItem.gameObject );

                GenericFeedItemDisplay display = instance.GetComponent<GenericFeedItemDisplay>();
                display.transform.parent = container.target;
                display.SetFeedItem((GenericFeedItem)feedItem);

                totalHeight += instance.GetComponent<BoxCollider>().size.y;

                display.transform.localPosition = new Vector3(0.1f, -0f + totalHeight, 0);
                
                chatList.Add(display.gameObject);

                container.contentExtents.y = 0f;
                container.contentExtents.height = totalHeight;
            }
        }
    }

    string GetKey(string type, string target)
    {
        return type + "_" + target;
    }

    /// <summary>
    /// Merges the fetched items into the request's cached log, trims it, caches it under the
    /// request's own key and redraws if that channel is on show.
    /// </summary>
    void HandleFeedUpdate(FeedRequest feedRequest, ClientError error)
    {
        // Cleared first so that a failed request also unlocks further requests.
        isLoading = false;

        // On error the shown log is replaced by the "Could not load chat." item.
        if (error != null)
        {
            loader.SetActive(false);
            Clear();
            this.Display(null);

            return;
        }

        // With a cache of the request's channel, any returned item marks the log as updated.
        TTLData<List<FeedItem>> cached = ChatWindow.cache.Get(GetKey(feedRequest.type, feedRequest.target));
        List<FeedItem> log = cached != null ? cached.data : null;
        bool isUpdated = false;

        if (log != null)
        {
            // Check for updated
            foreach (FeedItem feedItem in feedRequest.feed)
            {
                isUpdated = true;
            }

            if (isUpdated)
            {
                // Reversing moves the front to the end, new ids are appended there, and the second
                // reverse moves them back to the front. Items already present by id are skipped,
                // so a cached [A, B] with a reply [C, D] becomes [D, C, A, B].
                log.Reverse();

                foreach (FeedItem feedItem in feedRequest.feed)
                {
                    if (log.Find(obj => feedItem._id == obj._id) == null)
                    {
                        log.Add(feedItem);
                    }
                }

                log.Reverse();
            }
        }

        // Without a cached log, the new items provided are the log
        if (log == null)
        {
            // The reply's own list is cached as it is.
            log = feedRequest.feed;
        }

        // Keep an 50 item log
        if (log.Count > 50)
        {
            // Keeps the first 50 entries by dropping the tail, so with 60 items the last 10 are
            // removed.
            log.Reverse();
            log.RemoveRange(0, log.Count - 50);
            log.Reverse();
        }

        // Expired entries are purged before storing. The key comes from the request, so each reply
        // lands under the channel it was made for.
        ChatWindow.cache.RemoveExpired();
        ChatWindow.cache.Set(GetKey(feedRequest.type, feedRequest.target), new TTLData<List<FeedItem>>(log, CACHE_TTL));

        // A reply for a channel no longer shown is only cached.
        if (GetKey(feedRequest.type, feedRequest.target) == GetKey(this.feedType, this.feedTarget))
        {
            Display(log);
        }
    }
}
