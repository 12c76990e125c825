/*
 * A paged inbox showing PAGE_SIZE mails per page, read from a per-mail TTL cache keyed by sequence
 * number or else from a MailboxRequest. Reload clears the shown rows, shows the loader and tries
 * LoadCachedPage; on a miss it asks the server and caches every mail returned. Load clones a
 * hidden template row for each mail. isLoading and the loader's active state keep reloads from
 * overlapping. Update reloads when new mail is seen for a user other than the one cached, and
 * pulls page back within maxPages. cachedSequence, kept per user in PlayerPrefs, holds the highest
 * sequence cached, and hasNewMail compares it with the server's mailbox sequence.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MailBoxView : SubWindow 
{
	public const int PAGE_SIZE = 4;
	public const int CACHE_TTL = 60*60*24*3; // 3 days

	/// <summary>
	/// The user whose mails the cache holds; null until SwapMailCache first runs.
	/// </summary>
	static string lastCachedUsername = null;

	public static TTLCollection<Mail> cache = new TTLCollection<Mail>(true);

    /// <summary>
    /// Yields an empty string when logged out or without an id, so those keys share one PlayerPrefs
    /// entry.
    /// </summary>
    static string cacheUsername { get { return (SpaceClient.isLoggedIn && SpaceClient.user._id != null) ? SpaceClient.user._id.ToString() : String.Empty; } }
    // this needs to be something different for each user
    static int cachedSequence { get { return PlayerPrefs.GetInt("lastCachedSequnce_" + cacheUsername, 0); } set { PlayerPrefs.SetInt("lastCachedSequnce_" + cacheUsername,  value); } }
	
    /// <summary>
    /// True only when logged in, the server sequence differs from the cached one and at least one
    /// mail exists.
    /// </summary>
    public static bool hasNewMail { get { return (SpaceClient.isLoggedIn ? (SpaceClient.user.mailBox.sequence != cachedSequence && SpaceClient.user.mailBox.totalMail > 0) : false); } }

	public GameObject item;
	public TextMesh pageText;

	/// <summary>
	/// Zero-based index of the page shown.
	/// </summary>
	public int page;
	public Button backButton, nextButton;
	public GameObject smallLoader;
	public GameObject noMailText;

	bool isLoading;

	/// <summary>
	/// Rows currently on screen; Reload destroys them all.
	/// </summary>
	List<MailItem> items = new List<MailItem>();

	/// <summary>
	/// The last page index; 8 mails at 4 per page gives (8-1)/4 = 1, so two pages.
	/// </summary>
	public int maxPages { get { return Mathf.FloorToInt((SpaceClient.user.mailBox.totalMail - 1)/ PAGE_SIZE); } }

	void Awake()
	{
		noMailText.SetActive(false);
		item.SetActive(false);
	}

	void OnEnable()
	{
		backButton.input.inputAction += HandlePaginationButtonAction;
		nextButton.input.inputAction += HandlePaginationButtonAction;
	}

	void HandlePaginationButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		if (action != InputElement.InputAction.Up)
		{
			return;
		}

		// Clicks are ignored while a page is loading.
		if (smallLoader.activeSelf)
			return;

		if (element == backButton.input)
		 {
		 	if (page > 0)
			{
				page--;
				Reload();
			}
		 }
		else if (element == nextButton.input)
		{
			if (page < maxPages)
			{
				page++;
				Reload();
			}
		}
	}

	/// <summary>
	/// Records the current user and empties the cache, so another user's mails are never served
	/// from it.
	/// </summary>
	public static void SwapMailCache()
	{
		lastCachedUsername = cacheUsername;
		cache.RemoveAll();
	}

	List<Mail> LoadCachedPage(int page)
	{
		// assume were loading all the mails cached
		var mails = new List<Mail>();

		// get the last sequence
		var lastSequence = SpaceClient.user.mailBox.sequence;
		// lets work out how many mails we have
		var totalMail = SpaceClient.user.mailBox.totalMail;
		// work out our first and last

		var firstSequence = lastSequence - totalMail;
		// Sequences count down from the newest. Take lastSequence 10, totalMail 6 and page 1:
		// firstSequence is 4, start is 6 and end is 2, which is capped to 4, so sequences 6 and 5
		// load, newest first.
		var startSequence = lastSequence - (page * PAGE_SIZE);
		var endSequence = startSequence - PAGE_SIZE;

		Debug.LogWarning("Loading page " + page + " last:" + lastSequence + " end:" + firstSequence + " " + startSequence + "->" + endSequence);

		// cap end sequence
		endSequence = endSequence < firstSequence ? firstSequence : endSequence;

		Debug.LogWarning("Loading page " + page + " last:" + lastSequence + " end:" + firstSequence + " " + startSequence + "->" + endSequence);

		// load last to end, assume sequence has no holes
		for(var i = startSequence; i > endSequence; i--) 
		{
			var cached = cache.Get(i.ToString());
			if (cached == null) 
			{
				Debug.LogWarning("We had no cached item for sequce " + i);
				// One missing sequence discards the whole page, so Reload fetches it from the
				// server.
				return null;
			}

			mails.Add(cached.data);
		}

		return mails;
	}

	void CacheMail(Mail mail)
	{
		// store the last sequence here
		cachedSequence = Mathf.Max(cachedSequence, mail.sequence);

		cache.Set(mail.sequence.ToString(), new TTLData<Mail>(mail, CACHE_TTL));
	}

	void Update()
	{
		// work out diffrence in mail
		if (hasNewMail && !isLoading && lastCachedUsername != cacheUsername)
		{
			// Waits until the MailWindow is enabled before swapping the cache.
			if (!WindowManager.defaultManager.getWindowOfType<MailWindow>().enabled)
				return;

			SwapMailCache();
			Reload();
		}

		// if were too high up, go up
		if (page > maxPages)
		{
			page = maxPages;
			Reload();
		}
	}

	void OnDisable()
	{
		backButton.input.inputAction -= HandlePaginationButtonAction;
		nextButton.input.inputAction -= HandlePaginationButtonAction;
	}

	void Reload()
	{
		// A Reload during a pending load is dropped, which keeps server requests from overlapping.
		if (isLoading)
			return;
		isLoading = true;

		noMailText.SetActive(false);

		// set page
		pageText.text = (page + 1) + "/" + (maxPages + 1);

		// kill current
		items.ForEach(obj => Destroy(obj.gameObject) );
		items.Clear();

		// Load hides the loader again; on the server path, the callback calls Load.
		smallLoader.SetActive(true);

		// no seq. no mail
		if (SpaceClient.user.mailBox.sequence == 0)
		{
			Load(new List<Mail>());
			return;
		}

		// try and get cache
		var cachedPage = LoadCachedPage(page);
		if (cachedPage != null)
		{
			Load(cachedPage);
		}
		else 
		{
			// The callback clears isLoading before the null check, caches only successful
			// non-empty replies, and adopts the reply's page before loading.
			SpaceClient.Send(new MailboxRequest(page, PAGE_SIZE), (request, error) => {
				isLoading = false;
			    if (this == null) return;

				if (error == null && request.mail.Count > 0)
					request.mail.ForEach(CacheMail);

				page = request.page;

				Load(request.mail);
			});
		}
	}

	public override void Refresh()
	{
		base.Refresh();
		Reload();
	}

	void Load(List<Mail> data)
	{
		// Also reached from the cached and empty paths, so isLoading is cleared there as well.
		isLoading = false;

		for(var i = 0; i < data.Count; i++)
		{
			var mail = data[i];

			// Each row is cloned from the hidden template, placed beside it and spaced 1.7 down;
			// for example, the third row (i 2) sits 3.4 below it.
			var instance = GameObject.Instantiate(this.item);
			var mailItem = instance.GetComponent<MailItem>();
			instance.transform.parent = this.item.transform.parent;
			instance.transform.localPosition = this.item.transform.localPosition + new Vector3(0, i * -1.7f, 0);
		
			items.Add(mailItem);

			// Clones follow the view's own active state, because the template itself is kept
			// inactive.
			instance.SetActive(this.gameObject.activeSelf);
			mailItem.Set(mail);
		}

		smallLoader.SetActive(false);
		noMailText.SetActive(data.Count == 0);
	}
}
