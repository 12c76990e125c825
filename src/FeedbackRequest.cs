/*
 * Sends a free-text feedback message under the "feedback" command and ignores the reply.
 */
using UnityEngine;

public class FeedbackRequest : SpaceRequest {

    private string message = string.Empty;

    public FeedbackRequest(string message) {
        this.message = message;
    }

    public override void Populate(AuthWWWForm form) {
        form.Add("cmd", "feedback");
        form.Add("message", message);
    }

    public override void OnResult(JSONWrapper json, ClientError error) {
    }
}
