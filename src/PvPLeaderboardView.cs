/*
 * A paginated PvP score leaderboard with 50 entries per page, each page cached by index. The page
 * count is kept in a player pref, so it survives restarts, and each successful reply updates it
 * from the total entry count. UpdateState runs on Reload and every frame. It picks the countdown,
 * last-winner or no-winner panel and hides the board around an event's start and end. currentEvent
 * is set only from successful replies.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvPLeaderboardView : PaginatedWindow 
{
	public const double CACHE_TTL = 5.0f * 60f;
	public static TTLCollection<List<PvPLeaderboardItem>> cache = new TTLCollection<List<PvPLeaderboardItem>>(true);

	/// <summary>
	/// Stores the last page index between sessions; it starts at 1 when nothing has been saved.
	/// </summary>
	public DefaultedPlayerPrefInt _maxPages = new DefaultedPlayerPrefInt("PvPLeaderboardMax", 1);
	public const int ItemsPerPage = 50;

	public TextMesh title;

	public GameObject smallLoader;
	public ScrollArea container;

	public GameObject lastWinnerContainer;
	public GameObject eventCountdownContainer;
	public GameObject emptyWinnerContainer;

	public TextMesh eventTimeLeft, lastEventWinner, lastEventWinnerScore;

	public TextMesh calculatingTimeText;
	public GameObject leaderboardContainer, caclulatingContainer;

	public PvPLeaderboardRequest.PvPEvent currentEvent {get; private set;}

	void Awake()
	{
		reuseItems = true;
	}

	protected override void Reload()
	{
		// Clamped so a stored negative value cannot make the page bounds negative.
		maxPages = Mathf.Max(0, _maxPages.current);
		base.Reload();

		title.text = Codex.instance.pvpMessage;

		smallLoader.SetActive(true);
		container.gameObject.SetActive(false);


		// lets try and get from cache
		var leaderboard = cache.Get(page.ToString());
		if (leaderboard != null)
			Load(leaderboard.data);
		else
		{
			paginationActive = false;
			SpaceClient.Send(new PvPLeaderboardRequest(page),
				(request, error) =>
				{
				    if (this == null) return;

					paginationActive = true;
					if (error == null)
					{
						cache.Set(request.page.ToString(), new TTLData<List<PvPLeaderboardItem>>(request.leaderboard, CACHE_TTL));
						// Converts the total entry count into the last page index; 120 entries at
						// 50 per page gives (120-1)/50 = 2, so pages 0 to 2. The result is
						// persisted and then clamped to 0 or more.
						maxPages = Mathf.Max(0, (_maxPages.current = (request.max - 1) / ItemsPerPage));
						// Drives UpdateState's panels from the next call on.
						currentEvent = request.activeEvent;
					}
					page = request.page;
					Load(request.leaderboard);
				});
		}

		// Sets the panels at once rather than waiting for the next Update.
		UpdateState();
	}

	void Update()
	{
		UpdateState();
	}

	void UpdateState()
	{
		bool showLeaderboard = true;

		// With no event, the leaderboard shows and the three event panels keep whatever state they
		// had.
		if (currentEvent != null)
		{
			// The time to the end is signed, negative once it has passed, so the countdowns to it
			// keep counting down; Abs makes the start a distance, so a start passed still counts as near.
			var secondsToEnd = SpaceClient.GetSecondsBetween(currentEvent.endTime);
			var secondsToStart = Mathf.Abs(SpaceClient.GetSecondsBetween(currentEvent.startTime));

			// The countdown shows only while the end is ahead and within EventCountdownDuration.
			if (secondsToEnd > 0 && secondsToEnd < Codex.instance.EventCountdownDuration)
			{
				eventTimeLeft.text = DateTimeExtensions.NiceFormatCountdown(secondsToEnd);
				lastWinnerContainer.SetActive(false);
				eventCountdownContainer.SetActive(true);
				emptyWinnerContainer.SetActive(false);
			}
			else if (currentEvent.lastWinner.IsNullOrEmpty())
			{
				lastWinnerContainer.SetActive(false);
				eventCountdownContainer.SetActive(false);
				emptyWinnerContainer.SetActive(true);
			}
			else 
			{
				lastEventWinner.text = currentEvent.lastWinner.IsNullOrEmpty() ? string.Empty : currentEvent.lastWinner.ToString();
				lastEventWinnerScore.text = currentEvent.winningScore.ThousandSeperate();
				lastWinnerContainer.SetActive(true);
				eventCountdownContainer.SetActive(false);
				emptyWinnerContainer.SetActive(false);
			}

			// figure out when the leaderboard is showing
			if (Mathf.Abs(secondsToEnd) < 5f * 60f)
			{
				// Within five minutes on either side of the end, the wait is 300 plus
				// secondsToEnd; two minutes after the end (-120), 180 seconds remain.
				showLeaderboard = false;
				calculatingTimeText.text = DateTimeExtensions.NiceFormatCountdown((5f * 60f) + secondsToEnd);
			}
			else if (secondsToStart < 5f * 60f)
			{
				// Within five minutes of the start, the wait is 300 minus that distance; 100
				// seconds away leaves 200.
				showLeaderboard = false;
				calculatingTimeText.text = DateTimeExtensions.NiceFormatCountdown((5f * 60f) - secondsToStart);
			}
			else 
			{
				showLeaderboard = true;
			}
		}

		// SetActive is called only when the state changes, because this runs every frame.
		if (leaderboardContainer.activeSelf != showLeaderboard)
			leaderboardContainer.SetActive(showLeaderboard);

		if (caclulatingContainer.activeSelf != !showLeaderboard)
			caclulatingContainer.SetActive(!showLeaderboard);

	}

	void Load(IList<PvPLeaderboardItem> data)
	{
		// reset scroll to top
		container.ScrollToTop();

		for(var i = 0; i < data.Count; i++)
		{
			var item = data[i];

			var instance = ReuseItem();
			if (instance == null)
				instance = Instantiate(this.item);

			instance.SetActive(true);
			var leaderboardItem = instance.GetComponent<LeadboardItem>();
			// The rank is global: page 2 times 50, plus row 0 plus 1, gives 101.
			leaderboardItem.rankText.text = ((page*ItemsPerPage)+(i+1)).ThousandSeperate();

			leaderboardItem.nameText.text = item.username == (string)SpaceClient.user._id ? item.username.ToString() : item.username.ToString();
			// The profile link is built from the username, wrapped in a StringID.
			leaderboardItem.profile.SetId(new StringID(item.username));

			leaderboardItem.ratingText.text = item.score.ThousandSeperate();

			// Rows step 1.1 down, and the scroll extents grow to the last row's depth plus 1, as
			// in the planet league view.
			AddItem(instance, -1.1f);
			container.contentExtents.height = Mathf.Abs(instance.transform.localPosition.y) + 1.0f ;
			container.contentExtents.y = -container.contentExtents.height;
		}

		smallLoader.SetActive(false);
		container.gameObject.SetActive(true);
	}
}
