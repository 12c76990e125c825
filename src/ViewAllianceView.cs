/*
 * Shows the player's alliance: one of three panels for no alliance, pending or joined, and for a
 * joined alliance a scrolling list of members plus, for the owner, applicants. Show activates the
 * object and calls Refresh, which picks the panel and then either reuses the static cached
 * alliance (under 60 s old, same name) or requests it from the server. ShowUsers rebuilds the rows
 * by cloning the hidden item template. The leave and cancel buttons share one handler, which sends
 * a leave request and refreshes afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public class ViewAllianceView : MonoBehaviour, IWindowView
{
    public const float CACHE_TIME = 60.0f;
    public GameObject item;
	/// <summary>
	/// Static, so every instance of this view shares the last fetched alliance; Refresh checks its
	/// name against the player's current alliance before reusing it.
	/// </summary>
	public static Alliance cache;
	public GameObject notJoined, pending, joined, smallLoader, container;
	public tk2dTextMesh allianceNameText, allianceOwnerText, memberCountText, ratingText;
	public ScrollArea scrollArea;
	public List<MemberPanel> items = new List<MemberPanel>();
	private float areaDefaultHeight;

	public InputElement leaveButton;
    public InputElement cancelButton;

    TimedEvent cacheTimer = new TimedEvent();

	void Awake()
	{
		// Saved once, before ShowUsers changes the height, so each later size is worked out from
		// the original height and never builds on an earlier one.
		areaDefaultHeight = scrollArea.contentExtents.height;
	}

	void Start()
	{
	}

	void OnEnable()
	{
        leaveButton.inputAction += HandleLeaveButtonAction;
        cancelButton.inputAction += HandleLeaveButtonAction;
	}

	/// <summary>
	/// Only a release that counts as a click does anything. The reply's error is ignored: the
	/// loader is hidden and the view refreshed either way.
	/// </summary>
	void HandleLeaveButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
        if (action != InputElement.InputAction.Up || !input.IsConsideredClick()) return;

        LoadingWindow.Show("Leaving...", () =>
        {
            SpaceClient.Send(new AllianceLeaveRequest(), (request, error) =>
            {
                LoadingWindow.Hide();
                Refresh();
            });
        });
	}

	void OnDisable()
	{
        leaveButton.inputAction -= HandleLeaveButtonAction;
        cancelButton.inputAction -= HandleLeaveButtonAction;
    }

    void Refresh()
	{
		notJoined.SetActive(SpaceClient.user.alliance == null);
		pending.SetActive(SpaceClient.user.alliance != null && SpaceClient.user.alliance.pending);
		joined.SetActive(SpaceClient.user.alliance != null && !SpaceClient.user.alliance.pending);
		// The template is the source for cloned rows and stays hidden itself.
		item.SetActive(false);
		smallLoader.SetActive(false);
        if(SpaceClient.user.alliance == null)
		{
			return;
		}
		if(SpaceClient.user.alliance.pending)
		{
			return;
		}

		allianceNameText.text = SpaceClient.user.alliance.name;
		allianceNameText.Commit();

		if(cacheTimer.secondsSinceUpdate < CACHE_TIME && cache != null && cache.name == SpaceClient.user.alliance.name)
		{
			ShowUsers(cache);
        }
		else
        {
            // The timer restarts when the request is sent, not answered. After a failed reply the
            // previous static cache of this alliance, if any, is shown until 60 s pass.
            cacheTimer.Reset();

			smallLoader.SetActive(true);
			container.SetActive(false);
			SpaceClient.Send(new AllianceViewRequest(SpaceClient.user.alliance.name), (req, err) =>
			{
                // A destroyed Unity object compares equal to null, so a reply that arrives after
                // this view is gone is dropped.
                if (this == null) return;

				if(err == null)
				{
					cache = req.alliance;
                    ShowUsers(req.alliance);
				}
				else
				{
					smallLoader.SetActive(false);
					AlertWindow.Show(err.description);
				}
			});
        }
	}

	void ShowUsers(Alliance alliance)
    {
        allianceOwnerText.text = "Owner: " + alliance.owner;
        allianceOwnerText.Commit();

        memberCountText.text = string.Format("Current Members ( {0} )", alliance.users.Count.ThousandSeperate());
        memberCountText.Commit();

        ratingText.text = "RATING: " + alliance.rating.ThousandSeperate();
        ratingText.Commit();

        ClearList();

        for (int i = 0; i < alliance.users.Count; i++)
        {
            GameObject memberPanel = Instantiate(item);
            memberPanel.SetActive(true);
            memberPanel.GetComponent<MemberPanel>().Display(alliance.users[i], false);
            memberPanel.transform.parent = item.transform.parent;
            // items.Count is read before the Add, so rows step down 1.8 units from the template:
            // the first at its y, the second at y - 1.8, and so on.
            memberPanel.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y + items.Count * -1.8f, item.transform.localPosition.z);
            items.Add(memberPanel.GetComponent<MemberPanel>());
        }

        // Applicants are added only for the owner, below the members and on the same 1.8-unit
        // spacing.
        if(SpaceClient.user._id == alliance.owner)
        {
            for (int i = 0; i < alliance.applicants.Count; i++)
            {
                GameObject memberPanel = Instantiate(item);
                memberPanel.SetActive(true);
                memberPanel.GetComponent<MemberPanel>().Display(alliance.applicants[i], true);
                memberPanel.transform.parent = item.transform.parent;
                memberPanel.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y + items.Count * -1.8f, item.transform.localPosition.z);
                items.Add(memberPanel.GetComponent<MemberPanel>());
            }
        }
        smallLoader.SetActive(false);
        container.SetActive(true);
        // Example: 3 rows give 2 × 1.8 = 3.6 plus the default height.
        scrollArea.contentExtents.height = (items.Count - 1) * 1.8f + areaDefaultHeight;
        scrollArea.contentExtents.y = -scrollArea.contentExtents.height;
    }

    void ClearList()
    {
        // The row objects are destroyed, not just removed from the list, so old rows do not stay
        // in the scene.
        items.ForEach((obj) => { Destroy(obj.gameObject); });
        items.Clear();
    }

    public void Show()
    {
        // Activating first runs OnEnable, which hooks up the buttons before Refresh is called.
        gameObject.SetActive(true);
        item.SetActive(false);
        Refresh();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
