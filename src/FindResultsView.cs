/*
 * Searches for users or alliances and pages the results locally, six per page. Find shows the
 * loader and either takes a hit from a static cache keyed by the exact search text or sends a
 * request. The request handlers show the error text or "No results.." and otherwise cache the list
 * for 500 seconds. Both load paths keep only the result ids as strings, go to page 0, set the last
 * page index and call Reload, which draws the slice for the current page, so changing pages sends
 * no further requests.
 */
using System.Collections.Generic;

using UnityEngine;

using SpaceAPI.Database;

public class FindResultsView : PaginatedWindow {
    public enum SearchType {
        User,
        Alliance
    }

    public const int PAGE_SIZE = 6;
	public const double CACHE_TTL = 500;

	/// <summary>
	/// One cache per search type, each keyed by the search string as typed.
	/// </summary>
	public static TTLCollection<List<User>> users = new TTLCollection<List<User>>(true);
	public static TTLCollection<List<Alliance>> alliances = new TTLCollection<List<Alliance>>(true);

    public TextMesh title;
    
	public GameObject smallLoader;
	public TextMesh message;

    /// <summary>
    /// Only id strings are kept; Reload builds a StringID from each again and shows it as the row
    /// name.
    /// </summary>
    List<string> currentResults;
    SearchType type;

	public void Find (SearchType type, string search) {
		Clear();

        this.title.text = type == SearchType.User ? "User search results" : "Alliance search results";
		smallLoader.SetActive(true);
		message.gameObject.SetActive(false);
		// Stays off on the error and empty-result paths, since only LoadUsers and LoadAlliances
		// turn it back on.
		paginationActive = false;

        if(type == SearchType.User) {
            TTLData<List<User>> cached = users.Get(search);
            if(cached != null) {
                LoadUsers(cached.data);
            } else {
                SpaceClient.Send(new UserSearchRequest(search), HandleUserSearchRequestResult);
            }
        } else {
			TTLData<List<Alliance>> cached = alliances.Get(search);
			if(cached != null) {
				LoadAlliances(cached.data);
			} else {
            	SpaceClient.Send(new AllianceSearchRequest(search), HandleAllianceSearchRequestResult);
			}
        }
	}

    void HandleAllianceSearchRequestResult (AllianceSearchRequest request, ClientError error) {
        smallLoader.SetActive(false);
        if(error != null) {
            message.gameObject.SetActive(true);
            message.text = error.description;
        } else {
            // Empty results are not cached, so repeating the same search sends a new request.
            if(request.alliances.Count == 0) {
                message.gameObject.SetActive(true);
                message.text = "No results..";
            } else {
				alliances.Set(request.search, new TTLData<List<Alliance>>(request.alliances, CACHE_TTL));
                LoadAlliances(request.alliances);
            }
        }
    }
    
    void HandleUserSearchRequestResult (UserSearchRequest request, ClientError error) {
        smallLoader.SetActive(false);
        if(error != null) {
            message.gameObject.SetActive(true);
            message.text = error.description;
        } else {
            // As for alliances, an empty user list is shown as a message and not cached.
            if(request.users.Count == 0) {
                message.gameObject.SetActive(true);
                message.text = "No results..";
            } else {
				users.Set(request.search, new TTLData<List<User>>(request.users, CACHE_TTL));
                LoadUsers(request.users);
            }
        }
    }

    void LoadUsers(List<User> users) {
        paginationActive = true;
        page = 0;
        // Last page index: 13 users give floor(12/6) = 2, so pages 0 to 2; a single user gives 0.
        maxPages = Mathf.FloorToInt((users.Count-1) / (float)PAGE_SIZE);

        smallLoader.SetActive(false);
        message.gameObject.SetActive(false);

        currentResults = new List<string>();
        type = SearchType.User;
        // The parameter users hides the static cache of the same name, so here it is the result
        // list.
        users.ForEach(obj => currentResults.Add(obj._id.ToString()));

        Reload();
    }
    void LoadAlliances(List<Alliance> alliances) {
        paginationActive = true;
        page = 0;
        // Same last-page rule as for users: 7 alliances give floor(6/6) = 1.
        maxPages = Mathf.FloorToInt((alliances.Count - 1) / (float)PAGE_SIZE);

        smallLoader.SetActive(false);
        message.gameObject.SetActive(false);

        currentResults = new List<string>();
        type = SearchType.Alliance;
        // As in LoadUsers, the parameter alliances hides the static cache.
        alliances.ForEach(obj => currentResults.Add(obj._id.ToString()));

        Reload();
    }

	protected override void Reload () {
		base.Reload ();
        // Before the first load there is nothing to draw, so a reload triggered by the base class
        // renders no rows.
        if(currentResults == null) {
            return;
        }

        int start = page * PAGE_SIZE;
        // Slice bounds: page 2 of 13 results gives start 12 and end min(18, 13) = 13, a single
        // row.
        int end = Mathf.Min(start+PAGE_SIZE, currentResults.Count);
        for(int i = start; i < end; i++) {
            var result = currentResults[i];
            // Rows here are always new instances; ReuseItem is not used.
            GameObject item = Instantiate(this.item);
            item.SetActive(true);
            var searchItem = item.GetComponent<SearchResultItem>();

            searchItem.nameText.text = result;
            searchItem.profile.SetId(new StringID(result));
            // The stored type from the last load decides whether each row's profile button opens a
            // user or an alliance.
            searchItem.profile.profileType = type == SearchType.User ? ProfileButton.ProfileType.User : ProfileButton.ProfileType.Alliance;

            AddItem(item, -1.1f);
        }
	}
}
