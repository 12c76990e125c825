/*
 * Searches users by a text query. It reads the matching users and the reply's "search" string back
 * into the request.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserSearchRequest : SpaceRequest {

    private string _search = string.Empty;

    public List<User> users = new List<User>();

    public UserSearchRequest(string search) {
        _search = search;
    }

    public string search {
        get { return _search; }
    }

    public override void Populate(AuthWWWForm form) {
        form.Add("cmd", "user.search");
        form.Add("search", _search);
    }

    public override void OnResult(JSONWrapper json, ClientError error) {
        json.Get("users", ref users);
        // _search is overwritten by the reply's value, so the search property shows what the
        // server returned rather than the original query.
        json.Get("search", ref _search);
    }
}
