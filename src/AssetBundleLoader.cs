using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AssemblyCSharp;

public class AssetBundleLoader : StaticScript {

	Dictionary<string, string> materialsToTextures = new Dictionary<string, string>();

	protected override void Awake ()
	{
		base.Awake ();
		gameObject.name = GetType().Name;
	}

	public void AddMaterialTexture(string collectionName, string newTexture) {
		materialsToTextures.Add (collectionName, newTexture);
	}

	public void Load() {
		StartCoroutine (LoadAsync ());
	}

	IEnumerator LoadAsync() {

		string file = string.Empty;
#if UNITY_IPHONE
			file = "IPhonePlayer";
#endif

#if UNITY_ANDROID
			file = "Android";
#endif

		if (string.IsNullOrEmpty (file))
			yield break;

		file += "_" + GameSettings.instance.buildSettings.version;

		#if UNITY_IPHONE || UNITY_ANDROID
		file += "_High";
		#else
		file += "_Std";
		#endif

		WWW www = WWW.LoadFromCacheOrDownload ("http://files.bundlehost.example/"+file+".unity3d", 1);
		
		while (!www.isDone)
		{
			yield return new WaitForSeconds(0.1f);
		}

		// If the file doesn't exist, pretend we are done.
		if (www.error != null) {
			yield break;
		}
		
		AssetBundle bundle = www.assetBundle;
			
			
		foreach (KeyValuePair<string, string> pair in materialsToTextures) {
			string texture = pair.Value;
			Material mat = GeekSpriteIndex.GetCollection(pair.Key).LoadMaterial();
			if (mat != null && bundle.Contains(texture)) {
				mat.mainTexture = bundle.LoadAsset(texture, typeof(Texture2D)) as Texture2D;
			}
		}
	}
	
}
