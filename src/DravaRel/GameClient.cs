using System;

using UnityEngine;
using Client;

using DravaRel.Requests;

namespace DravaRel
{
	public class GameClient<T> where T : GameClientUser, new()
	{
		#region Constants

		private const int ErrorCodeOffline = 999;
		private const int ErrorCodeOutOfDate = 997;
		private const int ErrorCodeNoSuchUser = 996;
		private const int ErrorCodeNoConnection = 999;
		private const int ErrorCodeBanned = 998;

		#endregion
		#region Events
		public event Action OnLogin = null;
		public event Action OnLogout = null;
		public event Action<string> OnServerOffline = null;
		public event Action<string> OnClientOutOfDate = null;
		public event Action<AuthWWW.Result> OnRequestComplete = null;
		#endregion
		#region Properties
		public FileKeyStore storage
		{ get { return FileKeyStore.Get("GameClient_1", FileKeyStore.StorageType.PlayerPrefs, "STORAGE_SIGNING_KEY_PLACEHOLDER".MD5()); } }
		
		public string UserID
		{
			get { return storage.GetValue("username"); }
			private set { storage.SetValue("username", value); }
		}

		private string UserKey
		{
			get
			{
				return storage.GetValue("userKey");
			}
			set
			{
				storage.SetValue("userKey", value);
			}
		}

		public bool   isLoggedIn
		{ get { return !string.IsNullOrEmpty(UserID); } }

		private string LastUserData
		{
			get { return storage.GetValue("lastUserData", "{}"); }
			set { storage.SetValue("lastUserData", value); }
		}

		public T User
		{ get { return _User; } }
		private T _User;

		public int requestCount
		{ get; private set; }

		private int cmdId { get; set; }

		public MongoDate serverAdjustedUTC
		{ get { return NTPDate.Now; } }

		public float SecondsUntil(MongoDate date)
		{ return (date - serverAdjustedUTC).sec; }

		public MongoDate ServerToLocal(MongoDate date)
		{ return MongoDate.Now.AddSeconds(Mathf.RoundToInt(SecondsUntil(date))); }

		public string      serverAddress    { get; private set; }
		public ServerMode  serverMode       { get; private set; }
		public enum ServerMode
		{
			Live,
			Staging,
			Development,
		}
		#endregion
		#region Constructor
		public GameClient(string serverHost, ServerMode mode)
		{
			serverAddress   = "https://" + (mode == ServerMode.Live ? "api." : mode == ServerMode.Staging ? "apistaging." : "apidev.") + serverHost;
			serverMode      = mode;

			_User = new T ();
			_User.PopulateFromJSON(new JSONWrapper(LastUserData));
		}
		#endregion
		#region Events
		private void RaiseLoginEvent()
		{
			if (OnLogin != null)
				OnLogin();
		}
		private void RaiseLogoutEvent()
		{
			if (OnLogout != null)
				OnLogout();
		}
		private void RaiseOfflineEvent(string reason)
		{
			if (OnServerOffline != null)
				OnServerOffline(reason);
		}
		private void RaiseOutdatedEvent(string message)
		{
			if (OnClientOutOfDate != null)
				OnClientOutOfDate(message);
		}
		private void RaiseOnRequestComplete(AuthWWW.Result result)
		{
			if (OnRequestComplete != null)
				OnRequestComplete(result);
		}
		#endregion
		#region Connectivity
		public void RegisterPushToken(string token)
		{
			#if !UNITY_EDITOR
			PushTokenRequest request = new PushTokenRequest(token);
			Send(request);
			#endif
		}
		protected virtual void Send(AuthWWW www)
		{
		}
		public void Send<U>(U request) where U : ClientRequest
		{ Send(request, null); }
		public void Send<U>(U request, Action<U, AuthWWW.Result> onComplete) where U : ClientRequest
		{
			AuthWWW www = new AuthWWW (serverAddress + '/' + request.GetCommand() + '/', GameSettings.instance.buildSettings.projectKey);

			request.Populate(www.form);
			www.form.Add("cmd", request.GetCommand());
			www.form.Add("cmdId", this.cmdId++);

			if(!string.IsNullOrEmpty(UserID))
			{
				www.form.Add("userId", UserID);
				www.form.Add("userKey", (UserKey + UserID + request.GetCommand()).MD5());
			}

			Send(www);

			MongoDate requestStartTime = MongoDate.NowUTC;
			www.Send(delegate(AuthWWW.Result result)
			{
				OnRequestResult(result, requestStartTime);
				request.OnResult(result);
				if (onComplete != null)
					onComplete(request, result);
			});
		}
		#endregion
		#region Events
		private void OnRequestResult(AuthWWW.Result result, MongoDate requestStartTime)
		{
			Debug.LogWarning(result);
			if (result.json != null && (result.error == null || result.error.IsControlledError()))
				ProcessResult(result, requestStartTime);
		}
		#endregion
		#region CloudRequests
		#endregion
		#region Actions
		public void Logout()
		{
			LogoutRequest request = new LogoutRequest();
			Send(request);

			storage.Delete();
			UserID = string.Empty;
			UserKey = string.Empty;
			_User = new T ();
			RaiseLogoutEvent();
		}
		#endregion
		#region Methods
		protected virtual void ProcessResult(AuthWWW.Result result, MongoDate requestStartTime)
		{
			JSONWrapper data = result.json;
			string oldUserId = UserID;

			MongoDate serverTime = data.Get<MongoDate>("serverTime");
			if (serverTime != null)
				NTPDate.Refresh(requestStartTime, serverTime);

			UserKey = data.GetString("userKey", UserKey);

			int remoteCmdId = data.GetInt("cmdId", this.cmdId);
			if (remoteCmdId <= this.cmdId)
			{
				AuthWWW.ErrorResponse error = result.error;
				if (error != null && (error.code == ErrorCodeOffline || error.code == ErrorCodeOutOfDate))
				{
					requestCount = -1;
					if(error.code == ErrorCodeOffline)
						RaiseOfflineEvent(error.desc);
					else if (error.code == ErrorCodeOutOfDate)
						RaiseOutdatedEvent(error.desc);
				}
				else if (error != null && error.code == ErrorCodeNoSuchUser)
				{
					Logout();
				}
				else if (error == null)
				{
					if (!this.isLoggedIn)
					{
						UserID = data.GetString("userId", UserID);
					}

					if (data.Get<T>("user", ref _User))
					{
						LastUserData = _User.ConvertToJSON();
					}

					if (UserID != oldUserId || requestCount == 0)
					{
						if (string.IsNullOrEmpty(UserID))
						{
							if (!string.IsNullOrEmpty(oldUserId))
								RaiseLogoutEvent();
							cmdId = 0;
						}
						else
						{
							RaiseLoginEvent();
						}
					}
				}

				RaiseOnRequestComplete(result);
			}

			storage.Save();
			requestCount++;
		}
		#endregion
	}

	public class GameClientUser : IJSONEncodable, IJSONEntity
	{
		public  string		_id											{ get; private set; }
		public  string		username									{ get; private set; }
		public  string		email										{ get; private set; }
		public  bool		contact										{ get; private set; }
		public  MongoDate	dateAdded									{ get; private set; }
		public  MongoDate	lastUpdate									{ get; private set; }
		public  string		facebookId									{ get; private set; }
		public  int			privilege;
		public  const int	USER_PRIVILEGE_MODERATOR					= 3;
		public  const int	USER_PRIVILEGE_ADVISOR						= 2;
		public  const int	USER_PRIVILEGE_ADMIN						= 4;

		public  int			consecutiveDays								{ get; private set; }
		public  bool		dailyReward									{ get; private set; }

		private string 		originalJson								= null;

		public string ConvertToJSON()
		{ return originalJson; }
		public virtual void PopulateFromJSON(JSONWrapper json)
		{
			originalJson			= json.ToString();
			_id						= json.GetString("_id",						_id);
			username				= json.GetString("username",				username);
			email					= json.GetString("email",					email);
			contact					= json.GetBool("contact",					contact);
			dateAdded				= json.Get<MongoDate>("dateAdded");
			lastUpdate				= json.Get<MongoDate>("lastUpdate");
			facebookId				= json.GetString("facebookId",				facebookId);

			privilege				= json.GetInt("privilege",					privilege);
		}
	}
}
