/*
 * Shows one alliance's details and lets the member edit its description, join it or leave it.
 * LoadAlliance takes the alliance from a short-lived static cache or requests it from the server.
 * ShowAlliance then fills the labels and decides which buttons apply to the local planet. The
 * static currentlyViewing and current fields are shared, and AllianceWindow reads currentlyViewing
 * to decide its routing. Editing switches between a read-only label and an input field whose
 * renderer is turned on and off, and Update keeps the two in step every frame.
 */
using UnityEngine;

public class AllianceDetailView : SubWindow
{
	/// <summary>
	/// Seconds a cached alliance is kept.
	/// </summary>
	public const float CACHE_TTL = 10f;

	public GameObject smallLoader;

	public GameObject container;

	public TextMesh allianceNameText;

	public TextMesh allianceOwnerText;

	public TextMesh memberCountText;

	public TextMesh ratingText;

	public TextMesh bonusText;

	public TextMesh rookiePointsText;

	public TextMesh descriptionText;

	public TextInputElement descriptionInputText;

	public Button saveDescriptionButton;

	public Button cancelDescriptionButton;

	public Button leaveButton;

	public Button joinButton;

	/// <summary>
	/// Static, so it survives the view being disabled, and Refresh reloads from it.
	/// </summary>
	public static StringID currentlyViewing;

	public static Alliance current;

	/// <summary>
	/// One cache serves all instances, keyed by the alliance id string.
	/// </summary>
	public static TTLCollection<Alliance> cache = new TTLCollection<Alliance>(true);

	private bool isLoading;

	public GameObject topAlliance;

	public static Alliance GetCached(StringID id)
	{
		TTLData<Alliance> cached = cache.Get(id.ToString());
		// Returns null when the cache gives back no entry for the id.
		return (cached != null) ? cached.data : null;
	}

	public static void SetCached(Alliance alliance)
	{
		// Each call replaces the entry for that id, and the entry lasts CACHE_TTL seconds.
		cache.Set(alliance._id.ToString(), new TTLData<Alliance>(alliance, CACHE_TTL));
	}

	public override void Refresh()
	{
		base.Refresh();
		if (currentlyViewing != null)
		{
			LoadAlliance(currentlyViewing);
		}
	}

	private void OnEnable()
	{
		leaveButton.input.inputAction += HandleLeaveButtonAction;
		joinButton.input.inputAction += HandleJoinButtonAction;
		saveDescriptionButton.input.inputAction += HandleSaveDescriptionButtonAction;
		cancelDescriptionButton.input.inputAction += HandleCancelDescriptionButtonAction;
		descriptionInputText.input.inputAction += HandleDescriptionInputAction;
	}

	private void OnDisable()
	{
		leaveButton.input.inputAction -= HandleLeaveButtonAction;
		joinButton.input.inputAction -= HandleJoinButtonAction;
		saveDescriptionButton.input.inputAction -= HandleSaveDescriptionButtonAction;
		cancelDescriptionButton.input.inputAction -= HandleCancelDescriptionButtonAction;
		descriptionInputText.input.inputAction -= HandleDescriptionInputAction;
	}

	private void HandleCancelDescriptionButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		if (action == InputElement.InputAction.SELECT && input.IsConsideredClick())
		{
			// Hiding the input brings the label back, and UpdateDescriptionText resets the input
			// to the stored text, which discards the edit.
			descriptionInputText.GetComponent<Renderer>().enabled = false;
			UpdateDescriptionText();
		}
	}

	private void HandleSaveDescriptionButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		if (action == InputElement.InputAction.SELECT && input.IsConsideredClick())
		{
			descriptionInputText.GetComponent<Renderer>().enabled = false;
			// The local copy changes before the request is sent; a failed save puts the old
			// description back and shows the error.
			Alliance alliance = current;
			// The alliance and its old text are both captured, so the callback restores the same
			// alliance object even if current has moved on.
			string saved = current.description;
			current.description = descriptionInputText.GetText();
			UpdateDescriptionText();
			SpaceClient.Send(new AllianceUpdateDescriptionRequest(current.description), delegate(AllianceUpdateDescriptionRequest request, ClientError error)
			{
				if (error != null)
				{
					alliance.description = saved;
					// Unity's == reports a destroyed view as null, so the rollback still applies
					// and only the label update is skipped.
					if (!(this == null))
					{
						UpdateDescriptionText();
					}
					AlertWindow.Show(error.description);
				}
			});
		}
	}

	private void HandleDescriptionInputAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		if (action == InputElement.InputAction.SELECT && input.IsConsideredClick())
		{
			descriptionInputText.GetComponent<Renderer>().enabled = true;
		}
	}

	private void Update()
	{
		if (current != null)
		{
			// The label hides whenever the input field is showing.
			descriptionText.GetComponent<Renderer>().enabled = !descriptionInputText.GetComponent<Renderer>().enabled;
			// Save and cancel appear only while the typed text differs from the stored
			// description.
			saveDescriptionButton.gameObject.SetActive(descriptionInputText.GetText() != current.description);
			cancelDescriptionButton.gameObject.SetActive(descriptionInputText.GetText() != current.description);
		}
	}

	private void HandleJoinButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		if (action == InputElement.InputAction.SELECT && input.IsConsideredClick())
		{
			// Disabled while the request runs, and set back up on either outcome.
			joinButton.Set(Button.State.Disabled);
			LoadingWindow.Show("Sending..", delegate
			{
				SpaceClient.Send(new AllianceJoinRequest(currentlyViewing.ToString()), delegate(AllianceJoinRequest request, ClientError error)
				{
					if (!(this == null))
					{
						if (error != null)
						{
							joinButton.Set(Button.State.Up, false);
							LoadingWindow.SetCloseMessage(error.description);
						}
						else
						{
							joinButton.Set(Button.State.Up, false);
							LoadingWindow.SetCloseMessage("Alliance joined, pending review.");
							// On success the window switches to the player's own alliance.
							WindowManager.defaultManager.getWindowOfType<AllianceWindow>().ViewMyAlliance();
						}
					}
				});
			});
		}
	}

	private void HandleLeaveButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		if (action == InputElement.InputAction.SELECT && input.IsConsideredClick())
		{
			// The "No" callback is empty, so declining just closes the alert.
			AlertWindow.ShowYesNo("Are you sure?", delegate
			{
			}, delegate
			{
				LeaveAlliance();
			});
		}
	}

	private void LeaveAlliance()
	{
		LoadingWindow.Show("Leaving...", delegate
		{
			// The reply is not checked: after any outcome the loader closes and the window routes
			// to the player's alliance.
			SpaceClient.Send(new AllianceLeaveRequest(), delegate
			{
				LoadingWindow.Hide();
				WindowManager.defaultManager.getWindowOfType<AllianceWindow>().ViewMyAlliance();
			});
		});
	}

	public void LoadAlliance(StringID id)
	{
		// Only a repeat request for the id that is already loading is skipped, and a different id
		// or one not in flight goes ahead.
		if (currentlyViewing != id || !isLoading)
		{
			currentlyViewing = id;
			isLoading = true;
			Alliance cached = GetCached(currentlyViewing);
			if (cached != null)
			{
				ShowAlliance(cached);
				return;
			}
			// The container stays hidden until the reply arrives.
			smallLoader.SetActive(true);
			container.SetActive(false);
			SpaceClient.Send(new AllianceViewRequest(currentlyViewing.ToString()), HandleAllianceLoaded);
		}
	}

	private void HandleAllianceLoaded(AllianceViewRequest request, ClientError error)
	{
		if (!(this == null))
		{
			isLoading = false;
			// On error the loader goes and the container stays hidden, with the error shown.
			if (error == null)
			{
				// Each successful load refreshes the cache, so views of the same alliance within
				// 10 seconds skip the server.
				SetCached(request.alliance);
				ShowAlliance(request.alliance);
			}
			else
			{
				smallLoader.SetActive(false);
				AlertWindow.Show(error.description);
			}
		}
	}

	private void UpdateDescriptionText()
	{
		if (current != null)
		{
			descriptionText.text = current.description.Wrap(55).ToIconString(descriptionText.GetComponent<Renderer>());
			descriptionInputText.SetText(current.description, animate: false);
		}
	}

	private void ShowAlliance(Alliance alliance)
	{
		current = alliance;
		isLoading = false;
		allianceNameText.text = alliance.name;
		allianceOwnerText.text = alliance.owner;
		// Pending members are not counted.
		memberCountText.text = alliance.members.FindAll(obj => obj.status != AllianceMember.Status.pending).Count.ThousandSeperate();
		ratingText.text = alliance.rank.currentRating.ThousandSeperate();
		bonusText.text = alliance.RookieBonus + "%";
		rookiePointsText.text = alliance.rookiePoints.ToString();
		// Leave shows only when the planet's alliance name, as a StringID, equals this alliance's
		// id, and join shows only when the planet has no alliance.
		leaveButton.gameObject.SetActive(SpaceClient.planet.alliance != null && new StringID(SpaceClient.planet.alliance.name) == alliance._id);
		joinButton.gameObject.SetActive(SpaceClient.planet.alliance == null);
		// Only the owner, while the planet is in an alliance, gets the editable field, and it
		// starts hidden so the label shows first.
		descriptionInputText.gameObject.SetActive(SpaceClient.planet.alliance != null && SpaceClient.user._id == alliance.owner);
		descriptionInputText.GetComponent<Renderer>().enabled = false;
		smallLoader.SetActive(false);
		container.SetActive(true);
		topAlliance.SetActive(alliance.award);
		UpdateDescriptionText();
	}
}
