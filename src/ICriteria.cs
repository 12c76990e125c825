namespace AssemblyCSharp {
	/// <summary>
	/// A condition of an alert, read from its own entry in the alert's "criteria" list.
	/// </summary>
	public interface ICriteria : IJSONEntity {
		bool IsMet();

		/// <summary>
		/// Called when the alert it belongs to is handed to its handler.
		/// </summary>
		void Call();
	}
}
