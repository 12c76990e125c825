/*
 * Fetches a feed for a type and target, optionally sending a message and a date hint. It builds
 * typed feed items from the reply. A static table maps item type names to factories, and GetList
 * uses it to create GenericFeedItem or ChatFeedItem objects.
 */
using System.Collections.Generic;

public class FeedRequest : SpaceRequest {

    /// <summary>
    /// Shared by all instances and filled once by the static constructor, before any instance
    /// exists.
    /// </summary>
    private static Dictionary<string, JSONWrapper.GetDefaultEntity> factories;

    private string _type = string.Empty;
    private string _target = string.Empty;
    private string msg = string.Empty;
    private MongoDate dateHint;

    public FeedRequest(string _type, string _target, MongoDate dateHint, string msg) {
        this._type = _type;
        this._target = _target;
        this.msg = msg;
        this.dateHint = dateHint;
    }

    /// <summary>
    /// The shorter constructors all chain to the four-argument one, passing null for the message
    /// and/or date hint they omit.
    /// </summary>
    public FeedRequest(string type, string target, MongoDate dateHint) : this(type, target, dateHint, null) {

    }

    public FeedRequest(string type, string target) : this(type, target, null, null) {

    }

    public FeedRequest(string type, string target, string message) : this(type, target, null, message) {

    }

    public List<FeedItem> feed;

    static FeedRequest() {
        factories = new Dictionary<string, JSONWrapper.GetDefaultEntity>();

        factories.Add("GenericFeedItem", () => { return new GenericFeedItem(); });
        factories.Add("ChatFeedItem", () => { return new ChatFeedItem(); });
    }

    public string type {
        get { return _type; }
    }

    public string target {
        get { return _target; }
    }
	
	public override void Populate(AuthWWWForm form) {
        form.Add("cmd", "feed");
        form.Add("type", _type);
        form.Add("target", _target);

        // msg is added only when it is non-empty. dateHint is added only when it is non-null, and
        // then only its sec value is sent.
        if(!string.IsNullOrEmpty(msg)) {
            form.Add("msg", msg);
        }

        if(dateHint != null) {
            form.Add("dateHint", dateHint.sec);
        }
    }

    public override void OnResult(JSONWrapper json, ClientError error) {
        // A null list from GetList becomes an empty list, so feed is never null once OnResult has
        // run.
        feed = json.GetList<FeedItem>("feed", factories) ?? new List<FeedItem>();
    }

}
