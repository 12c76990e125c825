/// <summary>
/// Reports a user, optionally pointing at one message. The single-argument constructor passes null
/// for messageId, and then no "messageId" field is sent. Otherwise the message's _id is sent.
/// </summary>
public class ReportUserRequest : SpaceRequest {

    public ReportUserRequest(StringID userId) : this(userId, null) {
    }

    private StringID userId = new StringID(string.Empty);
    private MongoID messageId = new MongoID();

    public ReportUserRequest(StringID userId, MongoID messageId) {
        this.userId = userId;
        this.messageId = messageId;
    }

    public override void Populate(AuthWWWForm form) {
        form.Add("cmd", "reportUser");
        form.Add("userId", userId.ToString());

        if(messageId != null) {
            form.Add("messageId", messageId._id);
        }
    }

    public override void OnResult(JSONWrapper json, ClientError error) {
    }
}
