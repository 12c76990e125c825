/*
 * Displays one mail and lets the reader reply to or report its sender. ShowMail stores the mail,
 * fills the fields, hides reply and report for NPC senders, sizes the scroll area to the wrapped
 * body and re-enables the report button. The reply handler swaps the game view to the mail window
 * pre-filled with the sender and a RE: subject. The report handler asks for confirmation and then
 * sends a ReportUserRequest for the sender and this mail behind a loading window.
 */
using System;
using System.Linq;
using UnityEngine;

public class ViewMailWindow : BaseWindow {
    public TextMesh subjectText;
    public TextMesh fromText;
    public TextMesh dateText;
    public TextMesh bodyText;
    public Button replyButton;
    public Button reportButton;
    public ScrollArea scrollArea;
    private Mail item;

    protected override void OnEnable() {
        base.OnEnable();
        replyButton.input.inputAction += HandleReplyButtonAction;
        reportButton.input.inputAction += HandleReportButtonAction;
    }

    private void HandleReplyButtonAction(InputElement element, InputElement.InputAction action, IInput input) {
        // Acts only on a real click and not while the window manager is loading.
        if (!input.IsConsideredClick() || action != InputElement.InputAction.Click || myManager.isLoading) {
            return;
        }

        myManager.getWindowOfType<GameWindow>().SwapView<MailWindow>("MailWindow", newWindow => { newWindow.ShowSendToUser(item.fromId, "RE: " + item.subject); });
    }

    private void HandleReportButtonAction(InputElement element, InputElement.InputAction action, IInput input) {
        if (!input.IsConsideredClick() || action != InputElement.InputAction.Click || myManager.isLoading) {
            return;
        }

        // One answer does nothing; the other runs ReportUser.
        AlertWindow.ShowYesNo("Report as offensive.\nAre you sure?", () => { }, ReportUser);
    }

    /// <summary>
    /// Disables the report button before sending so the same mail is not reported twice; it stays
    /// disabled until ShowMail sets it back to Up.
    /// </summary>
    private void ReportUser() {
        if (myManager.isLoading) {
            return;
        }

        reportButton.Set(Button.State.Disabled);
        LoadingWindow.Show("Reporting..", () => {
            SpaceClient.Send(new ReportUserRequest(item.fromId, item._id), (request, error) => {
                // On error the loading window stays open with the error text; on success it simply
                // hides.
                if (error != null) {
                    LoadingWindow.SetCloseMessage(error.description);
                }
                else {
                    LoadingWindow.Hide();
                }
            });
        });
    }

    protected override void OnDisable() {
        base.OnDisable();
        replyButton.input.inputAction -= HandleReplyButtonAction;
        reportButton.input.inputAction -= HandleReportButtonAction;
    }

    public void ShowMail(Mail item) {
        this.item = item;
        subjectText.text = item.subject;
        fromText.text = item.fromId.ToString();
        dateText.text = "Date: " + SpaceClient.GetLocalTime(item.dateAdded);
        // Wraps the body at 34 before the line count below is taken from the wrapped text.
        bodyText.text  = item.message.Wrap(34);
        fromText.GetComponent<ProfileButton>().SetId(item.fromId);
        this.replyButton.gameObject.SetActive(!User.IsNPC(item.fromId));
        // Content grows 0.21 per shown (wrapped) line beyond the first two; a 5-line body adds 0.63
        // to the visible height.
        scrollArea.contentExtents.height = scrollArea.boundExtents.height + Mathf.Max(0, bodyText.text.Split(new[] { "\n" },StringSplitOptions.None).Length - 2) * 0.21f;
        scrollArea.contentExtents.y = -scrollArea.contentExtents.height;
        scrollArea.ScrollToTop();
        this.reportButton.gameObject.SetActive(!User.IsNPC(item.fromId));
        reportButton.Set(Button.State.Up, false);
    }
	
}
