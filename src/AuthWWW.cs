using System;
using System.Collections;
using System.Globalization;

using UnityEngine;

/// <summary>
/// Form fields of an AuthWWW post, in the order added. Floats are written in invariant culture,
/// bools as "true"/"false".
/// </summary>
public class AuthWWWForm {
	internal readonly WWWForm wwwForm = new WWWForm();

	public void Add(string key, string value) {
		wwwForm.AddField(key, value ?? string.Empty);
	}

	public void Add(string key, int value) {
		wwwForm.AddField(key, value);
	}

	public void Add(string key, float value) {
		Add(key, value.ToString(CultureInfo.InvariantCulture));
	}

	public void Add(string key, bool value) {
		Add(key, value ? "true" : "false");
	}
}

/// <summary>
/// Posts a form to a URL with WWW and hands back the reply parsed as JSON. A reply's "error"
/// object ({"code", "desc"}) becomes a controlled error; no reply, or one that is not JSON, is a
/// connection error with no json.
/// </summary>
public class AuthWWW {
	public readonly AuthWWWForm form = new AuthWWWForm();
	private readonly string url;
	private readonly string projectKey;
	private readonly string dosign;

	public AuthWWW(string url, string projectKey) : this(url, projectKey, null) {
	}

	public AuthWWW(string url, string projectKey, string dosign) {
		this.url = url;
		this.projectKey = projectKey;
		this.dosign = dosign;
	}

	/// <summary>
	/// The project key (and dosign when given) are added after the caller's fields.
	/// </summary>
	public void Send(Action<Result> onComplete) {
		if (!string.IsNullOrEmpty(projectKey)) {
			form.Add("projectKey", projectKey);
		}
		if (!string.IsNullOrEmpty(dosign)) {
			form.Add("dosign", dosign);
		}
		Runner.Get().StartCoroutine(Post(onComplete));
	}

	private IEnumerator Post(Action<Result> onComplete) {
		WWW www = new WWW(url, form.wwwForm);
		yield return www;

		Result result = new Result();
		JSONWrapper error = null;
		if (!string.IsNullOrEmpty(www.error)) {
			result.error = new ErrorResponse(SpaceClient.ERROR_CODE_NO_CONNECTION, www.error, false);
		} else if (!JSONWrapper.TryParse(www.text, out result.json)) {
			result.error = new ErrorResponse(SpaceClient.ERROR_CODE_NO_CONNECTION, "The reply is not JSON", false);
		} else if (result.json.Get("error", ref error)) {
			result.error = new ErrorResponse(error.GetInt("code", 0), error.GetString("desc", string.Empty), true);
		}
		if (result.error != null && result.error.IsConnectionError()) {
			Debug.LogWarning("AuthWWW " + url + ": " + result.error.desc);
		}
		if (onComplete != null) {
			onComplete(result);
		}
	}

	public class Result {
		public JSONWrapper json;
		public ErrorResponse error;

		public override string ToString() {
			return "[AuthWWW.Result error:" + (error == null ? "none" : error.code + " " + error.desc) + "]";
		}
	}

	public class ErrorResponse {
		public readonly int code;
		public readonly string desc;
		private readonly bool controlled;

		internal ErrorResponse(int code, string desc, bool controlled) {
			this.code = code;
			this.desc = desc;
			this.controlled = controlled;
		}

		/// <summary>
		/// The server was not reached or did not answer with JSON.
		/// </summary>
		public bool IsConnectionError() {
			return !controlled;
		}

		/// <summary>
		/// The server answered with an error object.
		/// </summary>
		public bool IsControlledError() {
			return controlled;
		}
	}

	/// <summary>
	/// Runs the posts' coroutines; kept across scene loads.
	/// </summary>
	private class Runner : MonoBehaviour {
		private static Runner instance;

		public static Runner Get() {
			if (instance == null) {
				GameObject holder = new GameObject("AuthWWW");
				DontDestroyOnLoad(holder);
				instance = holder.AddComponent<Runner>();
			}
			return instance;
		}
	}
}
