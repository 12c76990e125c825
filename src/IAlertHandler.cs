namespace AssemblyCSharp {
	/// <summary>
	/// Shows an alert of the types it is registered for (Alerts.AddHandler) and must close it with
	/// Alerts.CloseAlert once it is done with it.
	/// </summary>
	public interface IAlertHandler {
		void HandleAlert(AlertDefinition definition);
	}
}
